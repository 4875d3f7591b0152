using System.Collections.Generic;
using RenriRio.Properties;

namespace RenriRio {
    /// <summary>
    /// A Class that contains all information about Boards.
    /// </summary>
    public class BoardInfo {

        #region ==================================== ATTRIBUTES ====================================

        #region Connection
        /// <summary>
        /// Connection fields hold the raw strings from the setup form and the xml file; nothing in
        /// this class parses or checks them.
        /// </summary>
        private string mName;

        private string mIpNr;

        private string mPort;

        private string mComPort;

        private string mBaud;

        private string mData;

        private string mStop;

        private string mParity;

        private bool mConnection;
        #endregion

        #region Board information
        private string mStatus;

        private string mConfiguration;

        private string mFirmware;

        private int mBoardTypeNum;

        private int mTrows;

        private int mColumns;

        // mType is equal to -2 for the all boards type and equal to -1 for the default board type.
        // It is less than -2 if the boardtype is not determined yet.
        private int mType;

        private List<Macro> mMacros = new List<Macro>();

        private List<Macro> mLogos = new List<Macro>();

        private List<Font> mFonts = new List<Font>();
        #endregion

        #endregion

        #region ==================================== PROPERTIES ====================================

        #region Connection
        /// <summary>
        /// The name of the Board
        /// </summary>
        public string Name {
            get { return mName; }

            set { mName = value; }
        }
        /// <summary>
        /// The IpAddress of the Board
        /// E.g. "192.168.2.223"
        /// </summary>
        public string IpNr {
            get { return mIpNr; }

            set { mIpNr = value; }
        }
        /// <summary>
        /// The port of the Board
        /// It is probably 10001
        /// </summary>
        public string Port {
            get { return mPort; }

            set { mPort = value; }
        }

        public string ComPort {
            get { return mComPort; }

            set { mComPort = value; }
        }

        public string Baud {
            get { return mBaud; }

            set { mBaud = value; }
        }

        public string Data {
            get { return mData; }

            set { mData = value; }
        }

        public string Stop {
            get { return mStop; }

            set { mStop = value; }
        }

        public string Parity {
            get { return mParity; }

            set { mParity = value; }
        }
       
        /// <summary>
        /// The connection of the Board
        /// Only one board is allowed to have IpConnection = true
        /// </summary>
        public bool Connection {
            get { return mConnection; }

            set { mConnection = value; }
        }
        #endregion

        #region Board information
        /// <summary>
        /// The status of the Board can be either "Active" or "Inactive"
        /// </summary>
        public string Status {
            // Returns localized text for display only. Any stored value other than exactly
            // "Active", including null, shows as inactive, so this never round-trips; saving and
            // filtering use getStatus instead.
            get {
                string langStatus;
                if (mStatus == "Active") {
                    langStatus = Resources.strSetupActive;
                } else {
                    langStatus = Resources.strSetupInactive;
                }
                return langStatus;
            }

            set { mStatus = value; }
        }

        /// <summary>
        /// Raw stored value, written to the xml file and compared with "Active" by
        /// BoardManager.getActiveBoards.
        /// </summary>
        public string getStatus() {
            return mStatus;
        }

        /// <summary>
        /// The configuration of the Board
        /// It can be used to find the size of the Board
        /// </summary>
        public string Configuration {
            get { return mConfiguration; }

            set { mConfiguration = value; }
        }

        /// <summary>
        /// The firmware of the Board
        /// It can be used to find the type of the Board
        /// </summary>
        public string Firmware {
            get { return mFirmware; }

            set { mFirmware = value; }
        }

        /// <summary>
        /// Every BoardType is identified with a number.
        /// </summary>
        public int BoardTypeNum {
            get { return mBoardTypeNum; }

            set {
                mBoardTypeNum = value; }
        }

        /// <summary>
        /// Number of rows of the Board
        /// </summary>
        public int Trows {
            get { return mTrows; }

            set { mTrows = value; }
        }

        /// <summary>
        /// Number of columns of the Board
        /// </summary>
        public int Columns {
            get { return mColumns; }

            set { mColumns = value; }
        }

