/*
 * Tracks which boards are active, which are selected and which one the UI shows, and raises
 * PropertyChanged so bound views can update. Boards are matched by Name: AddBoard skips a name
 * already listed, RemoveBoard(board) removes by name, and the ActiveBoards setter compares names
 * and connection settings to decide whether to notify. The first board added to an empty list
 * becomes UIBoard without a UIBoard notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenriRio
{
    public class ProgSetup : INotifyPropertyChanged
    {
        private BoardInfo mUIBoard;
        private List<BoardInfo> mActiveBoards = new List<BoardInfo>();
        private List<BoardInfo> mSelectedBoards = new List<BoardInfo>();

        public BoardInfo UIBoard
        {
            get
            {
                return mUIBoard;
            }
            set
            {
                if (mUIBoard != value)
                {
                    mUIBoard = value;
                    RaisePropertyChanged("UIBoard");
                }
            }
        }

        public List<BoardInfo> ActiveBoards
        {
            get
            {
                return mActiveBoards;
            }
            set
            {
                // The new list is always stored, but the event fires only if the count differs, or
                // if an existing name is absent from the new list, or if a matched board's IpNr,
                // Port or ComPort changed. For example, the same three boards in a different order
                // raise nothing, while one changed Port raises ActiveBoards.
                bool activeDirty = false;
                if (mActiveBoards.Count != value.Count)
                {
                    activeDirty = true;
                }
                if (!activeDirty)
                {
                    foreach (BoardInfo b1 in mActiveBoards)
                    {
                        if (!value.Any(b2 => b2.Name == b1.Name))
                        {
                            activeDirty = true;
                        }
                        foreach (BoardInfo b2 in value)
                        {
                            if (b1.Name == b2.Name)
                            {
                                if (b1.IpNr != b2.IpNr)
                                {
                                    activeDirty = true;
                                }
                                if (b1.Port != b2.Port)
                                {
                                    activeDirty = true;
                                }
                                if (b1.ComPort != b2.ComPort)
                                {
                                    activeDirty = true;
                                }
                            }
                        }
                    }
                }
                //To avoid unwanted updates of the Maintenance combobox...
                mActiveBoards = value;
                if (activeDirty)
                {
                    RaisePropertyChanged("ActiveBoards");
                }
            }
        }

        public List<BoardInfo> SelectedBoards
        {
            get
            {
                return mSelectedBoards;
            }
            set
            {
                // Unlike ActiveBoards, this raises the event on every assignment, even when the
                // same list is assigned again.
                mSelectedBoards = value;
                RaisePropertyChanged("SelectedBoards");
            }
        }

        public void AddBoard(BoardInfo board)
        {
            // The backing field is set directly, so no UIBoard change event is raised here.
            if (mActiveBoards.Count == 0)
            {
                mUIBoard = board;
            }
            var isBoardInList = false;
            foreach (BoardInfo b in mActiveBoards)
            {
                if (b.Name == board.Name)
                {
                    isBoardInList = true;
                }
            }
            if (!isBoardInList)
            {
                mActiveBoards.Add(board);
                RaisePropertyChanged("ActiveBoards");
            }
        }

        public void RemoveBoard(BoardInfo board)
        {
            int index = -1;
            // The loop scans the whole list, so if several entries share the name, the last one is
            // removed. No match leaves the list and listeners untouched.
            for (int count = 0; count < mActiveBoards.Count; count++)
            {
                if (mActiveBoards[count].Name == board.Name)
                {
                    index = count;
                }
            }
            if (index != -1)
            {
                mActiveBoards.RemoveAt(index);
                RaisePropertyChanged("ActiveBoards");
            }
        }

        public void RemoveBoard(int index)
        {
            // An index outside the list throws from RemoveAt before any event is raised.
            mActiveBoards.RemoveAt(index);
            RaisePropertyChanged("ActiveBoards");
        }

      	public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string prop)
        {
            // The null check covers the case where no handler is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }
}
