/*
 * Describes a named sequence: a hot key, a start time, a duration kept as text, and an ordered
 * list of pictures, accessed through get/set pairs. SequenceManager builds instances from XML
 * through the five-argument constructor and writes them back through the getters. getPictures
 * hands out a new list. setPictures, addPicture and the list-taking constructors work on the
 * caller's own list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriRio
{
    public class Sequence
    {
        private List<byte> mStartDura = new List<byte>(); 
        private String mName;
        private int mHotKey;
        private int mStartTime;
        private string mDuration;
        private List<Picture> mPictures = new List<Picture>();
        private byte mDayMaskByte;

        /// <summary>
        /// The default duration is the text "400". Hot key and start time are zero.
        /// </summary>
        public Sequence()
        {
            mName = "" ;
            mHotKey = 0;
            mStartTime = 0;
            mDuration = "400";
            mPictures = new List<Picture>();
        }


        /// <summary>
        /// Only the name is set. mDuration stays null, and mPictures keeps the empty list from its
        /// initializer.
        /// </summary>
        public Sequence(String name)
        {
            mName = name;
        }

        /// <summary>
        /// mStartTime keeps its default of 0.
        /// </summary>
        public Sequence(String name, int hotKey, String duration, List<Picture> pictures)
        {
            mName = name;
            mHotKey = hotKey;
            mDuration = duration;
            mPictures = pictures;
        }

        public Sequence(String name, int hotKey, int startTime, String duration, List<Picture> pictures)
        {
            mName = name;
            mHotKey = hotKey;
            mStartTime = startTime;
            mDuration = duration;
            mPictures = pictures;
        }
      
        /// <summary>
        /// Pictures are cloned through Picture's copy constructor, so edits to them do not reach
        /// the original. mStartDura and mDayMaskByte are not copied, and keep an empty list and 0.
        /// </summary>
        public Sequence(Sequence original)
        {
            mName = original.mName;
            mHotKey = original.mHotKey;
            mStartTime = original.mStartTime;
            mDuration = original.mDuration;
            mPictures = original.mPictures.Select(x => new Picture(x)).ToList();
        }

        public String getName()
        {
            return mName;
        }
        public int getHotKey()
        {
            return mHotKey;
        }
        public int getStartTime()
        {
            return mStartTime;
        }
        public String getDuration()
        {
            return mDuration;
        }
        public List<byte> getStartDura(List<byte> startDura)
        {
            return mStartDura;
        }
        /// <summary>
        /// The new list shields mPictures from adds and removes, but its Picture objects are shared
        /// with this sequence.
        /// </summary>
        public List<Picture> getPictures()
        {
            return new List<Picture>(mPictures);
        }
        public void setName(String name)
        {
            mName = name;
        }
        public void setHotKey(int hotKey)
        {
            mHotKey = hotKey;
        }
        public void setDuration(String duration)
        {
            mDuration = duration;
        }
        public void setStartDura(List<byte> startDura)
        {
            mStartDura = startDura;
        }
        public void setDayMaskByte(byte b)
        {
            mDayMaskByte = b;
        }
        public void setStartTime(int startTime)
        {
            mStartTime = startTime;
        }
        public void setPictures(List<Picture> pictures)
        {
            mPictures = pictures;
        }
        /// <summary>
        /// This appends to whatever list is held, which may be one a caller passed in and still
        /// references.
        /// </summary>
        public void addPicture(Picture picture)
        {
            mPictures.Add(picture);
        }
        public override String ToString()
        {
            return mName;
        }
    }
}
