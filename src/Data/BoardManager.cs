/*
 * Keeps the known board types and the learned boards in two static lists, reads them from two XML
 * files under the common application data folder, and writes them back. Board types must be loaded
 * before boards, because the BoardInfo constructor used while reading each board looks up its type
 * through getOneBoardType and copies that type's size, macros, logos and fonts. determineBoardType
 * matches a board against the known types by size, font widths, macros and logos. When no type
 * matches, it appends a new type to the shared list. saveBoards stores a new board list and then
 * rewrites both files, so any types added since loading are written out too.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System;

namespace RenriRio {
    /// <summary>
    /// A class that contains information about the Boards and the Boardtypes.
    /// It also contains methods to load and save Boardtypes and Boards to file.
    /// </summary>
    public static class BoardManager {

        #region ==================================== ATTRIBUTES ====================================

        /// <summary>
        /// Replaced as a whole by loadBoardTypes and grown by determineBoardType, which numbers
        /// each new type as the current count plus one.
        /// </summary>
        private static List<BoardType> mBoardTypes = new List<BoardType>();

        /// <summary>
        /// Replaced as a whole by loadBoards and by saveBoards; saveBoards stores the caller's list
        /// object itself rather than a copy.
        /// </summary>
        private static List<BoardInfo> mBoardsLearned = new List<BoardInfo>();
        #endregion

        #region ==================================== METHODS ====================================

        /// <summary>
        /// Load all Boardtypes and Boards stored in respective file,
        /// if the file does not exist a blank file will be created instead.
        /// </summary>
        public static void loadBoardData() {
            // Types load first because each board read in loadBoards resolves its type via
            // getOneBoardType against mBoardTypes; a type number with no match gives the board
            // zero rows and columns and null lists.
            loadBoardTypes();
            loadBoards();
        }

        /// <summary>
        /// For saving new boards. Boardtypes are also saved.
        /// </summary>
        public static void saveBoards(List<BoardInfo> yourBoards) {
            // Because the caller's list is kept, later changes the caller makes to it also show up
            // in getBoards and in the next save.
            mBoardsLearned = yourBoards;
            // Types are written before boards, so types that determineBoardType created in memory
            // are persisted along with the boards that refer to them.
            saveBoardTypesToXML();
            saveBoardsToXML();
        }

        #region Loading
        /// <summary>
        /// Load all Boardtypes from the Boardtypesfile.
        /// If the file does not exist a blank file shall be created instead.
        /// </summary>
        private static void loadBoardTypes() {

            #region Find or create file
            // CommonApplicationData is a machine-wide folder shared by all users; the relative
            // subfolder is combined under it.
            string localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string tempPath = Path.Combine(localApplicationData, "Seldatix/RenriRio/xml/");
            // CreateDirectory also creates any missing parent folders of the nested path.
            if (!Directory.Exists(tempPath)) {
                Directory.CreateDirectory(tempPath);
            }
            // This initial empty document is replaced in every branch below.
            XDocument doc = new XDocument();
            string boardTypesPath = Path.Combine(tempPath, "BoardTypes.xml");

            // No file exists, generate one.
            if (!File.Exists(boardTypesPath)) {
                // Passing false overwrites the file; printRootElement writes an empty root, so the
                // load that follows yields no boardtype elements and mBoardTypes becomes empty.
                StreamWriter stream = new StreamWriter(boardTypesPath, false);
                printRootElement(stream, "boardtypes");
                stream.Close();
                doc = loadXml(boardTypesPath);
            }
            // A file exists, try loading.
            else {
                // Only XmlException is caught here; I/O or permission errors from reading pass to
                // the caller.
                try {
                    doc = loadXml(boardTypesPath);
                }
                // The file was no good, generate one.
                catch (System.Xml.XmlException) {
                    // A file that fails to parse, including one that contains a DTD rejected by
                    // loadXml, is overwritten with an empty root, and its previous content is
                    // lost.
                    StreamWriter stream = new StreamWriter(boardTypesPath, false);
                    printRootElement(stream, "boardtypes");
                    stream.Close();
                    doc = loadXml(boardTypesPath);
                }
            }
            #endregion
            #region Read all Boardtypes
            // The int casts on XElement throw if an element is missing or is not numeric.
            // Descendants matches macro, logo and font elements at any depth below each boardtype,
            // not only inside their wrapper elements. reRep runs on text the parser has already
            // decoded, so a title stored as &amp;lt; is read as <.
            mBoardTypes = (from boardTypes in doc.Descendants("boardtype")
                           select new BoardType((int)boardTypes.Element("boardtypenum"),
                                                (int)boardTypes.Element("trows"),
                                                (int)boardTypes.Element("columns"),
                                                (from macros in boardTypes.Descendants("macro")
                                                 select new Macro((string)macros.Element("title"),
                                                                  BoardManager.reRep((string)macros.Element("signs"))
                                                                  )).ToList(),
                                                                  (from logos in boardTypes.Descendants("logo")
                                                         select new Macro((string)logos.Element("title"),
                                                                          BoardManager.reRep((string)logos.Element("signs"))
                                                                          )).ToList(),
                                                                          (from fonts in boardTypes.Descendants("font")
                                                        select new Font(  (string)fonts.Element("fontnum"),
                                                                          (string)fonts.Element("bytestring")
                                                                          )).ToList()
                               )).ToList();
            #endregion
        }

        /// <summary>
        /// Load all Boards from Boardsfile.
        /// If the file does not exist a blank file shall be created instead.
        /// </summary>
        private static void loadBoards() {

            #region Find or create file
            // Same folder and recovery steps as loadBoardTypes, applied to the boards file with a
            // boards root.
            string localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string tempPath = Path.Combine(localApplicationData, "Seldatix/RenriRio/xml/");
            if (!Directory.Exists(tempPath)) {
                Directory.CreateDirectory(tempPath);
            }
            XDocument doc = new XDocument();
            string boardsPath = Path.Combine(tempPath, "Boards.xml");

            // No file exists, generate one.
            if (!File.Exists(boardsPath)) {
                StreamWriter stream = new StreamWriter(boardsPath, false);
                printRootElement(stream, "boards");
                stream.Close();
                doc = loadXml(boardsPath);
            }
            // A file exists, try loading.
            else {
                try {
                    doc = loadXml(boardsPath);
                }
                // The file was no good, generate one.
                catch (System.Xml.XmlException) {
                    // A malformed boards file is replaced with an empty root, so every learned
                    // board is dropped from memory on this load.
                    StreamWriter stream = new StreamWriter(boardsPath, false);
                    printRootElement(stream, "boards");
                    stream.Close();
                    doc = loadXml(boardsPath);
                }
            }
            #endregion
            #region Read all Boards
                // For each board the constructor takes rows, columns, macros, logos and fonts from
                // the matching entry in mBoardTypes and shares those list objects rather than
                // copying them. The bool cast accepts the True and False text written by
                // saveBoardsToXML, and only the name is passed through reRep.
                mBoardsLearned = (from boards in doc.Descendants("board")
                select new BoardInfo(reRep((string)boards.Element("name")),
                                     (string)boards.Element("ipnr"),
                                     (string)boards.Element("port"),
                                     (string)boards.Element("comport"),
                                     (string)boards.Element("baud"),
                                     (string)boards.Element("data"),
                                     (string)boards.Element("stop"),
                                     (string)boards.Element("parity"),
                                     (bool)boards.Element("connection"),
                                     (string)boards.Element("status"),
                                     (int)boards.Element("boardtype"),
                                     (string)boards.Element("firmware"),
                                     (string)boards.Element("configuration")
                                     )).ToList();
            #endregion
        }

        /// <summary>
        /// The using block disposes the stream it is given, so the callers' later Close calls have
        /// no further effect. The output is the XML declaration followed by an empty root element.
        /// </summary>
        private static void printRootElement(StreamWriter stream, string rootElement) {
            using (stream) {
                stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                stream.WriteLine("<" + rootElement + ">");
                stream.WriteLine("</" + rootElement + ">");
            }
        }

        /// <summary>
        /// Load an xml document without processing DTDs or resolving external entities.
        /// </summary>
        private static XDocument loadXml(string path) {
            XmlReaderSettings settings = new XmlReaderSettings();
            // With DTDs prohibited, a file that contains a DOCTYPE makes the reader throw
            // XmlException, which the load methods treat as a bad file and regenerate.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            // A null resolver stops the reader from fetching any external resource while it
            // parses.
            settings.XmlResolver = null;
            // The reader is disposed once XDocument.Load has read the whole file into memory.
            using (XmlReader reader = XmlReader.Create(path, settings)) {
                return XDocument.Load(reader);
            }
        }
        #endregion

        #region Saving
        /// <summary>
        /// Save every Boardtype to the Boardtypesfile.
        /// </summary>
        private static void saveBoardTypesToXML() {

            #region Find, open and create file
            string localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string tempPath = Path.Combine(localApplicationData, "Seldatix/RenriRio/xml/");
            if (!Directory.Exists(tempPath)) {
                Directory.CreateDirectory(tempPath);
            }
            string boardTypesPath = Path.Combine(tempPath, "BoardTypes.xml");
            // This StreamWriter constructor overwrites any existing file rather than appending to
            // it.
            using (StreamWriter stream = new StreamWriter(boardTypesPath)) {
                stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                stream.WriteLine("<boardtypes>");
            #endregion
                // Any exception thrown while writing types ends the method without being rethrown;
                // the using block still disposes the writer.
                try {
                    foreach (BoardType boardType in mBoardTypes) {
                        stream.WriteLine("\t<boardtype>");
                        int boardTypeNum = boardType.getBoardTypeNum();
                        stream.WriteLine("\t\t<boardtypenum>" + boardTypeNum + "</boardtypenum>");
                        int trows = boardType.getTrows();
                        stream.WriteLine("\t\t<trows>" + trows + "</trows>");
                        int columns = boardType.getColumns();
                        stream.WriteLine("\t\t<columns>" + columns + "</columns>");
                        stream.WriteLine("\t\t<macros>");
                        foreach (Macro macro in boardType.getMacros()) {
                            stream.WriteLine("\t\t\t<macro>");
                            // The ampersand is replaced first so that entities added by the later
                            // replacements are not escaped again; for example, < becomes &lt; and
                            // not &amp;lt;.
                            string title = macro.Title.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                            stream.WriteLine("\t\t\t\t<title>" + title + "</title>");
                            // Unlike titles, signs also have double and single quotes escaped.
                            string signs = macro.Signs.Replace("&", "&amp;").Replace("<", "&lt;").
                                Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
                            stream.WriteLine("\t\t\t\t<signs>" + signs + "</signs>");
                            stream.WriteLine("\t\t\t</macro>");
                        }
                        stream.WriteLine("\t\t</macros>");
                        stream.WriteLine("\t\t<logos>");
                        foreach (Macro logo in boardType.getLogos()) {
                            stream.WriteLine("\t\t\t<logo>");
                            string title = logo.Title.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                            stream.WriteLine("\t\t\t\t<title>" + title + "</title>");
                            string signs = logo.Signs.Replace("&", "&amp;").Replace("<", "&lt;").
                                Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
                            stream.WriteLine("\t\t\t\t<signs>" + signs + "</signs>");
                            stream.WriteLine("\t\t\t</logo>");
                        }
                        stream.WriteLine("\t\t</logos>");
                        stream.WriteLine("\t\t<fonts>");
                        foreach (Font font in boardType.getFonts()) {
                            stream.WriteLine("\t\t\t<font>");
                            string fontNum = font.FontNum;
                            stream.WriteLine("\t\t\t\t<fontnum>" + fontNum + "</fontnum>");
                            string byteString = string.Empty;
                            // Each width is written as a decimal number followed by a comma; for
                            // example, widths 5, 6 and 7 become 5,6,7, including a trailing comma.
                            foreach (byte b in font.CharWidths) {
                                byteString = byteString + b.ToString() + ',';
                            }
                            stream.WriteLine("\t\t\t\t<bytestring>" + byteString + "</bytestring>");
                            stream.WriteLine("\t\t\t</font>");
                        }
                        stream.WriteLine("\t\t</fonts>");
                        stream.WriteLine("\t</boardtype>");
                    }
                    stream.WriteLine("</boardtypes>");
                }
                    catch (Exception) {
                    return;
                }
            }
        }

        /// <summary>
        /// Save every Board to the Boardsfile.
        /// </summary>
        private static void saveBoardsToXML() {

            #region Find, open and create file
            string localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string tempPath = Path.Combine(localApplicationData, "Seldatix/RenriRio/xml/");
            if (!Directory.Exists(tempPath)) {
                Directory.CreateDirectory(tempPath);
            }
            string boardsPath = Path.Combine(tempPath, "Boards.xml");
            using (StreamWriter stream = new StreamWriter(boardsPath)) {
                stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                stream.WriteLine("<boards>");
            #endregion
                // Only the name is escaped; every other field is written as raw text.
                foreach (BoardInfo _BoardInfo in mBoardsLearned) {
                    stream.WriteLine("\t<board>");
                    stream.WriteLine("\t\t<name>" + _BoardInfo.Name
                        .Replace("&","&amp;")
                        .Replace("<","&lt;")
                        .Replace(">","&gt;")
                        .Replace("\"","&quot;")
                        .Replace("'","&apos;") + "</name>");
                    stream.WriteLine("\t\t<ipnr>" + _BoardInfo.IpNr + "</ipnr>");
                    stream.WriteLine("\t\t<port>" + _BoardInfo.Port + "</port>");
                    stream.WriteLine("\t\t<comport>" + _BoardInfo.ComPort + "</comport>");
                    stream.WriteLine("\t\t<baud>" + _BoardInfo.Baud + "</baud>");
                    stream.WriteLine("\t\t<data>" + _BoardInfo.Data + "</data>");
                    stream.WriteLine("\t\t<stop>" + _BoardInfo.Stop + "</stop>");
                    stream.WriteLine("\t\t<parity>" + _BoardInfo.Parity + "</parity>");
                    // bool.ToString writes True or False, which the bool cast in loadBoards reads
                    // back.
                    stream.WriteLine("\t\t<connection>" + _BoardInfo.Connection + "</connection>");
                    // The raw stored status is written, not the localized Status property, so the
                    // comparison with Active in getActiveBoards still works after the file is
                    // reloaded.
                    stream.WriteLine("\t\t<status>" + _BoardInfo.getStatus() + "</status>");
                    // This number is the key that getOneBoardType uses to attach a type to the
                    // board on the next load.
                    stream.WriteLine("\t\t<boardtype>" + _BoardInfo.BoardTypeNum + "</boardtype>");
                    stream.WriteLine("\t\t<firmware>" + _BoardInfo.Firmware + "</firmware>");
                    stream.WriteLine("\t\t<configuration>" + _BoardInfo.Configuration + "</configuration>");
                    stream.WriteLine("\t</board>");
                }
                stream.WriteLine("</boards>");
            }
        }
        #endregion
        
        /// <summary>
        /// Get a list of all boardtypes.
        /// </summary>
        public static List<BoardType> getBoardTypes() {
            // Only the list is copied; the BoardType objects are shared with the stored list.
            return new List<BoardType>(mBoardTypes);
        }

        /// <summary>
        /// Get a list of all boards.
        /// </summary>
        public static List<BoardInfo> getBoards() {
            return new List<BoardInfo>(mBoardsLearned);
        }

        /// <summary>
        /// Get a list of all active boards.
        /// </summary>
        public static List<BoardInfo> getActiveBoards() {
            List<BoardInfo> _ActiveBoards = new List<BoardInfo>();
            foreach (BoardInfo board in mBoardsLearned) {
                // Compares the raw status text, because the Status property returns localized
                // resource text.
                if (board.getStatus() == "Active") {
                    _ActiveBoards.Add(board);
                }
            }
            return new List<BoardInfo>(_ActiveBoards);
        }

        /// <summary>
        /// Gets one boardtype with boardtypenum.
        /// If a BoardType with boardTypeNum is not found, an empty Boardtype is returned.
        /// </summary>
        public static BoardType getOneBoardType(int boardTypeNum) {
            // Returned when nothing matches: zero rows and columns, a type number of 0, and null
            // macro, logo and font lists.
            BoardType _BoardType = new BoardType();
            // The loop does not stop at the first match, so when type numbers repeat, the last
            // matching entry is returned.
            foreach (BoardType boardType in mBoardTypes) {
                if (boardType.getBoardTypeNum() == boardTypeNum) {
                    _BoardType = boardType;
                }
            }
            return _BoardType;
        }

        /// <summary>
        /// Determine the type of a board.
        /// If the boardtype is not found
        /// a new board type is created.
        /// </summary>
        public static int determineBoardType(BoardInfo board) {
            // -1 means no type has matched yet.
            int boardTypeNum = -1;
            bool flag;
            foreach (BoardType boardType in mBoardTypes) {
                flag = true;
                // Each failed check clears the flag, but the remaining checks for this type still
                // run.
                if (boardType.getTrows() != board.Trows) {
                    flag = false;
                }
                if (boardType.getColumns() != board.Columns) {
                    flag = false;
                }
                #region Check fonts
                List<Font> fonts = boardType.getFonts();
                // Widths are compared position by position against the board's font at the same
                // index. A board with extra fonts or longer width lists can still match; for
                // example, type widths 5,6 match board widths 5,6,7.
                for(int i = 0; i < fonts.Count; i++) {
                    int j = 0;
                    foreach(byte b in fonts[i].CharWidths){
                        if(i >= board.Fonts.Count || j >= board.Fonts[i].CharWidths.Count || b != board.Fonts[i].CharWidths[j]){
                            flag = false;
                        }
                        j++;
                    }
                }
                #endregion
                #region Check macros
                // Macros are compared by position. When the board has fewer macros, the index
                // lookup throws, the catch clears the flag, and any extra board macros are
                // ignored.
                int index = 0;
                foreach (Macro macro in boardType.getMacros()) {
                    try {
                        if (macro.Signs != board.Macros[index].Signs) {
                            flag = false;
                        }
                        if (macro.Title != board.Macros[index].Title) {
                            flag = false;
                        }
                    } catch {
                        flag = false;
                        index++;
                    }
                    index++;
                }
                #endregion
                #region Check logos
                // Logos follow the same positional rules as macros.
                int index2 = 0;
                foreach (Macro logo in boardType.getLogos()) {
                    try {
                        if (logo.Signs != board.Logos[index2].Signs) {
                            flag = false;
                        }
                        if (logo.Title != board.Logos[index2].Title) {
                            flag = false;
                        }
                    } catch {
                        flag = false;
                        index2++;
                    }
                    index2++;
                }
                #endregion
                // The first type that passes every check is returned at once; types later in the
                // list are not considered.
                if (flag) {
                    boardTypeNum = boardType.getBoardTypeNum();
                    return boardTypeNum;
                }
            }
            if (boardTypeNum == -1) {
                // The new number is the current count plus one; for example, with three types the
                // new one is numbered 4. The board's own lists are stored by reference, and the
                // new type is held in memory until saveBoards writes the file.
                BoardType boardType = new BoardType(mBoardTypes.Count() + 1, board.Trows, board.Columns,
                    board.Macros, board.Logos, board.Fonts);
                mBoardTypes.Add(boardType);
                boardTypeNum = boardType.getBoardTypeNum();
            }

            return boardTypeNum;
        }

        /// <summary>
        /// Replaces escaped xml characters with the characters themselves.
        /// </summary>
        public static string reRep(string s) {
            // &amp; is decoded first, so the text &amp;lt; becomes &lt; and then <. A null input
            // throws because Replace is called on it.
            return s.Replace("&amp;", "&").Replace("&lt;", "<").Replace("&gt;", ">").
                Replace("&quot;", "\"").Replace("&apos;", "'");
        }
        #endregion
    }
}
