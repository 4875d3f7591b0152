/*
 * Lets the user build named programs, save them through ProgramManager and send a selected one to
 * boards over TCP or a serial port. Each program is an ordered list of entries, and each entry
 * ties a sequence name to a day mask and a date/time span. Edits happen on progSequences, a
 * working copy of the chosen program's entries. Before any switch, new program or page exit,
 * haveUnsavedChanges compares that copy with yourPrograms. programIndex and the refreshing flag
 * keep the list selection tied to the program being edited, while the schedule panel writes back
 * into whichever entry activeProgSequence holds. Day masks live in nine rectangles as their brush
 * colours, and dates come from combo boxes refilled per month.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RenriRio
{
    public partial class Programs : Page
    {
        /// <summary>
        /// Filled in the constructor in a fixed order: indices 0 to 6 are Monday to Sunday, 7 is
        /// All Week and 8 is Default. Every day-mask list read from or written to the interface
        /// uses these same nine positions.
        /// </summary>
        List<Rectangle> rectangles = new List<Rectangle>();
        /// <summary>
        /// A rectangle's state is its Fill brush, compared by reference to these three instances. A
        /// rectangle counts as set when its Fill is selected or black, so Fill must be given these
        /// exact objects from colors() and not new brushes of equal colour.
        /// </summary>
        SolidColorBrush selected, gray, black;

        /// <summary>
        /// Working copy of the entries of the program being edited. orderList and a program
        /// selection replace the list object rather than only changing it, so
        /// lstProgSequences.ItemsSource is assigned again after each such step.
        /// </summary>
        public List<ProgSequence> progSequences = new List<ProgSequence>();
        /// <summary>
        /// Programs as last loaded from ProgramManager; programIndex and the selected index of
        /// lbxYourPrograms both point into this list.
        /// </summary>
        List<Program> yourPrograms;
        List<Sequence> yourSequences;

        /// <summary>
        /// Entry the schedule panel edits, with its position in progSequences kept in
        /// activePSIndex. While it is null, updateSchedule does nothing.
        /// </summary>
        ProgSequence activeProgSequence;
        int activePSIndex;
        /// <summary>
        /// Index in yourPrograms of the program being edited, or -1 for a new program that has not
        /// been saved yet.
        /// </summary>
        int programIndex = -1;
        /// <summary>
        /// Set around code that changes the selection or ItemsSource of lbxYourPrograms, so that
        /// lbxYourPrograms_SelectionChanged ignores the selection changes this code causes itself.
        /// </summary>
        bool refreshing = false;
        PortHandler portHand = new PortHandler();

        /// <summary>
        /// Text a box held before it got focus. The name box and the four time boxes share it, so
        /// it only holds the value of the box that was focused last.
        /// </summary>
        string oldText = string.Empty;

        public Programs()
        {
            this.InitializeComponent();
            // The download panel starts disabled and is enabled later, either when the shared
            // settings object reports a change or when a board with macros already exists.
            buttonControl(false);
            colors();

            //Init. properties, and lauching methods.
            (Application.Current as App).ps.PropertyChanged += ps_PropertyChanged;

            //Adds rectangles to a list
            rectangles.Add(rctMon);
            rectangles.Add(rctTue);
            rectangles.Add(rctWed);
            rectangles.Add(rctThu);
            rectangles.Add(rctFri);
            rectangles.Add(rctSat);
            rectangles.Add(rctSun);
            rectangles.Add(rctAllWeek);
            rectangles.Add(rctDefault);

            //add and show sequence.
            lstProgSequences.ItemsSource = progSequences;

            // datesAndMonths fills the month and date combos and sets today's values before
            // anything reads them. It ends by painting today's weekday, so the rectangles and the
            // brushes from colors() must already be set up here.
            datesAndMonths();
            // Sequences are loaded before programs so the add-sequence combo has its items;
            // refreshProgLists then binds the loaded programs to lbxYourPrograms.
            loadSequences();
            loadPrograms();
            refreshProgLists();

            // The schedule panel stays disabled until an entry in lstProgSequences is selected.
            activateSchedule(false);

            //Update buttons
            if ((Application.Current as App).ps.UIBoard == null || (Application.Current as App).ps.UIBoard.Macros == null)
            {
                txtFeedback.Text = Properties.Resources.strNoActiveBoards;
            }
            // This condition is the exact opposite of the one above. With no board or no macros a
            // notice is shown; otherwise the download panel is enabled at once instead of waiting
            // for a settings change.
            if ((Application.Current as App).ps.UIBoard != null && (Application.Current as App).ps.UIBoard.Macros != null)
            {
                buttonControl(true);
            }
        }
    #region Events.
        /// <summary>
        /// Subscribing on Loaded and unsubscribing on Unloaded means the leave-page check runs only
        /// while this page is shown.
        /// </summary>
        private void userControlLoaded(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).opl.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(opl_PropertyChanged);
        }
        private void userControlUnloaded(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).opl.PropertyChanged -= opl_PropertyChanged;
        }

        /// <summary>
        /// Runs when leavingPrograms is raised. If there are unsaved edits and the user answers No
        /// to discarding them, StayOnPage is set so the page is kept. Edits are judged against the
        /// program currently selected in lbxYourPrograms.
        /// </summary>
        void opl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "leavingPrograms")
            {
                if (haveUnsavedChanges(lbxYourPrograms.SelectedIndex))
                {
                    if (MessageBox.Show(Properties.Resources.strIgnoreChanges, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        (Application.Current as App).opl.StayOnPage = true;
                    }
                }
            }
        }

        /// <summary>
        /// Any property change on the shared settings object enables the download panel, whichever
        /// property changed.
        /// </summary>
        void ps_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            buttonControl(true);
        }
    #endregion

    #region load and refresh lists

        /// <summary>
        /// Rereads storage and builds yourPrograms from new Program objects, each made from one
        /// loaded program.
        /// </summary>
        private void loadPrograms()
        {
            ProgramManager.loadPrograms();
            yourPrograms = ProgramManager.getPrograms().Select(x => new Program(x)).ToList();
        }

        /// <summary>
        /// Binds the loaded sequences to cbxAllSequences; the item selected there supplies the
        /// sequence name when an entry is added.
        /// </summary>
        private void loadSequences()
        {
            yourSequences = new List<Sequence>();
            yourSequences = SequenceManager.getSequences();
            cbxAllSequences.ItemsSource = yourSequences;
        }

        //This is done to diagnose if anything has changed to avoid unsaved 
        //changes, and/or to secure that the user tries to save any changes.
        private bool haveUnsavedChanges(int index)
        {
            bool unsavedChanges = false;

            // With no saved program (index -1), only the entry count matters. Any entry counts as
            // unsaved, while a new program whose name changed but which has no entries does not.
            if (index == -1)
            {
                if (progSequences.Count != 0)
                {
                    unsavedChanges = true;
                }
            }
            else
            {
                // A saved program is compared in steps: name, then entry count, then entry by
                // entry at the same position. The counts match by the time the loop runs, so
                // progSequences[counter] stays in range. Because entries are compared by position,
                // two entries swapped in order count as a change.
                Program p = yourPrograms[index];
                if (p.getName() != txtProgName.Text)
                {
                    unsavedChanges = true;
                }
                else if (p.getProgSequences().Count != progSequences.Count)
                {
                    unsavedChanges = true;
                }
                else
                {
                    int counter = 0;
                    foreach (ProgSequence ps in p.getProgSequences())
                    {
                        if (ps.sequenceName != progSequences[counter].sequenceName)
                        {
                            unsavedChanges = true;
                        }
                        // Masks are compared by their string form, and start and end by
                        // DateTime.Compare. dateSpan, timeSpan and progSeqNo are not compared.
                        if (ps.dayMask.getStringPresentation() != progSequences[counter].dayMask.getStringPresentation())
                        {
                            unsavedChanges = true;
                        }
                        else if (DateTime.Compare(ps.duration.getDateTime("from"), progSequences[counter].duration.getDateTime("from")) != 0)
                        {
                            unsavedChanges = true;
                        }
                        else if (DateTime.Compare(ps.duration.getDateTime("to"), progSequences[counter].duration.getDateTime("to")) != 0)
                        {
                            unsavedChanges = true;
                        }
                        counter++;
                    }
                }

            }

            return unsavedChanges;
        }

        /// <summary>
        /// Module for refreshing program list
        /// </summary>
        private void lbxYourPrograms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Prevension of problem when trying to save after sequnece have been deleted 
            //- updating sequence number, name and dates remove the highlight from sequence

            if (!refreshing && (programIndex == -1 || lbxYourPrograms.SelectedIndex != -1))
            {
                // This branch runs when no refresh is in progress and either no saved program was
                // open or the new selection is a real item. A deselection while a saved program is
                // open goes to the else branch, which puts the selection back on programIndex.
                int newIndex = lbxYourPrograms.SelectedIndex;

                // Unsaved edits are judged against the program being left, at programIndex, not
                // the one just clicked. If the user chooses to save and savePrograms returns -1,
                // the old selection is restored under refreshing and the switch is abandoned, so
                // the edits stay on screen.
                if (haveUnsavedChanges(programIndex))
                {
                    if (MessageBox.Show(Properties.Resources.strSaveChanges, 
                        Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The list is rebound under refreshing so that this handler does not run
                        // again because of the rebinding.
                        if (savePrograms() != -1)
                        {
                            refreshing = true;
                            refreshProgLists();
                            refreshing = false;
                        }
                        else
                        {
                            refreshing = true;
                            lbxYourPrograms.SelectedIndex = programIndex;
                            refreshing = false;
                            return;
                        }
                    }
                }

                // The new index is written back under refreshing because a save above may have
                // rebound ItemsSource and cleared the selection.
                programIndex = newIndex;
                refreshing = true;
                lbxYourPrograms.SelectedIndex = programIndex;
                refreshing = false;
                progSequences.Clear();

                if (programIndex != -1)
                {
                    // Programs are reread from storage before copying, so the entries shown are
                    // the saved ones. Each becomes a new ProgSequence built from the saved entry,
                    // so the working list holds its own entry objects.
                    ProgramManager.loadPrograms();
                    yourPrograms = ProgramManager.getPrograms().Select(x => new Program(x)).ToList();
                    progSequences = yourPrograms[programIndex].getProgSequences().Select(x => new ProgSequence(x)).ToList();
                    txtProgName.Text = yourPrograms[programIndex].getName();

                    //refresh indices
                    int counter = 1;
                    // Entries are numbered from 1 in stored order, because setActiveProgSequence
                    // and updateSchedule find entries by progSeqNo.
                    foreach (ProgSequence progSeq in progSequences)
                    {
                        progSeq.progSeqNo = counter;
                        counter++;
                    }
                }

                // progSequences is a plain List with no change notification. Setting ItemsSource
                // to null and then back to the list makes the ListBox read the contents again.
                lstProgSequences.ItemsSource = null;
                lstProgSequences.ItemsSource = progSequences;
            }
            else
            {
                lbxYourPrograms.SelectedIndex = programIndex;
            }
        }

        

    #endregion

    #region Control buttons
        /// <summary>
        /// Offers to save pending edits first; if saving fails, no new program is started. Edits
        /// are checked against the current list selection.
        /// </summary>
        private void btnNewProgram_Click(object sender, RoutedEventArgs e)
        {
            if (haveUnsavedChanges(lbxYourPrograms.SelectedIndex))
            {
                if (MessageBox.Show(Properties.Resources.strSaveChanges, 
                    Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    if (savePrograms() != -1)
                    {
                        ProgramManager.loadPrograms();
                        yourPrograms = ProgramManager.getPrograms().Select(x => new Program(x)).ToList();
                        refreshing = true;
                        refreshProgLists();
                        refreshing = false;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            //START WITH A NEW PROGRAM
            refreshing = true;
            // A new program is marked by programIndex -1 and no list selection. Both are set under
            // refreshing so the selection handler does not prompt a second time.
            programIndex = -1;
            lbxYourPrograms.SelectedIndex = -1;
            refreshing = false;
            txtProgName.Text = Properties.Resources.strNewProgram;

            progSequences.Clear();
            lstProgSequences.ItemsSource = null;
            lstProgSequences.ItemsSource = progSequences;
            cbxAllSequences.SelectedIndex = -1;
        }

        /// <summary>
        /// After confirmation, saves an empty program list, reads it back and resets the editor to
        /// a new, empty program.
        /// </summary>
        private void btnClearPrograms_Click(object sender, RoutedEventArgs e)
        {
            string question = Properties.Resources.strAreYouSure2;

            if (MessageBox.Show(question, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) 
                == MessageBoxResult.Yes)
            {
                yourPrograms.Clear();
                programIndex = -1;
                clearProgSequences();

                // The emptied list is written through ProgramManager and read back, so
                // yourPrograms matches what is stored.
                ProgramManager.savePrograms(yourPrograms);
                ProgramManager.loadPrograms();
                yourPrograms = ProgramManager.getPrograms().Select(x => new Program(x)).ToList();
                lbxYourPrograms.ItemsSource = yourPrograms;
                txtProgName.Text = Properties.Resources.strNewProgram;

                txtFeedback.Text = Properties.Resources.strAllProgramsDeleted;
            }
        }

        /// <summary>
        /// Clears the name box on focus and keeps the previous name in oldText, so
        /// txtProgName_LostFocus can restore it.
        /// </summary>
        private void txtProgName_GotFocus(object sender, RoutedEventArgs e)
        {
            txtFeedback.Text = " ";
            oldText = txtProgName.Text;
            txtProgName.Clear();
        }

        /// <summary>
        /// If the box is left empty, or holds a name another program already uses, the previous
        /// name is put back.
        /// </summary>
        private void txtProgName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtProgName.Text == "") //empty
            {
                txtProgName.Text = oldText;
            }
            else if (!isNameAvailable())
            {
                MessageBox.Show(Properties.Resources.strNameUsed);
                txtProgName.Text = oldText;
            }
        }

        //check that the name isn't already used, or that it's empty
        private bool isNameAvailable()
        {
            bool nameAvailable = true;

            // A program that keeps its own name is always available. Otherwise the typed text is
            // checked against every saved name, the open program's included. Example: editing
            // program "A" with the name "A" returns true at once, while a new program named "A"
            // returns false.
            if (programIndex == -1 || txtProgName.Text != yourPrograms[programIndex].getName())
            {
                foreach (Program prog in yourPrograms)
                {
                    if (txtProgName.Text == prog.getName())
                    {
                        nameAvailable = false;
                    }
                }
            }

            return nameAvailable;
        }

        /// <summary>
        /// On success the program list is rebound and the saved program is selected again.
        /// savePrograms normally sets programIndex already; the -1 case falls back to the last
        /// program in the list.
        /// </summary>
        private void btnSaveProgram_Click(object sender, RoutedEventArgs e)
        {
            if (savePrograms() != -1)
            {
                refreshing = true;
                refreshProgLists();

                if (programIndex == -1)
                {
                    programIndex = yourPrograms.Count - 1;
                }
                lbxYourPrograms.SelectedIndex = programIndex;
                refreshing = false;
            }
        }

        /// <summary>
        /// Module for save program info
        /// </summary>
        private int savePrograms()
        {
            // Returns 1 after all programs are written to storage, or -1 when the name is taken,
            // in which case nothing is written.
            if (programIndex != -1)
            {
                Program program = yourPrograms[programIndex];

                // If a saved program's name was changed, a new program is added under that name
                // and the original entry stays in yourPrograms. programIndex then points at the
                // added program at the end of the list.
                if (program.getName() != txtProgName.Text)
                {
                    if (!isNameAvailable())
                    {
                        MessageBox.Show(Properties.Resources.strNameUsed, Properties.Resources.strInstruction, 
                            MessageBoxButton.OK, MessageBoxImage.Information);
                        return -1;
                    }
                    saveHelper("new");
                    programIndex = yourPrograms.Count - 1;
                }
                else
                {
                    // If the name is unchanged, the program's entries are replaced by the working
                    // copy, passed as the new list returned by ToList.
                    program.setName(txtProgName.Text);
                    program.setProgSequences(progSequences.ToList());
                    yourPrograms[programIndex] = program;
                }
            }
            else
            {
                // A new program (index -1) needs an unused name; it is then appended and
                // programIndex becomes its position.
                if (!isNameAvailable())
                {
                    MessageBox.Show(Properties.Resources.strNameUsed, Properties.Resources.strInstruction, 
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    return -1;
                }
                saveHelper("new");
                programIndex = yourPrograms.Count - 1;
            }

            // The whole list is saved and read back, and the feedback names the program found at
            // programIndex in the list just read.
            ProgramManager.savePrograms(yourPrograms);
            ProgramManager.loadPrograms();
            yourPrograms = ProgramManager.getPrograms();
            txtFeedback.Text = Properties.Resources.strProgram + " " +  
                yourPrograms[programIndex].getName() + " " + Properties.Resources.strWasSaved2;
            return 1;
        }

        //a file can both be new or existing
        private void saveHelper(string newOrNot)
        {
            // Only "new" builds a program from the name box and the working entries and appends
            // it. "existing", and any other value, changes nothing.
            Program program;

            switch (newOrNot)
            {
                case "new":
                    program = new Program();
                    program.setName(txtProgName.Text);
                    program.setProgSequences(progSequences.ToList());
                    yourPrograms.Add(program);
                    break;
                case "existing":
                    break;
            }
        }

        /// <summary>
        /// Module for refreshing sequence list, without resetting contents!!
        /// </summary>
        private void refreshProgLists()
        {
            // Setting ItemsSource to null and back to yourPrograms makes the ListBox read the list
            // again, and any selection it held is lost. Callers that need to keep the selection
            // set refreshing around this call and then set SelectedIndex again.
            lbxYourPrograms.ItemsSource = null;
            lbxYourPrograms.ItemsSource = yourPrograms;
        }

        /// <summary>
        /// Downloads program to active board(s).
        /// </summary>
        private void downloadProgram()
        {
            txtFeedback.Text = " ";
            // Sends the saved version of the program selected in lbxYourPrograms, so unsaved edits
            // in progSequences are not included.
            int index = lbxYourPrograms.SelectedIndex;

            if (index != -1)
            {
                List<ProgSequence> sendSequences = yourPrograms[index].getProgSequences();

                // The message is built in this order: the SZ command, then N0, then the N1/N2
                // commands for every entry, then N3. The N0 and N3 parts depend on the
                // checkSaveProg box.
                List<Byte> msg =
                CommandBuilder.getSZcommand()
                    .Concat(CommandBuilder.getN0command((bool)checkSaveProg.IsChecked))
                    .Concat(CommandBuilder.getN1N2commands(sendSequences.ToList()))
                    .Concat(CommandBuilder.getN3command((bool)checkSaveProg.IsChecked))
                    .ToList();

                // Header fields are filled in once the whole message exists. Bytes 7 and 8 take
                // the two parts that HLfromCount returns for the total length, and byte 10 takes
                // the checksum over bytes 0 to 9. The length has to be written first because bytes
                // 7 and 8 are inside the checksummed range.
                msg[7] = UtilityClass.HLfromCount(msg.Count()).ElementAt(0);
                msg[8] = UtilityClass.HLfromCount(msg.Count()).ElementAt(1);
                msg[10] = UtilityClass.calcCheckSum(msg.GetRange(0, 10));

                //Download
                bool isSent = false;
                // Boards in SelectedBoards take priority; if none are selected, every board in
                // ActiveBoards gets the message. A board with Connection true is reached over TCP
                // by IP and port; any other board gets the message through its serial settings.
                if ((Application.Current as App).ps.SelectedBoards.Count > 0)
                {
                    foreach (BoardInfo bInfo in (Application.Current as App).ps.SelectedBoards)
                    {
                        if (bInfo.Connection == true)
                        {
                            isSent = TcpHandler.connectAndSend(bInfo.IpNr, bInfo.Port, msg);
                            // Waits one second on the calling thread before closing the TCP
                            // connection to this board.
                            System.Threading.Thread.Sleep(1000);
                            TcpHandler.CloseConnection();
                        }
                        else
                        {
                            String err = "f";
                            isSent = portHand.openAndSend(bInfo.ComPort, bInfo.Baud,
                                bInfo.Data, bInfo.Stop, bInfo.Parity, msg, out err);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < (Application.Current as App).ps.ActiveBoards.Count(); i++)
                    {
                        if ((Application.Current as App).ps.ActiveBoards[i].Connection == true)
                        {
                            isSent = TcpHandler.connectAndSend(
                                 (Application.Current as App).ps.ActiveBoards[i].IpNr,
                                 (Application.Current as App).ps.ActiveBoards[i].Port,
                                 msg);
                            System.Threading.Thread.Sleep(1000);
                            TcpHandler.CloseConnection();
                        }
                        else
                        {
                            String err = "f";
                            isSent = portHand.openAndSend((Application.Current as App).ps.ActiveBoards[i].ComPort,
                                 (Application.Current as App).ps.ActiveBoards[i].Baud,
                                 (Application.Current as App).ps.ActiveBoards[i].Data,
                                 (Application.Current as App).ps.ActiveBoards[i].Stop,
                                 (Application.Current as App).ps.ActiveBoards[i].Parity,
                                 msg, out err);
                        }
                    }
                }
                // isSent is overwritten for each board, so the feedback shows the result for the
                // last board tried. If there are no boards at all, it stays false.
                if (isSent)
                {
                    txtFeedback.Text = Properties.Resources.strProgram + " " + yourPrograms[index].getName() + " " + Properties.Resources.strWasSent3;
                }
                else
                {
                    txtFeedback.Text = Properties.Resources.strProgram + " " + yourPrograms[index].getName() + " " + Properties.Resources.strWasNotSent;
                }
            }
            else
            {
                MessageBox.Show(Properties.Resources.strSelectProgram, Properties.Resources.strInstruction, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            downloadProgram();
        }
    #endregion

        /// <summary>
        /// Puts the date combos, times and day mask back to today without changing the entry being
        /// edited.
        /// </summary>
        private void btnResetSchedule_Click(object sender, RoutedEventArgs e)
        {
            datesAndMonths();
        }

        private void btnUpdateSchedule_Click(object sender, RoutedEventArgs e)
        {
            updateSchedule();
        }

        //Update a selected ProgSeq. with the setting in interface
        private void updateSchedule()
        {
            txtFeedback.Text = " ";
            // Does nothing when no entry is active, for example right after the add-sequence
            // drop-down closes.
            if (activeProgSequence != null)
            {
                // Keeps the entry at the current list position so it can be selected again
                // afterwards; this line needs lstProgSequences to have a selection.
                ProgSequence activeProgSeqOld = progSequences[lstProgSequences.SelectedIndex];
                lstProgSequences.SelectedIndex = activePSIndex;

                //updata daymask
                DayMask dm = new DayMask();
                // The new mask is read from the nine rectangles in their list order.
                dm.setDayMaskList(getDayMaskData());
                this.activeProgSequence.dayMask = dm;

                //remove time and duration data if schedule is default
                if (dm.getDayMaskByte() == 0)
                {
                    // A zero mask byte marks a default entry. Its times are forced to 00:00 -
                    // 00:00 and its dates to the 1st of month 1 through the 31st of month 12, then
                    // read back through getScheduleData, giving dateSpan "01/01 - 31/12" and
                    // timeSpan "00:00 - 00:00". The month combos are set before the dates because
                    // a month change rebuilds the date list.
                    txtFromHour.Text = "00";
                    txtFromMinute.Text = "00";
                    txtToHour.Text = "00";
                    txtToMinute.Text = "00";

                    cbxFromMonth.SelectedIndex = 0;
                    cbxFromDate.SelectedIndex = 0;
                    cbxToMonth.SelectedIndex = 11;
                    cbxToDate.SelectedIndex = 30;

                    List<DateTime> durationDefault = getScheduleData();
                    DateTime df = durationDefault[0], dt = durationDefault[1];

                    activeProgSequence.duration = new Duration(df, dt);

                    activeProgSequence.dateSpan = df.Day.ToString().PadLeft(2, '0') + "/" + df.Month.ToString().PadLeft(2, '0')
                        + " - " + dt.Day.ToString().PadLeft(2, '0') + "/" + dt.Month.ToString().PadLeft(2, '0');

                    activeProgSequence.timeSpan = df.Hour.ToString().PadLeft(2, '0') + ":" + df.Minute.ToString().PadLeft(2, '0')
                               + " - " + dt.Hour.ToString().PadLeft(2, '0') + ":" + dt.Minute.ToString().PadLeft(2, '0');
                }
                else //not default schedule
                {
                    //Update duration
                    List<DateTime> duration = getScheduleData();
                    // Start and end are read from the panel; the start falls in the current year
                    // and the end in the next. Example: day 5 of month 3 at 08:00 to day 20 of
                    // month 6 at 17:30 gives dateSpan "05/03 - 20/06" and timeSpan "08:00 -
                    // 17:30".
                    DateTime d1 = duration[0], d2 = duration[1];

                    activeProgSequence.duration = new Duration(d1, d2);

                    activeProgSequence.dateSpan = d1.Day.ToString().PadLeft(2, '0') + "/" + d1.Month.ToString().PadLeft(2, '0')
                        + " - " + d2.Day.ToString().PadLeft(2, '0') + "/" + d2.Month.ToString().PadLeft(2, '0');

                    activeProgSequence.timeSpan = d1.Hour.ToString().PadLeft(2, '0') + ":" + d1.Minute.ToString().PadLeft(2, '0')
                               + " - " + d2.Hour.ToString().PadLeft(2, '0') + ":" + d2.Minute.ToString().PadLeft(2, '0');
                }

                //reset list
                lstProgSequences.ItemsSource = null;

                // Sorting by start replaces the progSequences list and renumbers it, so the
                // ListBox is bound to the new list afterwards.
                orderList();

                lstProgSequences.ItemsSource = progSequences;

                //Try to pick up the correct item in the listbox after update, if sequence has not changed
                int counter = 0;
                // An entry is selected again only if its name and number match the kept entry and
                // its mask byte and from/to strings are equal to the kept entry's.
                foreach (ProgSequence psequenceNew in progSequences)
                {
                    if (activeProgSeqOld.sequenceName == psequenceNew.sequenceName &&
                       activeProgSeqOld.progSeqNo == psequenceNew.progSeqNo)
                    {
                        byte oldDayMask = activeProgSeqOld.dayMask.getDayMaskByte();
                        byte newDayMask = psequenceNew.dayMask.getDayMaskByte();

                        string oldFromString = activeProgSeqOld.duration.getFromString();
                        string newFromString = psequenceNew.duration.getFromString();

                        string oldToString = activeProgSeqOld.duration.getToString();
                        string newToString = psequenceNew.duration.getToString();

                        if (oldDayMask == newDayMask && oldFromString == newFromString && oldToString == newToString)
                        {
                            lstProgSequences.SelectedIndex = counter;
                        }
                    }
                    counter++;
                }
                // The feedback reuses the label text that setActiveProgSequence wrote for the
                // active entry.
                txtFeedback.Text = lblSelectedSequence.Content + " " + Properties.Resources.strScheduleUpdated + " " + Environment.NewLine;
            }
        }

        //Delete a progseq. after deletion
        private void deleteProgSeq(object sender, RoutedEventArgs e)
        {
            // Removes the selected entry and rebinds the list. The selection moves to the entry
            // now at the same position or, if the last entry was removed, to the one before it. If
            // the list is now empty, no selection is set.
            int index = lstProgSequences.SelectedIndex;
            progSequences.RemoveAt(index);

            lstProgSequences.ItemsSource = null;
            lstProgSequences.ItemsSource = progSequences;

            //move selection to next or previous sequence
            if (progSequences.Count > 0)
            {
                if (progSequences.Count > index)
                {
                    lstProgSequences.SelectedIndex = index;
                }
                else
                {
                    lstProgSequences.SelectedIndex = index - 1;
                }
            }
        }

        private void btnAddToProgram_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is added when no sequence is chosen in the combo.
            if (cbxAllSequences.SelectedIndex == -1)
            {
                string errormessage = string.Empty;

                if (cbxAllSequences.SelectedIndex == -1)
                {
                    errormessage = Properties.Resources.strSelectSequenceProgram + "\n";
                }
            }
            else //add progSeq
            {
                // A new entry starts with today's weekday, a span from today at 00:00 to the same
                // day next year at 23:59, and the number count + 1.
                ProgSequence progSeq = new ProgSequence();

                progSeq.sequenceName = cbxAllSequences.SelectedItem.ToString();

                DayMask dm = new DayMask();
                dm.setDayMaskList(getDayMaskData("add"));
                progSeq.dayMask = dm;

                List<DateTime> duration = getScheduleData("add");
                DateTime from = duration[0], to = duration[1];
                progSeq.duration = new Duration(from, to);

                progSeq.dateSpan = from.Day.ToString().PadLeft(2, '0') + "/" + from.Month.ToString().PadLeft(2, '0')
                                    + " - " + to.Day.ToString().PadLeft(2, '0') + "/" + to.Month.ToString().PadLeft(2, '0');

                progSeq.timeSpan = from.Hour.ToString().PadLeft(2, '0') + ":" + from.Minute.ToString().PadLeft(2, '0')
                                    + " - " + to.Hour.ToString().PadLeft(2, '0') + ":" + to.Minute.ToString().PadLeft(2, '0');

                // The temporary number is replaced when orderList renumbers entries by sorted
                // position. progSeq is the same object that setNewIds renumbers, so
                // progSequences[progSeq.progSeqNo - 1] is the entry just added.
                progSeq.progSeqNo = progSequences.Count + 1;

                progSequences.Add(progSeq);

                orderList();
                lstProgSequences.ItemsSource = null;
                lstProgSequences.ItemsSource = progSequences;

                //select the new progSeq
                setActiveProgSequence(progSequences[progSeq.progSeqNo - 1]);

                cbxAllSequences.SelectedIndex = -1;
            }
        }


        //Order the list according to time
        private void orderList()
        {
            // Sorts by start date and time only. LINQ orderby is stable, so entries with the same
            // start keep their relative order.
            var list = from d in progSequences
                       orderby d.duration.getDateTime("from") ascending
                       select d;

            list.ToList();
            // A new list object replaces progSequences, so a ListBox still bound to the old list
            // has to be bound to the new one.
            progSequences = new List<ProgSequence>(list);

            setNewIds();
        }

        /// <summary>
        /// Numbers the entries 1 to n in list order.
        /// </summary>
        private void setNewIds()
        {
            for (int i = 0; i < progSequences.Count; i++)
            {
                progSequences[i].progSeqNo = (i + 1);
            }
        }

        //set the interface after selected programsequence
        private void setActiveProgSequence(int index)
        {
            //highlight the selected sequence
            lstProgSequences.SelectedIndex = index;

            //Write to gui
            lblSelectedSequence.Content = "( #" + activeProgSequence.progSeqNo + ". " + activeProgSequence.sequenceName + " )";
        }
        /// <summary>
        /// Makes pS the active entry and finds its position by matching progSeqNo; if numbers
        /// repeat, the last match wins. It then selects that position and shows "( #n. name )" in
        /// the label. Selecting can raise lbxProgSequences_SelectionChanged, which calls back here
        /// with the same entry.
        /// </summary>
        private void setActiveProgSequence(ProgSequence pS)
        {
            //if from deleted button - no item is selected -therefor use the other func
            activeProgSequence = pS;

            int counter = 0;
            //get the index of the progSeq-item
            foreach (ProgSequence ps in progSequences)
            {
                if (ps.progSeqNo == activeProgSequence.progSeqNo)
                {
                    activePSIndex = counter;
                }
                counter++;
            }

            //highlight the selected sequence
            lstProgSequences.SelectedIndex = activePSIndex;

            //Write to gui
            lblSelectedSequence.Content = "( #" + activeProgSequence.progSeqNo + ". " + activeProgSequence.sequenceName + " )";
        }

        //Get data about date and time
        private List<DateTime> getScheduleData(string add)
        {
            // Default span for a new entry; the argument only picks this overload. Example: on day
            // 15 of month 5 the span runs from that day this year at 00:00 to the same day next
            // year at 23:59. Day 29 of month 2 becomes day 28 when next year is not a leap year.
            List<DateTime> l = new List<DateTime>();

            int monthE = DateTime.Now.Month;
            int dateE = DateTime.Now.Day;

            int yearStart = DateTime.Now.Year;
            int yearEnd = DateTime.Now.Year + 1; //ad one year - on init. loop one year

            l.Add(new DateTime(yearStart, monthE, dateE, 0, 0, 0));
            dateE = Math.Min(dateE, DateTime.DaysInMonth(yearEnd, monthE));
            l.Add(new DateTime(yearEnd, monthE, dateE, 23, 59, 0));

            return l;
        }
        /// <summary>
        /// Reads the panel: minutes and hours from the text boxes, the month from the Value of the
        /// selected month item, and the day from the date combo's text. The start uses the current
        /// year and the end the next year, so an end that comes earlier in the calendar than the
        /// start still lies after it.
        /// </summary>
        private List<DateTime> getScheduleData()
        {
            List<DateTime> l = new List<DateTime>();

            //TIME
            int fromMin = Int32.Parse(txtFromMinute.Text);
            int fromHour = Int32.Parse(txtFromHour.Text);
            int fromMonth = Int32.Parse(((ComboBoxItem)cbxFromMonth.SelectedItem).Value.ToString());
            int fromDate = Int32.Parse(cbxFromDate.Text);


            int toMin = Int32.Parse(txtToMinute.Text);
            int toHour = Int32.Parse(txtToHour.Text);
            int toMonth = Int32.Parse(((ComboBoxItem)cbxToMonth.SelectedItem).Value.ToString());
            int toDate = Int32.Parse(cbxToDate.Text);

            int yearStart = DateTime.Now.Year;
            int yearEnd = DateTime.Now.Year + 1; //ad one year - on init. loop one year

            // The date lists come from a leap year, so a chosen day can be past the end of the
            // month in the real year. It is clamped; for example, day 29 of month 2 becomes 28 in
            // a non-leap year.
            fromDate = Math.Min(fromDate, DateTime.DaysInMonth(yearStart, fromMonth));
            toDate = Math.Min(toDate, DateTime.DaysInMonth(yearEnd, toMonth));

            l.Add(new DateTime(yearStart, fromMonth, fromDate, fromHour, fromMin, 0));
            l.Add(new DateTime(yearEnd, toMonth, toDate, toHour, toMin, 0));

            return l;
        }
        private List<Boolean> getDayMaskData(string add)
        {
            DateTime dT = DateTime.Now;
            // DayOfWeek counts Sunday as 0. The shift makes Monday 0 and Sunday 6 to match the
            // rectangle order; for example, Wednesday (3) becomes index 2. All Week and Default,
            // at 7 and 8, stay false.
            int dOW = (int)dT.DayOfWeek;
            if (dOW == 0)
            {
                dOW = 6;
            }
            else
            {
                dOW = dOW - 1;
            }
            List<Boolean> l = new List<Boolean>();
            for (int i = 0; i <= 8; i++)
            {
                if (i == dOW)
                {
                    l.Add(true);
                }
                else
                {
                    l.Add(false);
                }
            }
            return l;
        }
        private List<Boolean> getDayMaskData() //From rectangles
        {
            List<Boolean> l = new List<Boolean>();
            foreach (var r in rectangles)
            {
                // A rectangle counts as set when its Fill is one of the two marking brushes,
                // giving nine values in rectangle order.
                if (r.Fill == selected || r.Fill == black)
                {
                    l.Add(true);
                }
                else
                {
                    l.Add(false);
                }
            }
            return l;
        }


        #region Rectangles
        private void Rectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            setRectangleColors(sender);
        }

        private void setRectangleColors(object sender)
        {
            // Applies one click to the nine rectangles in stages: first the clicked rectangle,
            // then promotion to All Week, then Default last, so that Default can override the
            // rest.
            Rectangle s = (Rectangle)sender;

            //All Week
            if (s.Name == "rctAllWeek")
            {
                // If All Week is already on, the click clears the seven days and All Week itself
                // and leaves Default as it was. If it is off, it turns on together with all days,
                // unless Default is on, in which case the click changes nothing.
                if (s.Fill == selected)
                {
                    int count = rectangles.Count() - 1;
                    for (int i = 0; i < count; i++)
                    {
                        rectangles[i].Fill = gray;
                        rectangles[i].Stroke = null;
                    }
                }
                else
                {
                    if (rectangles[8].Fill != selected)
                    {
                        int count = rectangles.Count() - 1;
                        for (int i = 0; i < count; i++)
                        {
                            rectangles[i].Fill = selected;
                            rectangles[i].Stroke = black;
                        }
                    }
                }
            }
            else //weekly
            {
                // Clicking a day while All Week is on selects every day except the clicked one.
                // Example: with All Week on, clicking Wednesday leaves Monday, Tuesday and
                // Thursday to Sunday selected and All Week off.
                if (rctAllWeek.Fill == selected)
                {
                    rctAllWeek.Fill = gray;
                    rctAllWeek.Stroke = null;

                    int count = rectangles.Count() - 2;
                    for (int i = 0; i < count; i++)
                    {
                        rectangles[i].Fill = selected;
                        rectangles[i].Stroke = black;
                    }
                    s.Stroke = null;
                    s.Fill = gray;
                }
                else
                {
                    // Otherwise the clicked rectangle just toggles between selected and gray.
                    if (s.Fill == selected)
                    {
                        s.Stroke = null;
                        s.Fill = gray;
                    }
                    else
                    {
                        s.Stroke = black;
                        s.Fill = selected;
                    }
                }
            }

            //if all weekdays are selected - change to all week
            int counter = 0;
            // Counts the selected rectangles among all nine. Exactly seven, as when the last
            // missing day is clicked, turns All Week on together with all the days.
            foreach (var r in rectangles)
            {
                if (r.Fill == selected)
                {
                    counter++;
                }
            }
            if (counter == 7)
            {
                int count = rectangles.Count() - 1;
                for (int i = 0; i < count; i++)
                {
                    rectangles[i].Fill = selected;
                    rectangles[i].Stroke = black;
                }
            }

            //default
            if (s.Name == "rctDefault")
            {
                // Default always ends up alone: turning it on clears the days and All Week, and
                // turning it off leaves everything cleared. Clicking Default while All Week is on
                // goes through the steps above with All Week turned back on, so the rectangles[7]
                // check turns Default on and clears the rest.
                if (s.Fill == selected)
                {
                    rectangles[8].Fill = selected;
                    rectangles[8].Stroke = black;

                    int count = rectangles.Count() - 1;
                    for (int i = 0; i < count; i++)
                    {
                        rectangles[i].Fill = gray;
                        rectangles[i].Stroke = null;
                    }
                }
                else
                {
                    rectangles[8].Fill = gray;
                    rectangles[8].Stroke = null;

                    if (rectangles[7].Fill == selected)
                    {
                        rectangles[8].Fill = selected;
                        rectangles[8].Stroke = black;
                    }
                    int count = rectangles.Count() - 1;
                    for (int i = 0; i < count; i++)
                    {
                        rectangles[i].Fill = gray;
                        rectangles[i].Stroke = null;
                    }
                }
            }
        }
        #endregion

        #region Checkboxes
        private void checkAllYear_Click(object sender, RoutedEventArgs e)
        {

            // Checking sets the range from the 1st of month 1 to the 31st of month 12 by index,
            // month first so the date list is rebuilt for December. Unchecking sets both ends back
            // to today's month and day.
            if (checkAllYear.IsChecked == true && checkAllYear.IsChecked != null)
            {
                cbxFromMonth.SelectedIndex = 0;
                cbxFromDate.SelectedIndex = 0;
                cbxToMonth.SelectedIndex = 11;
                cbxToDate.SelectedIndex = 30;
            }
            else
            {
                cbxFromMonth.SelectedIndex = DateTime.Now.Month - 1;
                cbxFromDate.SelectedIndex = DateTime.Now.Day - 1;
                cbxToMonth.SelectedIndex = DateTime.Now.Month - 1;
                cbxToDate.SelectedIndex = DateTime.Now.Day - 1;
            }
        }

        private void checkAllDay_Click(object sender, RoutedEventArgs e)
        {

            // Only checking fills in 00:00 to 23:59; unchecking leaves the times as they are.
            if (checkAllDay.IsChecked == true && checkAllDay.IsChecked != null)
            {
                txtFromHour.Text = "00";
                txtFromMinute.Text = "00";
                txtToHour.Text = "23";
                txtToMinute.Text = "59";
            }
        }
        #endregion

        // Input validation - time
        #region InputValidation

        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Empties a time box on focus and keeps its previous value in oldText.
            TextBox txt = (TextBox)sender;
            oldText = txt.Text;
            txt.Text = string.Empty;
        }

        private void txt_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            // An empty box gets its previous value back; any other text stays as typed.
            if (txt.Text == string.Empty || txt.Text == oldText)
            {
                txt.Text = oldText;
            }
        }

        private void lbxProgSequences_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            txtFeedback.Text = " ";
            // Loads the selected entry into the schedule panel and enables it. With no selection,
            // the panel shows today's weekday and is disabled.
            if (lstProgSequences.SelectedIndex != -1)
            {
                ProgSequence progSeq = (ProgSequence)lstProgSequences.SelectedItem;
                setActiveProgSequence(progSeq);

                DateTime d1 = progSeq.duration.getDateTime("from");
                DateTime d2 = progSeq.duration.getDateTime("to");

                //Time
                txtFromHour.Text = d1.Hour.ToString().PadLeft(2, '0');
                txtFromMinute.Text = d1.Minute.ToString().PadLeft(2, '0');
                txtToHour.Text = d2.Hour.ToString().PadLeft(2, '0');
                txtToMinute.Text = d2.Minute.ToString().PadLeft(2, '0');

                //Duration
                cbxFromDate.SelectedValue = d1.Day.ToString().PadLeft(2, '0');
                // Dates are set through SelectedValue using the two-digit strings of the date
                // lists; months are set by zero-based index.
                cbxFromMonth.SelectedIndex = d1.Month - 1;
                cbxToDate.SelectedValue = d2.Day.ToString().PadLeft(2, '0');
                cbxToMonth.SelectedIndex = d2.Month - 1;

                //DayMask                
                setDayMaskInInterface(progSeq.dayMask.getDayMaskList());

                activateSchedule(true);
            }
            else
            {
                setTodayDaymask();
                activateSchedule(false);
            }
        }

        /// <summary>
        /// Enables or disables the panel together with each schedule control and rectangle. An
        /// active panel also gets its border painted with the selected brush.
        /// </summary>
        private void activateSchedule(bool setState)
        {
            if (setState) //activate
            {
                schedulePanel.IsEnabled = true;
                brdSchedule.BorderBrush = selected;
                schedulePanel.Background = Brushes.White;
            }
            else if (!setState)
            {
                schedulePanel.IsEnabled = false;
                brdSchedule.BorderBrush = Brushes.Transparent;
                schedulePanel.Background = Brushes.Gainsboro;
            }
            setState2Controls(setState);
        }

        private void setState2Controls(bool setState)
        {
            btnUpdateSchedule.IsEnabled = setState;
            cbxFromMonth.IsEnabled = setState;
            cbxFromDate.IsEnabled = setState;
            cbxToMonth.IsEnabled = setState;
            cbxToDate.IsEnabled = setState;
            checkAllYear.IsEnabled = setState;
            checkAllDay.IsEnabled = setState;
            txtFromHour.IsEnabled = setState;
            txtFromMinute.IsEnabled = setState;
            txtToHour.IsEnabled = setState;
            txtToMinute.IsEnabled = setState;

            foreach (var r in rectangles)
            {
                r.IsEnabled = setState;
            }
        }

        /// <summary>
        /// Builds a nine-value mask with only today's weekday set (Monday = 0, Sunday = 6) and
        /// paints it.
        /// </summary>
        private void setTodayDaymask()
        {
            DateTime dT = DateTime.Now;
            List<Boolean> l = new List<Boolean>();
            for (int i = 0; i < 9; i++)
            {
                int dOW = (int)dT.DayOfWeek;
                if (dOW == 0)
                {
                    dOW = 6;
                }
                else
                {
                    dOW = dOW - 1;
                }
                if (dOW == i)
                {
                    l.Add(true);
                }
                else
                {
                    l.Add(false);
                }
            }
            setDayMaskInInterface(l);
        }

        /// <summary>
        /// Needs at least eight values when index 7 (All Week) is set and nine otherwise. If All
        /// Week is set, the seven days and All Week are painted and Default is left as it is.
        /// Otherwise each of the nine rectangles follows its own value.
        /// </summary>
        private void setDayMaskInInterface(List<Boolean> dayMaskList)
        {
            if (dayMaskList[7])
            {
                for (int i = 0; i < 8; i++)
                {
                    rectangles[i].Fill = selected;
                    rectangles[i].Stroke = black;
                }
            }
            else
            {
                rectangles[7].Fill = gray;
                rectangles[7].Stroke = null;
                for (int i = 0; i < 9; i++)
                {
                    if (dayMaskList[i])
                    {
                        rectangles[i].Fill = selected;
                        rectangles[i].Stroke = black;
                    }
                    else
                    {
                        rectangles[i].Stroke = null;
                        rectangles[i].Fill = gray;
                    }
                }
            }
        }

        #endregion

        private void colors()
        {
            // Every Fill comparison in this page checks against these brush instances by
            // reference.
            selected = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF21B77B");
            gray = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF9D9D9D");
            black = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF692C2C");
        }

        private void btnEraseProgram_Click(object sender, RoutedEventArgs e)
        {
            txtFeedback.Text = " ";
            string nameOfProgToDelete;
            string question;

            // For an unsaved program (index -1), only the working entries are cleared. A saved
            // program is removed from yourPrograms, the remaining programs are saved and read
            // back, and the editor is reset to a new program.
            if (programIndex == -1)
            {
                nameOfProgToDelete = txtProgName.Text;
                question = Properties.Resources.strDeleteUnsavedProgram + nameOfProgToDelete + " -?";
            }
            else
            {
                nameOfProgToDelete = yourPrograms[programIndex].getName();
                question = Properties.Resources.strDeleteProgram + nameOfProgToDelete + " -?";
            }

            MessageBoxResult result = MessageBox.Show(question, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                if (programIndex == -1)
                {
                    clearProgSequences();
                }
                else
                {
                    yourPrograms.RemoveAt(programIndex);

                    programIndex = -1;
                    clearProgSequences();

                    ProgramManager.savePrograms(yourPrograms);
                    // loadPrograms rereads storage, then the list is bound to the new
                    // yourPrograms.
                    loadPrograms();
                    refreshProgLists();
                }
                txtFeedback.Text = Properties.Resources.strProgram + " " + nameOfProgToDelete + Properties.Resources.strWasErased;
                txtProgName.Text = Properties.Resources.strNewProgram;
            }
        }

        private void clearProgSequences()
        {
            progSequences.Clear();
            lstProgSequences.ItemsSource = null;
            lstProgSequences.ItemsSource = progSequences;
        }

        private void cbxAllSequences_DropDownClosed(object sender, EventArgs e)
        {
            // Closing the sequence drop-down clears the list selection and the active entry, so
            // the panel stops editing an existing entry. If something was selected, clearing it
            // raises the list's selection handler.
            lstProgSequences.SelectedIndex = -1;
            activeProgSequence = null;
        }

        // after validation, so that MaxLength is used before the find number method
        private void controlInput(object sender, TextChangedEventArgs e)
        {
            // Runs on every text change of a time box. Each assignment to Text raises TextChanged
            // again, so this method runs once more on its own corrected text.
            TextBox txt = (TextBox)sender;
            int result = 0;

            if (txt.Text == string.Empty)
            {
                return;
            }
            // Text that is not an integer is cut down to one digit: the first character if it is a
            // digit, otherwise the second. Examples: "5a" becomes "5", "a7" becomes "7" and "ab"
            // becomes empty.
            if (!Int32.TryParse(txt.Text, out result)) //if first entered char is not a number
            {
                //Check if second char a number - take first caracter away
                char chr = txt.Text[0];
                if (Int32.TryParse(chr.ToString(), out result))
                {
                    txt.Text = result.ToString();
                    txt.CaretIndex = txt.Text.Length;
                }
                else if (txt.Text.Length > 1 && Int32.TryParse(txt.Text[1].ToString(), out result))
                {
                    txt.Text = result.ToString();
                    txt.CaretIndex = (txt.Text.Length - 1);
                }
                else
                {
                    txt.Text = string.Empty;
                }
            }
            if (txt.Text != string.Empty)
            {
                // Int32.TryParse accepts a leading sign, so "+5" or "-5" passes the checks above.
                // The sign is dropped by keeping only the second character, so "-5" becomes "5".
                if (txt.Text[0] == '+' || txt.Text[0] == '-')
                {
                    txt.Text = txt.Text[1].ToString();
                    txt.CaretIndex = (txt.Text.Length - 1);

                }
            }
            if (Int32.TryParse(txt.Text, out result))
            {
                // Hours of 24 or more reset to "00" and minutes over 59 are capped at "59".
                // Example: "27" in an hour box becomes "00", and "75" in a minute box becomes
                // "59".
                if (txt.Name == "txtFromHour" || txt.Name == "txtToHour")
                {
                    if (result >= 24)
                    {
                        txt.Text = "00";
                        txt.CaretIndex = txt.Text.Length;
                    }
                }
                if (txt.Name == "txtFromMinute" || txt.Name == "txtToMinute")
                {
                    if (result > 59)
                    {
                        txt.Text = "59";
                        txt.CaretIndex = txt.Text.Length;
                    }
                }
            }
        }

        private void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The null check skips the All Day sync while checkAllDay is not yet set. Otherwise
            // the box is ticked exactly when the times read 00:00 to 23:59.
            if (checkAllDay != null)
            {
                if (txtFromHour.Text == "00" && txtFromMinute.Text == "00" && txtToHour.Text == "23" && txtToMinute.Text == "59")
                {
                    checkAllDay.IsChecked = true;
                }
                else
                {
                    checkAllDay.IsChecked = false;
                }
            }
            controlInput(sender, e);
        }


        //Contol buttons
        private void buttonControl(Boolean setState)
        {
            panelProgDownload.IsEnabled = setState;
        }

        private void cbx_MonthChange(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the date list of the changed end to the new month's length. If the new list
            // leaves no date selected, the last day of the month is picked. Example: switching to
            // month 2 offers 01 to 29.
            ComboBox cB = (ComboBox)sender;

            if (cB.Name == "cbxFromMonth")
            {
                if (cbxFromMonth.SelectedIndex == -1)
                {
                    return;
                }

                List<string> l1 = getDatesInMonth(cbxFromMonth.SelectedIndex + 1);
                cbxFromDate.ItemsSource = l1;
                if (cbxFromDate.SelectedIndex == -1)
                {
                    cbxFromDate.SelectedIndex = cbxFromDate.Items.Count - 1;
                }
            }
            if (cB.Name == "cbxToMonth")
            {
                if (cbxFromMonth.SelectedIndex == -1)
                {
                    return;
                }

                List<string> l1 = getDatesInMonth(cbxToMonth.SelectedIndex + 1);
                cbxToDate.ItemsSource = l1;
                if (cbxToDate.SelectedIndex == -1)
                {
                    cbxToDate.SelectedIndex = cbxToDate.Items.Count - 1;
                }
            }
            // Each month change also rechecks whether the range now covers the whole year.
            checkAllYearStatus();
        }

        private void cbx_DateChange(object sender, EventArgs e)
        {
            checkAllYearStatus();
        }

        private void checkAllYearStatus()
        {
            // All Year means the 1st of month 1 through the last day listed for the end month,
            // with the end month at index 11.
            if (cbxFromMonth.SelectedIndex == 0 && cbxFromDate.SelectedIndex == 0 &&
                cbxToMonth.SelectedIndex == 11 && cbxToDate.SelectedIndex == cbxToDate.Items.Count - 1)
            {
                checkAllYear.IsChecked = true;
            }
            else
            {
                checkAllYear.IsChecked = false;
            }
        }

        private List<string> getDatesInMonth(int monthNum)
        {
            // A leap year, so month 2 lists 29 days; getScheduleData then clamps the day to the
            // real year.
            int year = 2020; //in order to get leapyears according to feb
            int days = System.DateTime.DaysInMonth(year, monthNum);
            
            List<string> l = new List<string>();
            
            for (int i = 0; i < days; i++)
            {
                string s = (i + 1).ToString().PadLeft(2, '0');
                l.Add(s);
            }
            return l;
        }
        private List<ComboBoxItem> getMonthsInYear()
        {
            // Month names come from the current UI culture. Value holds "01" to "12", which
            // getScheduleData parses as the month number.
            List<ComboBoxItem> l = new List<ComboBoxItem>();
            for (int i = 0; i < 12; i++)
            {
                ComboBoxItem cbx = new ComboBoxItem(); //Text och Value
                cbx.Text = CultureInfo.CurrentUICulture.DateTimeFormat.MonthNames[i];
                cbx.Value = (i + 1).ToString().PadLeft(2, '0');
                l.Add(cbx);
            }
            return l;
        }
        private void datesAndMonths()
        {
            // Both month combos share one month list, and both date combos start with this month's
            // days. Setting the month indexes fires cbx_MonthChange, which rebuilds each date
            // list; then both dates are set to today.
            DateTime today = DateTime.Now;

            //Init - get dates and months from today.
            List<string> listDates = getDatesInMonth(today.Month);
            List<ComboBoxItem> listMonths = getMonthsInYear();

            //Add Months
            cbxFromMonth.ItemsSource = listMonths;
            cbxToMonth.ItemsSource = listMonths;

            //Add Dates
            cbxFromDate.ItemsSource = listDates;
            cbxToDate.ItemsSource = listDates;

            //Set today as active month and date
            cbxFromMonth.SelectedIndex = today.Month - 1;
            cbxToMonth.SelectedIndex = today.Month - 1;

            cbxFromDate.SelectedIndex = today.Day - 1;
            cbxToDate.SelectedIndex = today.Day - 1;

            //all day
            txtFromHour.Text = "00";
            txtFromMinute.Text = "00";
            txtToHour.Text = "23";
            txtToMinute.Text = "59";

            //write todays weekday in daymask            
            setTodayDaymask();
        }

  }
}
