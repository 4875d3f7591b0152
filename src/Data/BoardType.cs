using System.Collections.Generic;

namespace RenriRio {
    /// <summary>
    /// A class that consists all information needed about a Boardtype.
    /// </summary>
    public class BoardType {

        #region ==================================== ATTRIBUTES ====================================

        private int mBoardTypeNum;

        private int mTrows;

        private int mColumns;

        private List<Macro> mMacros = new List<Macro>();

        private List<Macro> mLogos = new List<Macro>();

        private List<Font> mFonts = new List<Font>();

        #endregion

        #region ==================================== CONSTRUCTORS ====================================

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BoardType() {
            // mBoardTypeNum stays 0. The null assignments replace the field initializers, so the
            // list getters return null; getOneBoardType returns this form when no type matches.
            mTrows = 0;
            mColumns = 0;
            mMacros = null;
            mLogos = null;
            mFonts = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public BoardType(int boardTypeNum, int tRows, int columns, List<Macro> macros, 
            List<Macro> logos, List<Font> fonts) {
            // Stores the given lists by reference; the caller and this type share them afterwards.
            mBoardTypeNum = boardTypeNum;
            mTrows = tRows;
            mColumns = columns;
            mMacros = macros;
            mLogos = logos;
            mFonts = fonts;
        }
        #endregion

        #region ==================================== METHODS ====================================

        /// <summary>
        /// Get the number of rows on the Board.
        /// </summary>
        /// <returns></returns>
        public int getTrows() {
            return mTrows;
        }

        /// <summary>
        /// Get the number of columns on the Board.
        /// </summary>
        /// <returns></returns>
        public int getColumns() {
            return mColumns;
        }

        /// <summary>
        /// Get the macros on the Board.
        /// </summary>
        public List<Macro> getMacros() {
            // Returns the internal list; changes through it show up in this type and in every
            // BoardInfo sharing it.
            return mMacros;
        }

        /// <summary>
        /// Get the logos on the Board.
        /// </summary>
        public List<Macro> getLogos() {
            return mLogos;
        }

        /// <summary>
        /// Get the fonts on the Board.
        /// </summary>
        public List<Font> getFonts() {
            return mFonts;
        }

        /// <summary>
        /// Get a specific font at some index.
        /// </summary>
        public Font getFont(int index) {
            // Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
            return mFonts[index];
        }

        /// <summary>
        /// Get the Boardtype number.
        /// </summary>
        /// <returns></returns>
        public int getBoardTypeNum() {
            return mBoardTypeNum;
        }

        public void setTrows(int tRows) {
            mTrows = tRows;
        }

        public void setColumns(int columns) {
            mColumns = columns;
        }

        public void setMacros(List<Macro> macros) {
            mMacros = macros;
        }

        public void setLogos(List<Macro> logos) {
            mLogos = logos;
        }

        public void setFonts(List<Font> fonts) {
            mFonts = fonts;
        }
        #endregion
    }
}
