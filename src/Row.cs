/*
 * Holds one line of picture text with integer alignment and font codes. The fields have no
 * setters, so a row is fixed once constructed. The copy constructor takes all three fields.
 */
namespace RenriRio
{
    public class Row
    {
        /// <summary>
        /// The default row has alignment 0, font 0 and null text.
        /// </summary>
        public Row()
        {
            mAlignment = 0;
            mFont = 0;
            mText = null;
        }

        public Row(int alignment, int font, string text)
        {
            mAlignment = alignment;
            mFont = font;
            mText = text;
        }
        public Row(Row original)
        {
            mAlignment = original.mAlignment;
            mFont = original.mFont;
            mText = original.mText;
        }

        public int getAlignment()
        {
            return mAlignment;
        }

        public int getFont()
        {
            return mFont;
        }

        public string getText()
        {
            return mText;
        }
        private int mAlignment;
        private int mFont;
        private string mText;
    }
}