        /// <summary>
        /// mType is equal to -2 for the all boards type 
        /// and equal to -1 for the default board type.
        /// It is less than -2 if the boardtype is not determined yet.
        /// </summary>
        public int Type {
            get { return mType; }

            set { mType = value; }
        }

        /// <summary>
        /// The macros of the Board
        /// </summary>
        public List<Macro> Macros {
            get { return mMacros; }

            set { mMacros = value; }
        }

        /// <summary>
        /// The logos of the Board
        /// </summary>
        public List<Macro> Logos {
            get { return mLogos; }

            set { mLogos = value; }
        }

        /// <summary>
        /// The fonts of the Board
        /// </summary>
        public List<Font> Fonts {
            get { return mFonts; }

            set { mFonts = value; }
        }
        #endregion

        #endregion

        #region ==================================== CONSTRUCTORS ====================================

        /// <summary>
        /// The default constructor.
        /// </summary>
        public BoardInfo(){
            // Constructors run after field initializers, so the null assignments below replace the
            // empty lists; Macros, Logos and Fonts stay null until set. determineBoardType reads
            // board.Fonts.Count when a type has fonts, so assign Fonts before passing such a board
            // there. Status is left null and displays as inactive.
            mName = string.Empty;
            mIpNr = string.Empty;
            mPort = string.Empty;
            mBoardTypeNum = -1;
            mConfiguration = "";
            mFirmware = "";
            mTrows = 0;
            mColumns = 0;
            mType = 0;
            mMacros = null;
            mLogos = null;
            mFonts = null;
            mComPort = string.Empty;
            mBaud = string.Empty;
            mData = "";
            mStop = "";
            mParity = "";
            mConnection = true;
        }

        /// <summary>
        /// Constructor for boards with size.
        /// </summary>
        public BoardInfo(int rows, int columns, string name) {
            // Only size and name are set; IpNr, Port, the serial settings and Status stay null,
            // BoardTypeNum is 0 and Connection is false. Type -1 marks the default board type, per
            // the Type rule above.
            mTrows = rows;
            mColumns = columns;
            mName = name;
            mType = -1;
            mConfiguration = " --- ";
            mFirmware = " --- ";
            mMacros = null;
            mLogos = null;
            mFonts = null;
        }

        /// <summary>
        /// Constructor from SetupView
        /// </summary>
        public BoardInfo(string name, string ipNr, string port, string ComPort,
            string Baud, string Data, string Stop, string Parity, bool Connection,
            string status, int boardType, string firmware, string configuration) {
                
            mName = name;
            mIpNr = ipNr;
            mPort = port;
            mComPort = ComPort;
            mBaud = Baud;
            mData = Data;
            mStop = Stop;
            mParity = Parity;
            mConnection = Connection;
            mStatus = status;
            mBoardTypeNum = boardType;
            mFirmware = firmware;
            mConfiguration = configuration;

            // Needs BoardManager's board types loaded first. An unknown number yields the empty
            // BoardType, giving 0 rows, 0 columns and null lists. The lists are the board type's
            // own instances, not copies, so editing Macros here changes the type and every board
            // built from it.
            BoardType thisBoardType = BoardManager.getOneBoardType(mBoardTypeNum);
            mTrows = thisBoardType.getTrows();
            mColumns = thisBoardType.getColumns();
            mMacros = thisBoardType.getMacros();
            mLogos = thisBoardType.getLogos();
            mFonts = thisBoardType.getFonts();
        }

        /// <summary>
        /// Constructor from SignCommunicationManager.
        /// </summary>
        public BoardInfo(BoardInfo original) {
            // Copies only the board description; Name, connection settings and Status stay null,
            // BoardTypeNum is 0 and Connection is false. The three lists are shared with original,
            // not cloned.
            mConfiguration = original.mConfiguration;
            mFirmware = original.mFirmware;
            mTrows = original.mTrows;
            mColumns = original.mColumns;
            mType = original.mType;
            mMacros = original.mMacros;
            mLogos = original.mLogos;
            mFonts = original.mFonts;
        }
        #endregion
    }
}
