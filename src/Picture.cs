/*
 * Holds a picture's duration and its rows. The copy constructor builds every Row anew through
 * Row's copy constructor, and getRows returns a new list, so adding or removing entries in that
 * list leaves the picture's own list unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenriRio
{
    public class Picture
    {
        private int mPicDuration;
        private List<Row> mRows = new List<Row>();
        public Picture()
        {
            this.mPicDuration = 0;
            this.mRows = new List<Row>();
        }
        /// <summary>
        /// Keeps the caller's list object itself, so later changes to that list show up in this
        /// picture.
        /// </summary>
        public Picture(int picDuration, List<Row> rows)
        {
            this.mPicDuration = picDuration;
            this.mRows = rows;
        }
        public Picture(Picture original)
        {
            this.mPicDuration = original.mPicDuration;
            this.mRows = original.mRows.Select(x => new Row(x)).ToList();
        }
        public int getPicDuration()
        {
            return this.mPicDuration;
        }
        public List<Row> getRows()
        {
            return new List<Row>(mRows);
        }
    }
}
