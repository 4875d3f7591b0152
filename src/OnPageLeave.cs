/*
 * Carries flags about leaving a page and reports them through INotifyPropertyChanged. Each of the
 * three alert setters stores its value and raises PropertyChanged only when the value is true,
 * under the names "leavingSequences", "leavingPrograms" and "leavingBoard" instead of the property
 * names. Setting one of them to false raises nothing, and StayOnPage raises nothing at all.
 */
using System.Windows;
using System.ComponentModel;

namespace RenriRio
{
    public class OnPageLeave : INotifyPropertyChanged
    {
        private bool mAlertLeave;
        private bool mAlertLeaveProg;
        private bool mAlertLeaveBoard;
        private bool mStayOnPage;
        public bool AlertLeave
        {
            get { return mAlertLeave; }
            set
            {
                mAlertLeave = value;
                if (mAlertLeave)
                    RaisePropertyChanged("leavingSequences");
            }
        }
        public bool AlertLeaveProg
        {
            get { return mAlertLeaveProg; }
            set
            {
                mAlertLeaveProg = value;
                if (mAlertLeaveProg)
                    RaisePropertyChanged("leavingPrograms");
            }
        }
        public bool AlertLeaveBoard
        {
            get { return mAlertLeaveBoard; }
            set
            {
                mAlertLeaveBoard = value;
                if (mAlertLeaveBoard)
                    RaisePropertyChanged("leavingBoard");
            }
        }
        public bool StayOnPage
        {
            get { return mStayOnPage; }
            set
            {
                mStayOnPage = value;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers the call does nothing; otherwise each handler receives this instance
        /// and the given name.
        /// </summary>
        private void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }     
}
