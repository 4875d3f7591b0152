///////////////////////////////////////////////////////////////
// DirectPlay.xaml.cs
//
// Description:
// This is the code behind class of a page, responsible for 
// sending commands directly to the boards.
//
///////////////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RenriRio.Properties;

namespace RenriRio
{
    /// <summary>
    /// Interaction logic for DirectPlay.xaml
    /// </summary>
    public partial class DirectPlay : Page
    {
        #region variables, fields, properties etc.

        // Lists need to be initiated before constructor because of use of makeConvenientLists().
        private readonly List<StackPanel> rowStackPanels = new List<StackPanel>();
        /// <summary>
        /// Lets the user compose up to eight text rows, or pick stored sequences, and send them as
        /// byte commands to display boards. Text, alignment and font of each row come from named
        /// XAML controls gathered into parallel lists, where index i always means row i+1, and
        /// CommandBuilder turns them into bytes. Every send goes through one BackgroundWorker,
        /// which delivers the bytes over TCP or a serial port to the selected boards, or to all
        /// active ones when none are selected, then lists in the feedback label which boards
        /// succeeded and which failed. Board data, board lists and change notices come from the
        /// App's ps object, and activeTxtBox, set when a row box gets focus, decides where every
        /// insert and formatting action writes. While the user types, each row's width is measured
        /// with the board's font widths to drive its progress bar and border colour.
        /// </summary>
        private readonly List<TextBox> rowTextBoxes = new List<TextBox>();
        /// <summary>
        /// Progress bar per row; setupRowsInUse sets both its maximum and its value to the board's
        /// column count, and pbProgressbar later lowers the value as text uses up the row's width.
        /// </summary>
        private readonly List<ProgressBar> rowProgressBar = new List<ProgressBar>();
        /// <summary>
        /// Border around each row box; txt_TextChanged colours it yellow or red when that row's
        /// text is wider than the board allows, and transparent when it fits.
        /// </summary>
        private readonly List<Border> txtBorders = new List<Border>();
        /// <summary>
        /// Send checkbox per row; btnSendAll_Click sends only rows whose box is checked, and
        /// checkedRows counts them for the row-count header of the command.
        /// </summary>
        private readonly List<CheckBox> rowCheckBoxes = new List<CheckBox>();
        private readonly List<ComboBox> rowFontBoxes = new List<ComboBox>();
        private readonly List<Button> rowSendButtons = new List<Button>();
        private readonly List<Button> fButtons = new List<Button>();
        private readonly List<Button> logoButtons = new List<Button>();
        /// <summary>
        /// Saved texts, kept in the same order as the items of the saved-texts combo box, so a
        /// selected index there indexes this list directly.
        /// </summary>
        private List<string> savedTexts = new List<string>();
        /// <summary>
        /// Copy of the current board's macros; the macro list's click handler searches it by title
        /// or by signs to find what to insert.
        /// </summary>
        private ObservableCollection<Macro> currentMacros = new ObservableCollection<Macro>();
        /// <summary>
        /// Current board's logos sorted by title, so entry i is the logo whose title is shown on
        /// logo button i.
        /// </summary>
        private List<Macro> currentLogos = new List<Macro>();
        /// <summary>
        /// One-based number of the row box that last got focus. Its initial value 0 means no row
        /// has been chosen yet: insertThis then shows instructions and createFormatting does
        /// nothing.
        /// </summary>
        private int activeTxtBox;
        /// <summary>
        /// Stored sequences. A position in this list is what the sequence combo box, the hotkey
        /// lookup and the download commands all pass around.
        /// </summary>
        private List<Sequence> yourSequences;
        /// <summary>
        /// Serial-port sender used by DoWork for boards whose Connection flag is false.
        /// </summary>
        private readonly PortHandler portHand = new PortHandler();
        /// <summary>
        /// The only worker carrying sends. RunWorkerAsync throws InvalidOperationException while an
        /// earlier send is still running, and every caller catches that, so a command issued during
        /// a running send is dropped.
        /// </summary>
        private readonly BackgroundWorker bwConnectAndSend;
        /// <summary>
        /// Window hosting the page, kept so the key handler attached on load can be detached again
        /// on unload.
        /// </summary>
        private Window window;
        #endregion

        #region Constructor and functions for page setup
        /// <summary>
        /// Constructor
        /// </summary>
        public DirectPlay()
        {
            // Must come first: it assigns the named XAML controls, and makeConvenientLists then
            // copies them into the row lists that every later step and handler uses.
            InitializeComponent();
            makeConvenientLists();
            // Panels start disabled and are enabled further down only when the board also has a
            // macro list.
            buttonControl(false);
            bwConnectAndSend = new BackgroundWorker();
            bwConnectAndSend.DoWork += bwConnectAndSend_DoWork;
            bwConnectAndSend.RunWorkerCompleted += bwConnectAndSend_WorkCompleted;
            bwConnectAndSend.WorkerReportsProgress = true;
            // A missing board or macro list only shows a notice; the rest of the page is still
            // built.
            if ((Application.Current as App).ps.UIBoard == null || (Application.Current as App).ps.UIBoard.Macros == null)
            {
                userFeedback(Properties.Resources.strNoActiveBoards);
            }

            // Go through every row in playmode and create event handlers
            foreach (TextBox txtbx in rowTextBoxes)
            {
                // Both handlers hang on GotFocus; focusing a row box makes that row's send button
                // the default and records the row as the active one.
                txtbx.GotFocus += rowTxt_Enter;
                txtbx.GotFocus += rowTxt_Leave;
            }
            (Application.Current as App).ps.PropertyChanged += ps_PropertyChanged;
            // Sequences must be loaded before hotkeys, because loadHotKeys walks yourSequences,
            // which is null until this call fills it.
            loadSequences();
            loadSavedTexts();
            loadHotKeys();
            if ((Application.Current as App).ps.UIBoard != null)
            {
                // Trows decides how many of the eight rows are shown; the row lists hold eight
                // entries, so a larger count would run past them.
                setupRowsInUse((Application.Current as App).ps.UIBoard.Trows);
                if ((Application.Current as App).ps.UIBoard.Macros != null)
                {
                    populateMacroList();
                    // Here the panels are enabled only when macros exist; ps_PropertyChanged later
                    // enables them for any non-null board.
                    buttonControl(true);
                }
                if ((Application.Current as App).ps.UIBoard.Logos != null)
                {
                    populateLogos();
                }
            }
        }

        /// <summary>
        /// DoWork of attempt-connection-and-send BackgroundWorker
        /// </summary>
        /// <param name="sender">This is the BackgroundWorker</param>
        /// <param name="e">This is what is given as an argument and what should be returned</param>
        private void bwConnectAndSend_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the complete byte command built on the UI thread; the same bytes go
            // unchanged to every target board.
            var tcpCommand = (List<byte>)e.Argument;
            var results = new List<bool>();

            // Selected boards take priority; only when none are selected is the command sent to
            // every active board.
            if ((Application.Current as App).ps.SelectedBoards.Count > 0)
            {
                foreach (var board in (Application.Current as App).ps.SelectedBoards)
                {
                    // A true Connection flag means the board is reached over TCP at IpNr and Port;
                    // the connection is closed after each board so the next board opens its own.
                    if (board.Connection)
                    {
                        results.Add(TcpHandler.connectAndSend(board.IpNr, board.Port, tcpCommand));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        // The status text filled by openAndSend is not read afterwards; only the
                        // returned success flag is kept.
                        var status = "f";
                        results.Add(portHand.openAndSend(board.ComPort, board.Baud, board.Data, board.Stop, board.Parity, tcpCommand, out status));
                    }
                }
            }
            else
            {
                // Same per-board send as above, indexing ActiveBoards directly instead of
                // iterating it.
                for (var i = 0; i < (Application.Current as App).ps.ActiveBoards.Count(); i++)
                {
                    if ((Application.Current as App).ps.ActiveBoards[i].Connection)
                    {
                        results.Add(TcpHandler.connectAndSend((Application.Current as App).ps.ActiveBoards[i].IpNr, (Application.Current as App).ps.ActiveBoards[i].Port, tcpCommand));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        var status = "f";
                        results.Add(portHand.openAndSend((Application.Current as App).ps.ActiveBoards[i].ComPort, (Application.Current as App).ps.ActiveBoards[i].Baud, (Application.Current as App).ps.ActiveBoards[i].Data, (Application.Current as App).ps.ActiveBoards[i].Stop, (Application.Current as App).ps.ActiveBoards[i].Parity, tcpCommand, out status));
                    }
                }
            }
            // One flag per board, in the order of the board list used here, so WorkCompleted can
            // pair flag i with board i.
            e.Result = results;
        }

        /// <summary>
        /// RunWorkerCompleted of attempt-connection-and-send BackgroundWorker
        /// </summary>
        /// <param name="sender">This is the BackgroundWorker</param>
        /// <param name="e">This is what is returned by DoWork</param>
        private void bwConnectAndSend_WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs back on the UI thread after DoWork and turns the per-board success flags into
            // one feedback message.
            var result = (List<bool>)e.Result;

            // Successful board names gather in boards and failed ones in failed, each name
            // followed by a comma and a space.
            var boards = string.Empty;
            var failed = string.Empty;
            var boardcount = 0;
            // boardcount walks the same list DoWork used, SelectedBoards when it has entries and
            // otherwise ActiveBoards, so names only line up with flags if that list is unchanged
            // between the two steps.
            foreach (var item in result)
            {
                if (item)
                {
                    if ((Application.Current as App).ps.SelectedBoards.Count == 0)
                    {
                        boards = boards + (Application.Current as App).ps.ActiveBoards[boardcount].Name + ", ";
                    }
                    else
                    {
                        boards = boards + (Application.Current as App).ps.SelectedBoards[boardcount].Name + ", ";
                    }
                }
                else
                {
                    if ((Application.Current as App).ps.SelectedBoards.Count == 0)
                    {
                        failed = failed + (Application.Current as App).ps.ActiveBoards[boardcount].Name + ", ";
                    }
                    else
                    {
                        failed = failed + (Application.Current as App).ps.SelectedBoards[boardcount].Name + ", ";
                    }
                }
                boardcount++;
            }

            if (boards.Length > 0)
            {
                // Drops the trailing comma and space: for flags true, false, true on boards A, B,
                // C this leaves boards as "A, C" and failed as "B".
                boards = boards.Remove(boards.Length - 2);
            }

            if (failed.Length > 0)
            {
                failed = failed.Remove(failed.Length - 2);
            }

            var feedback = string.Empty;
            // Mixed results show a success line and a failure line; only successes show the
            // success line; anything else, including an empty result when there are no boards at
            // all, shows the failure text with an empty name list.
            if (result.Contains(false) && result.Contains(true))
            {
                feedback = Properties.Resources.strPlaySucceeded + " " + boards + "." + Environment.NewLine + Properties.Resources.strPlayFailed + " " + failed + ".";
            }
            else if (result.Contains(true))
            {
                feedback = Properties.Resources.strPlaySucceeded + " " + boards + ".";
            }
            else
            {
                feedback = Properties.Resources.strPlayFailed + " " + failed + ".";
            }
            userFeedback(feedback);
        }
        
        /// <summary>
        /// This event is triggerd when preperties of the PageSupervisor changes.
        /// When UIBoard is changed.
        /// </summary>
        /// <param name="sender">this = the Supervisor</param>
        /// <param name="e">This is what just changed</param>
        private void ps_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of UIBoard is handled; other property changes of the supervisor are
            // ignored.
            if (e.PropertyName == "UIBoard")
            {
                if ((Application.Current as App).ps.UIBoard != null)
                {
                    // Macros and logos are rebuilt only when the new board has some; a null or
                    // empty list leaves the previous board's entries on screen.
                    if ((Application.Current as App).ps.UIBoard.Macros != null && (Application.Current as App).ps.UIBoard.Macros.Count > 0)
                    {
                        populateMacroList();
                    }
                    if ((Application.Current as App).ps.UIBoard.Logos != null && (Application.Current as App).ps.UIBoard.Logos.Count > 0)
                    {
                        populateLogos();
                    }
                    // Row layout follows the new board's row count; this also resets the
                    // checkboxes, progress bars and font choices of all rows.
                    setupRowsInUse((Application.Current as App).ps.UIBoard.Trows);
                }
                // Unlike the constructor, any non-null board enables the panels, whether or not it
                // has macros.
                buttonControl((Application.Current as App).ps.UIBoard != null);
            }
        }
        
        /// <summary>
        /// Sets IsEnabled for some StackPanels
        /// </summary>
        /// <param name="state"></param>
        private void buttonControl(bool state)
        {
            // While state is false, none of the controls inside these three containers accept
            // input.
            left_container.IsEnabled = state;
            middle_container_top.IsEnabled = state;
            middle_container_bottom.IsEnabled = state;
        }
        
        /// <summary>
        /// Populate logo-buttons for current board.
        /// </summary>
        private void populateLogos()
        {
            // The board's list is taken, then replaced by a sorted copy, so the board's own list
            // keeps its order.
            currentLogos = (Application.Current as App).ps.UIBoard.Logos;
            currentLogos = currentLogos.OrderBy(el => el.Title).ToList();
            // Button i gets the title of logo i. There are eight logo buttons, so more than eight
            // logos would run past logoButtons; with fewer, the remaining buttons keep whatever
            // caption they had before.
            for (int i = 0; i < currentLogos.Count(); i++)
            {
                logoButtons[i].Content = currentLogos[i].Title;
            }
        }

        /// <summary>
        /// Populate macro-box for current board.
        /// </summary>
        private void populateMacroList()
        {
            // Copied into a new collection, which is what the macro click handler searches.
            currentMacros = new ObservableCollection<Macro>((Application.Current as App).ps.UIBoard.Macros);
            // Bound to a reversed enumeration, so the board's last macro appears at the top of the
            // box.
            MacroBox.ItemsSource = currentMacros.Reverse();
        }

        /// <summary>
        /// Keys are taken from the whole window, so F-keys trigger sequences wherever focus sits,
        /// not only inside this page.
        /// </summary>
        private void userControlLoaded(object sender, RoutedEventArgs e)
        {
            window = Window.GetWindow(this);
            window.KeyDown += anyKeyPressed;
        }

        /// <summary>
        /// Detaches the window handler so a page that has left the window no longer reacts to
        /// F-keys.
        /// </summary>
        private void userControlUnloaded(object sender, RoutedEventArgs e)
        {
            window.KeyDown -= anyKeyPressed;
        }

        private void anyKeyPressed(object sender, KeyEventArgs e)
        {
            // Left Shift with an F-key sends the sequence with that hotkey using the Shift variant
            // of the command; only the left Shift key is checked, so Right Shift with an F-key
            // falls through to the plain branch below.
            if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F1)
            {
                downloadSequenceFuncButton(hotkeySequence(1), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F2)
            {
                downloadSequenceFuncButton(hotkeySequence(2), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F3)
            {
                downloadSequenceFuncButton(hotkeySequence(3), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F4)
            {
                downloadSequenceFuncButton(hotkeySequence(4), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F5)
            {
                downloadSequenceFuncButton(hotkeySequence(5), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F6)
            {
                downloadSequenceFuncButton(hotkeySequence(6), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F7)
            {
                downloadSequenceFuncButton(hotkeySequence(7), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F8)
            {
                downloadSequenceFuncButton(hotkeySequence(8), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F9)
            {
                downloadSequenceFuncButton(hotkeySequence(9), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F10)
            {
                downloadSequenceFuncButton(hotkeySequence(10), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F11)
            {
                downloadSequenceFuncButton(hotkeySequence(11), true);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.F12)
            {
                downloadSequenceFuncButton(hotkeySequence(12), true);
            }
            else
            {
                // Without Left Shift, F1 to F12 map to hotkeys 1 to 12 and other keys do nothing.
                // A key with no assigned sequence yields index 999 and ends in the no-sequence
                // message.
                switch (e.Key)
                {
                    case Key.F1:
                        downloadSequenceFuncButton(hotkeySequence(1), false);
                        break;
                    case Key.F2:
                        downloadSequenceFuncButton(hotkeySequence(2), false);
                        break;
                    case Key.F3:
                        downloadSequenceFuncButton(hotkeySequence(3), false);
                        break;
                    case Key.F4:
                        downloadSequenceFuncButton(hotkeySequence(4), false);
                        break;
                    case Key.F5:
                        downloadSequenceFuncButton(hotkeySequence(5), false);
                        break;
                    case Key.F6:
                        downloadSequenceFuncButton(hotkeySequence(6), false);
                        break;
                    case Key.F7:
                        downloadSequenceFuncButton(hotkeySequence(7), false);
                        break;
                    case Key.F8:
                        downloadSequenceFuncButton(hotkeySequence(8), false);
                        break;
                    case Key.F9:
                        downloadSequenceFuncButton(hotkeySequence(9), false);
                        break;
                    case Key.F10:
                        downloadSequenceFuncButton(hotkeySequence(10), false);
                        break;
                    case Key.F11:
                        downloadSequenceFuncButton(hotkeySequence(11), false);
                        break;
                    case Key.F12:
                        downloadSequenceFuncButton(hotkeySequence(12), false);
                        break;
                }
            }
        }

        /// <summary>
        /// Setup the number of rows and text on these rows.
        /// </summary>
        /// <param name="showThisManyRows">The variable that should tell how many rows to show</param>
        private void setupRowsInUse(int showThisManyRows)
        {
            // All rows, checkboxes and progressbars are set to not visible as default.
            foreach (StackPanel sp in rowStackPanels)
            {
                // All rows are collapsed first, so rows left over from a previous board with more
                // rows disappear before the first n are shown.
                sp.Visibility = Visibility.Collapsed;
            }
            foreach (var checkbox in rowCheckBoxes)
            {
                // Rows not in use are unchecked, which keeps btnSendAll_Click from sending them.
                checkbox.IsChecked = false;
            }

            // Each shown row starts checked and with a full bar: maximum and value both equal the
            // board's column count, meaning all width is free. For a count of 3, rows 1 to 3
            // become visible and checked.
            for (int i = 0; i < showThisManyRows; i++)
            {
                rowStackPanels[i].Visibility = Visibility.Visible;
                rowCheckBoxes[i].IsChecked = true;
                rowProgressBar[i].Maximum = (Application.Current as App).ps.UIBoard.Columns;
                rowProgressBar[i].Value = (Application.Current as App).ps.UIBoard.Columns;
            }
            foreach (var combobox in rowFontBoxes)
            {
                // Every row, shown or not, is reset to the stored default font.
                combobox.SelectedValue = Settings.Default.Font;
            }
            // The send button is set back to default when else than 1 row is to be shown.
            btnSend1.Visibility = Visibility.Visible;
            // btnSendAll is moved next to the visible rows; with one row it takes the place of
            // that row's own send button, which is hidden. Counts outside 1 to 8 leave the
            // previous margin in place.
            switch (showThisManyRows)
            {
                case 1:
                    btnSendAll.Margin = new Thickness(590, -40, 0, 0);
                    btnSend1.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    btnSendAll.Margin = new Thickness(590, -72, 0, 0);
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    btnSendAll.Margin = new Thickness(590, -80, 0, 0);
                    break;
                case 8:
                    btnSendAll.Margin = new Thickness(590, -120, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// Method that loads saved hotkeys for sequences and inserts as Tooltip
        /// </summary>
        private void loadHotKeys()
        {
            // Puts each sequence's name on the label of its hotkey. Hotkeys outside 1 to 12 are
            // ignored; if two sequences share a key the later one's name stays, which matches
            // hotkeySequence, which also picks the last match. Labels of keys without a sequence
            // are not cleared.
            foreach (Sequence seq in yourSequences)
            {
                switch (seq.getHotKey())
                {
                    case 1:
                        txtF1.Text = seq.getName();
                        break;
                    case 2:
                        txtF2.Text = seq.getName();
                        break;
                    case 3:
                        txtF3.Text = seq.getName();
                        break;
                    case 4:
                        txtF4.Text = seq.getName();
                        break;
                    case 5:
                        txtF5.Text = seq.getName();
                        break;
                    case 6:
                        txtF6.Text = seq.getName();
                        break;
                    case 7:
                        txtF7.Text = seq.getName();
                        break;
                    case 8:
                        txtF8.Text = seq.getName();
                        break;
                    case 9:
                        txtF9.Text = seq.getName();
                        break;
                    case 10:
                        txtF10.Text = seq.getName();
                        break;
                    case 11:
                        txtF11.Text = seq.getName();
                        break;
                    case 12:
                        txtF12.Text = seq.getName();
                        break;
                }
            }
        }
        #endregion

        #region SavedTextManagement
        
        /// <summary>
        /// Loads saved texts from xml and updates itemsource
        /// </summary>
        private void loadSavedTexts()
        {
            // Reloads from storage so the list and combo box show exactly what is stored.
            savedTexts = TextManager.loadTexts();
            // Clearing the source first makes the combo box rebuild its items even when the same
            // list object is assigned again.
            cboSavedTexts.ItemsSource = null;
            cboSavedTexts.ItemsSource = savedTexts;
        }

        /// <summary>
        /// Takes the input text, saves in in the list and stores in xml
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveText_Click(object sender, EventArgs e)
        {
            txtFeedback.Text = Properties.Resources.strYourText + " " + txtSaveText.Text + " " + Properties.Resources.strWasSaved;
            // Duplicates are allowed, and the whole list is written back to storage each time.
            savedTexts.Add(txtSaveText.Text);
            TextManager.saveTexts(savedTexts);
            // Reloading makes the combo box show the newly stored list.
            loadSavedTexts();
        }

        /// <summary>
        /// This "clears" the textbox on "save text" for an easy use
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSaveText_GotFocus(object sender, EventArgs e)
        {
            // Clearing on focus removes the prompt so the user types into an empty box.
            txtSaveText.Clear();
            // While this box has focus, Enter triggers the save button instead of a row's send
            // button.
            btnSaveText.IsDefault = true;
        }
        /// <summary>
        /// This brings the textbox back to a readable state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSaveText_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only an empty box gets the prompt back; since Text is empty at this point, the
            // middle of the message is just two spaces.
            if (txtSaveText.Text == "")
            {
                txtSaveText.Text = Properties.Resources.strYourText + " " + txtSaveText.Text + " " + Properties.Resources.strSaveAText;
            }
        }

        /// <summary>
        /// Clears all saved texts from the saved list and xml
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearSavedTexts_Click(object sender, RoutedEventArgs e)
        {
            // Clearing also writes the empty list to storage before reloading it.
            savedTexts.Clear();
            TextManager.saveTexts(savedTexts);
            loadSavedTexts();
            txtFeedback.Text = Properties.Resources.strTextsAreCleared;
        }

        /// <summary>
        /// Combobox with saved texts. Inserts the selected saved item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboSavedTexts_selection(object sender, EventArgs e)
        {
            // -1 means no selection, which is the case after the selection is reset on lost focus
            // or after the item source is replaced.
            if (cboSavedTexts.SelectedIndex != -1)
            {
                var currentIndex = cboSavedTexts.SelectedIndex;
                // The combo box's items are savedTexts itself, so its index picks the same text,
                // which is inserted into the active row at the caret.
                insertThis(savedTexts[currentIndex]);
            }
        }

        /// <summary>
        /// This sets the combobox to have no selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboSavedTexts_LostFocus(object sender, EventArgs e)
        {
            if (cboSavedTexts.SelectedIndex != -1)
            {
                // Resetting the selection lets the same saved text be picked again later, since
                // choosing the item that is already selected raises no selection change.
                cboSavedTexts.SelectedValue = null;
            }
        }
        #endregion

        #region downloadSequence
        /// <summary>
        /// This loads sequences and puts in the combobox
        /// </summary>
        private void loadSequences()
        {
            // The empty list is replaced at once by the list the manager returns.
            yourSequences = new List<Sequence>();
            yourSequences = SequenceManager.getSequences();
            // Position in the combo box equals position in yourSequences, which is the index later
            // put into the sequence commands.
            cbxYourSequences.ItemsSource = yourSequences;
        }

        /// <summary>
        /// Sets the IsDefault of all send-buttons as false. Needed for enable return button on sending row.
        /// </summary>
        private void setButtonsFalse()
        {
            // Only one send button may be default at a time, otherwise Enter would not reliably
            // send the focused row.
            foreach (Button btn in rowSendButtons)
            {
                btn.IsDefault = false;
            }
        }

        /// <summary>
        /// Sets the IsDefault of the send button to true for the active row.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rowTxt_Enter(object sender, EventArgs e)
        {
            setButtonsFalse();
            // The focused box is found by comparing control names with the entries of
            // rowTextBoxes.
            var senderName = ((TextBox)sender).Name;
            for (var i = 0; i < rowTextBoxes.Count(); i++)
            {
                if (rowTextBoxes[i].Name == senderName)
                {
                    rowSendButtons[i].IsDefault = true;
                    // Stored one-based: focusing txtBox3 matches index 2 and sets activeTxtBox to
                    // 3.
                    activeTxtBox = i + 1;
                }
            }
        }

        /// <summary>
        /// This is just a placeholder.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rowTxt_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears the repsective row according to the senders button name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clearSingleRow_Click(object sender, RoutedEventArgs e)
        {
            // Button name maps to a zero-based row: btnClear3 clears rowTextBoxes[2]; any other
            // name does nothing.
            var btn = (Button)sender;
            switch (btn.Name)
            {
                case "btnClear1":
                    rowTextBoxes[0].Clear();
                    break;
                case "btnClear2":
                    rowTextBoxes[1].Clear();
                    break;
                case "btnClear3":
                    rowTextBoxes[2].Clear();
                    break;
                case "btnClear4":
                    rowTextBoxes[3].Clear();
                    break;
                case "btnClear5":
                    rowTextBoxes[4].Clear();
                    break;
                case "btnClear6":
                    rowTextBoxes[5].Clear();
                    break;
                case "btnClear7":
                    rowTextBoxes[6].Clear();
                    break;
                case "btnClear8":
                    rowTextBoxes[7].Clear();
                    break;
            }
        }

        /// <summary>
        /// Inserts a symbol in the selected row-textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void symbol_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;
            // Logo buttons without a caption have null content and do nothing.
            if (btn.Content != null)
            {
                foreach (Macro logo in currentLogos)
                {
                    // Matched by title; every logo carrying that title inserts its signs, so
                    // duplicate titles insert more than once.
                    if (btn.Content.ToString() == logo.Title)
                    {
                        insertThis(logo.Signs);
                    }
                }
            }
        }

        /// <summary>
        /// This method is used when inserting a string in one of the textboxes
        /// </summary>
        /// <param name="insertText"></param>
        private void insertThis(String insertText)
        {
            // Values 1 to 8 pick a row box; 0 or any other value shows instructions on choosing a
            // row first.
            switch (activeTxtBox)
            {
                case 1:
                    insertThisHelper(txtBox1, insertText);
                    break;
                case 2:
                    insertThisHelper(txtBox2, insertText);
                    break;
                case 3:
                    insertThisHelper(txtBox3, insertText);
                    break;
                case 4:
                    insertThisHelper(txtBox4, insertText);
                    break;
                case 5:
                    insertThisHelper(txtBox5, insertText);
                    break;
                case 6:
                    insertThisHelper(txtBox6, insertText);
                    break;
                case 7:
                    insertThisHelper(txtBox7, insertText);
                    break;
                case 8:
                    insertThisHelper(txtBox8, insertText);
                    break;
                default:
                    MessageBox.Show(Properties.Resources.strSelectWhere + "\n\n"+Properties.Resources.strClickOnARow + "\n" + Properties.Resources.strThenSelectWhat, Properties.Resources.strInstruction, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;
            }
        }

        /// <summary>
        /// Helper for the insertThis method
        /// </summary>
        /// <param name="tbx">Which textbox to put the string in</param>
        /// <param name="insertText">What to put in the textbox</param>
        private void insertThisHelper(TextBox tbx, string insertText)
        {
            // Caret position is read before Text is replaced, because assigning Text moves the
            // caret.
            var init = tbx.SelectionStart;
            tbx.Text = tbx.Text.Insert(init, insertText);
            // Caret lands after the inserted text: with text "AB", caret 1 and insertText "xy",
            // the box holds "AxyB" and the caret is at 3.
            tbx.SelectionStart = init + insertText.Length;
            // Returning focus to the row runs rowTxt_Enter again, keeping this row active and its
            // send button default.
            tbx.Focus();
        }

        /// <summary>
        /// This checks what symbol/property etc was clicked and insert correct sign to handle it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void property_Click(object sender, RoutedEventArgs e)
        {
            var props = (Button)sender;
            // Braces mark blink and parentheses mark bold, the same pairs createFormatting uses;
            // txt_TextChanged counts text between parentheses at double width.
            switch (props.Name)
            {
                case "btnBlinkStart":
                    insertThis("{");
                    break;
                case "btnBlinkStop":
                    insertThis("}");
                    break;
                case "btnBoldStart":
                    insertThis("(");
                    break;
                case "btnBoldStop":
                    insertThis(")");
                    break;
            }
        }

        /// <summary>
        /// Takes note on how many rows the user has checked on and returns it.
        /// </summary>
        /// <returns></returns>
        private int checkedRows()
        {
            // Number of checked row boxes, which becomes the row count in the header sent ahead of
            // the row commands.
            var count = 0;
            foreach (var chkbox in rowCheckBoxes)
            {
                if (chkbox.IsChecked == true)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Combobox that takes a sequence and immediately uploades it to the board.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxSequences_selection(object sender, EventArgs e)
        {
            if (cbxYourSequences.SelectedIndex != -1)
            {
                // RunWorkerAsync returns at once, so this wait message is cleared by the next line
                // right away; WorkCompleted later writes the outcome.
                userFeedback(Properties.Resources.strWaitForConnecting);
                downloadSequence(cbxYourSequences.SelectedIndex);
                userFeedback("");
            }
        }

        /// <summary>
        /// Download a sequence to board that the user has selected in the combobox yoursequences
        /// </summary>
        /// <param name="sender">btnDownload</param>
        /// <param name="e"></param>
        private void DownloadSequences_selection(object sender, EventArgs e)
        {
            // Feedback is cleared first; WorkCompleted reports the outcome once the send ends.
            userFeedback("");
            if (cbxYourSequences.SelectedIndex != -1)
            {
                downloadSequence(cbxYourSequences.SelectedIndex);
            }
        }

        /// <summary>
        /// Uses the name of sender button to select a hotkey to download
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fButton_Click(object sender, RoutedEventArgs e)
        {
            var name = ((Button)sender).Name.ToString();
            // First run of digits in the button name is the hotkey, so btnF10 gives 10. A name
            // without digits gives an empty match, which Convert.ToInt32 cannot parse.
            var hotkeyNo1 = System.Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(name, @"\d+").Value);
            downloadSequenceFuncButton(hotkeySequence(hotkeyNo1), false);
        }

        /// <summary>
        /// Scans yourSequences for the needed hotkey
        /// </summary>
        /// <param name="hotkeyNo"></param>
        /// <returns></returns>
        private int hotkeySequence(int hotkeyNo)
        {
            // 999 marks that no sequence has this hotkey; downloadSequenceFuncButton and
            // downloadSequence both test for it.
            var index = 999;
            for (var i = 0; i < yourSequences.Count(); i++)
            {
                // The loop does not stop at the first hit, so the last matching sequence wins:
                // with hotkeys 3, 5, 3 at positions 0, 1, 2, hotkey 3 returns 2.
                if (yourSequences[i].getHotKey() == hotkeyNo)
                {
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Checks index and if shift was pressed
        /// </summary>
        /// <param name="seqIndex">Index of selected sequence</param>
        /// <param name="Shift">If shift was pressed</param>
        private void downloadSequenceFuncButton(int seqIndex, bool Shift)
        {
            // 999 from hotkeySequence means no sequence carries this hotkey.
            if (seqIndex != 999)
            {
                if (Shift) // If shift was pressed, performe as usual, but with F-command as N1
                {
                    // Parts in order: SZ, N0 from the Func builder with the save flag, plain N1,
                    // N2 for the chosen sequence, N3 with the save flag. This path uses
                    // getN1command, while the path without Shift uses getN1commandFunc.
                    var fcommand = new List<byte>();
                    fcommand.AddRange(CommandBuilder.getSZcommand());
                    fcommand.AddRange(CommandBuilder.getN0commandFunc(checkSaveSeq.IsChecked.Value));
                    fcommand.AddRange(CommandBuilder.getN1command());
                    fcommand.AddRange(CommandBuilder.getN2commands(seqIndex));
                    fcommand.AddRange(CommandBuilder.getN3command(checkSaveSeq.IsChecked.Value));
                    // Bytes 7 and 8 receive the two bytes HLfromCount gives for the full command
                    // length, so this must run after every part is appended, and the parts must
                    // give at least eleven bytes in all.
                    fcommand[7] = UtilityClass.HLfromCount(fcommand.Count())[0];
                    fcommand[8] = UtilityClass.HLfromCount(fcommand.Count())[1];
                    // Byte 10 holds the checksum of bytes 0 to 9; it is computed after the length
                    // bytes because those are among the bytes it covers.
                    fcommand[10] = UtilityClass.calcCheckSum(fcommand.GetRange(0, 10));

                    try
                    {
                        // Throws InvalidOperationException while an earlier send still runs; the
                        // empty catch drops this command without any message.
                        bwConnectAndSend.RunWorkerAsync(fcommand);
                    }
                    catch (Exception)
                    {
                    }
                    
                }
                else //If no shift was pressed, performe as usual
                {
                    var commandCount = new List<byte>();
                    commandCount.AddRange(CommandBuilder.getSZcommand());
                    commandCount.AddRange(CommandBuilder.getN0commandFunc(checkSaveSeq.IsChecked.Value));
                    // Same layout as the Shift path except that N1 comes from getN1commandFunc.
                    commandCount.AddRange(CommandBuilder.getN1commandFunc());
                    commandCount.AddRange(CommandBuilder.getN2commands(seqIndex));
                    commandCount.AddRange(CommandBuilder.getN3command(checkSaveSeq.IsChecked.Value));
                    // Length bytes are set only once all five parts are in the list.
                    commandCount[7] = UtilityClass.HLfromCount(commandCount.Count())[0];   //Adds length of command
                    commandCount[8] = UtilityClass.HLfromCount(commandCount.Count())[1];   //Adds length of command
                    // Checksum is taken after the length bytes, since bytes 7 and 8 are inside the
                    // range it covers.
                    commandCount[10] = UtilityClass.calcCheckSum(commandCount.GetRange(0, 10));   //Adds checksum

                    try
                    {
                        // A busy worker throws here and this command is dropped without notice.
                        bwConnectAndSend.RunWorkerAsync(commandCount);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                userFeedback(Properties.Resources.strNoSequence);
            }
        }

        /// <summary>
        /// Downloads the selected sequence to the board
        /// </summary>
        private void downloadSequence(int seqIndex)
        {
            // Also guards against the 999 marker, although the combo box callers only pass indexes
            // of existing entries.
            if (seqIndex != 999)
            {
                var commandCount = new List<byte>();
                commandCount.AddRange(CommandBuilder.getSZcommand());
                // Unlike the hotkey path, N0 comes from getN0command; N1 is the plain builder, as
                // on the Shift path.
                commandCount.AddRange(CommandBuilder.getN0command(checkSaveSeq.IsChecked.Value));
                commandCount.AddRange(CommandBuilder.getN1command());
                commandCount.AddRange(CommandBuilder.getN2commands(seqIndex));
                commandCount.AddRange(CommandBuilder.getN3command(checkSaveSeq.IsChecked.Value));
                // Same length and checksum steps as the hotkey path, in the same order and for the
                // same reason.
                commandCount[7] = UtilityClass.HLfromCount(commandCount.Count())[0];   //Adds length of command
                commandCount[8] = UtilityClass.HLfromCount(commandCount.Count())[1];   //Adds length of command
                commandCount[10] = UtilityClass.calcCheckSum(commandCount.GetRange(0, 10));   //Adds checksum

                try
                {
                    // A busy worker throws here and the selected sequence is not sent.
                    bwConnectAndSend.RunWorkerAsync(commandCount);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Reached only when the index is the 999 marker.
                userFeedback(Properties.Resources.strNoSequence);
            }
        }
        #endregion

        #region Sending text to board
        /// <summary>
        /// This method checks the number of rows that should be used,
        /// Then it calls for the command to send the checked row and the
        /// command either to set single text or to set text of multiple rows
        /// and sends the command with the wait function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSendAll_Click(object sender, RoutedEventArgs e)
        {
            List<byte> sendCommand = new List<byte>();
            // Header first: number of checked rows and whether the board should store the text.
            sendCommand.AddRange(CommandBuilder.getRNcommand(checkedRows(), checkSave.IsChecked.Value));
            string feedback = Properties.Resources.strRows+" ";
            userFeedback(Properties.Resources.strWaitForConnecting);
            // Loops over all eight rows, but only checked ones add a row command; rows hidden by
            // setupRowsInUse are unchecked and so skipped.
            for (int i = 0; i < rowStackPanels.Count(); i++)
            {
                if (rowCheckBoxes[i].IsChecked == true)
                {
                    // Feedback grows by " - n - " per checked row: with rows 1 and 3 checked it
                    // ends in " - 1 -  - 3 - ".
                    feedback = feedback + " - " + (i + 1) + " - ";
                    // Each row command carries the zero-based row index, the raw text with its
                    // blink and bold markers, the alignment code and the one-based font number.
                    sendCommand.AddRange(CommandBuilder.getR0command(i,
                        rowTextBoxes[i].Text,
                        getAlignment(i),
                        getFontSelection(i)));
                }
                // Rewritten on each pass so the label shows the rows collected so far;
                // WorkCompleted later replaces it with the result.
                userFeedback(feedback);
            }
            try
            {
                // A busy worker throws InvalidOperationException and this send is skipped.
                bwConnectAndSend.RunWorkerAsync(sendCommand);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Send a single row to the board.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sendSingleRow_Click(object sender, RoutedEventArgs e)
        {
            // If no send button matches the sender, row 0 is sent with empty text, alignment 0 and
            // font 0.
            var row = 0;
            var celltext = string.Empty;
            var alignment = 0;
            var fontselection = 0;
            for (var i = 0; i < rowStackPanels.Count(); i++)
            {
                // Sender is found by name among the row send buttons; index i is row i+1.
                if (((Button)sender).Name == rowSendButtons[i].Name)
                {
                    row = i;
                    celltext = rowTextBoxes[i].Text;
                    alignment = getAlignment(i);
                    fontselection = getFontSelection(i);
                }
            }
            var sendCommand = new List<byte>();
            // Same header as send-all, but always with a row count of one.
            sendCommand.AddRange(CommandBuilder.getRNcommand(1, checkSave.IsChecked.Value));
            sendCommand.AddRange(CommandBuilder.getR0command(row, celltext, alignment, fontselection));

            try
            {
                // A send already in progress makes this throw InvalidOperationException, caught
                // below, so the row is not sent.
                bwConnectAndSend.RunWorkerAsync(sendCommand);
            }
            catch (SocketException)
            {
                MessageBox.Show(Properties.Resources.strFailedToConnect + " ", Properties.Resources.strError, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Write to the label that is called txtFeedback on the directplay page
        /// </summary>
        /// <param name="feedback">What to write on the label</param>
        private void userFeedback(string feedback)
        {
            txtFeedback.Text = feedback;
        }

        /// <summary>
        /// Returns the selected font of a row
        /// </summary>
        /// <param name="i">Which row</param>
        /// <returns></returns>
        private int getFontSelection(int i)
        {
            // Stays 0 when the row panel has no ComboBox child.
            var fontsel = 0;
            foreach (var child in rowStackPanels[i].Children)
            {
                // Compares the exact type name, so only a plain ComboBox counts, not a subclass.
                if (child.GetType().ToString() == "System.Windows.Controls.ComboBox")
                {
                    var cbx = (ComboBox)child;
                    // One-based: the first font entry gives 1, and no selection (index -1) gives
                    // 0; txt_TextChanged subtracts 1 again to index the board's fonts.
                    fontsel = cbx.SelectedIndex + 1;
                }
            }
            return fontsel;
        }

        /// <summary>
        /// Returns the selected alignment of a row
        /// </summary>
        /// <param name="j">Which row</param>
        /// <returns></returns>
        private int getAlignment(int j)
        {
            // Gathers the row's radio buttons in child order, since their position decides the
            // code.
            var rdbComboList = new List<RadioButton>();
            var alignment = 0;
            foreach (var child in rowStackPanels[j].Children)
            {
                if (child.GetType().ToString() == "System.Windows.Controls.RadioButton")
                {
                    var radioBtn = (RadioButton)child;
                    rdbComboList.Add(radioBtn);
                }
            }
            // The parameter j is reused as the loop counter; the row number is no longer needed
            // past this point.
            for (j = 0; j < rdbComboList.Count(); j++)
            {
                if (rdbComboList[j].IsChecked == true)
                {
                    // Position maps to code: first radio gives 1, second 0, third 2. With the
                    // third checked the result is 2; with none checked it stays 0.
                    switch (j)
                    {
                        case 0:
                            alignment = 1;
                            break;
                        case 1:
                            alignment = 0;
                            break;
                        case 2:
                            alignment = 2;
                            break;
                        default:
                            break;
                    }
                }
            }
            return alignment;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Creates lists for all rows in playmode
        /// </summary>
        private void makeConvenientLists()
        {
            // Order matters: index i in every list is row i+1, and other methods pair these lists
            // purely by index.
            rowTextBoxes.Add(txtBox1);
            rowTextBoxes.Add(txtBox2);
            rowTextBoxes.Add(txtBox3);
            rowTextBoxes.Add(txtBox4);
            rowTextBoxes.Add(txtBox5);
            rowTextBoxes.Add(txtBox6);
            rowTextBoxes.Add(txtBox7);
            rowTextBoxes.Add(txtBox8);

            // Progress bars, whose limits setupRowsInUse sets per board.
            rowProgressBar.Add(pb1);
            rowProgressBar.Add(pb2);
            rowProgressBar.Add(pb3);
            rowProgressBar.Add(pb4);
            rowProgressBar.Add(pb5);
            rowProgressBar.Add(pb6);
            rowProgressBar.Add(pb7);
            rowProgressBar.Add(pb8);

            // Send buttons; rowTxt_Enter and sendSingleRow_Click match them by name to find the
            // row.
            rowSendButtons.Add(btnSend1);
            rowSendButtons.Add(btnSend2);
            rowSendButtons.Add(btnSend3);
            rowSendButtons.Add(btnSend4);
            rowSendButtons.Add(btnSend5);
            rowSendButtons.Add(btnSend6);
            rowSendButtons.Add(btnSend7);
            rowSendButtons.Add(btnSend8);

            // Send checkboxes read by checkedRows and btnSendAll_Click.
            rowCheckBoxes.Add(cbxSend1);
            rowCheckBoxes.Add(cbxSend2);
            rowCheckBoxes.Add(cbxSend3);
            rowCheckBoxes.Add(cbxSend4);
            rowCheckBoxes.Add(cbxSend5);
            rowCheckBoxes.Add(cbxSend6);
            rowCheckBoxes.Add(cbxSend7);
            rowCheckBoxes.Add(cbxSend8);

            // Font boxes, reset to the stored default font by setupRowsInUse.
            rowFontBoxes.Add(comboFont1);
            rowFontBoxes.Add(comboFont2);
            rowFontBoxes.Add(comboFont3);
            rowFontBoxes.Add(comboFont4);
            rowFontBoxes.Add(comboFont5);
            rowFontBoxes.Add(comboFont6);
            rowFontBoxes.Add(comboFont7);
            rowFontBoxes.Add(comboFont8);

            // The twelve F-key buttons, one per hotkey number.
            fButtons.Add(btnF1);
            fButtons.Add(btnF2);
            fButtons.Add(btnF3);
            fButtons.Add(btnF4);
            fButtons.Add(btnF5);
            fButtons.Add(btnF6);
            fButtons.Add(btnF7);
            fButtons.Add(btnF8);
            fButtons.Add(btnF9);
            fButtons.Add(btnF10);
            fButtons.Add(btnF11);
            fButtons.Add(btnF12);

            // Eight logo buttons, captioned by populateLogos in title order.
            logoButtons.Add(btnSym1);
            logoButtons.Add(btnSym2);
            logoButtons.Add(btnSym3);
            logoButtons.Add(btnSym4);
            logoButtons.Add(btnSym5);
            logoButtons.Add(btnSym6);
            logoButtons.Add(btnSym7);
            logoButtons.Add(btnSym8);

            // Row panels whose children getAlignment and getFontSelection search.
            rowStackPanels.Add(row1Sp);
            rowStackPanels.Add(row2Sp);
            rowStackPanels.Add(row3Sp);
            rowStackPanels.Add(row4Sp);
            rowStackPanels.Add(row5Sp);
            rowStackPanels.Add(row6Sp);
            rowStackPanels.Add(row7Sp);
            rowStackPanels.Add(row8Sp);

            // Borders that txt_TextChanged colours to flag text too wide for the row.
            txtBorders.Add(brdTxt1);
            txtBorders.Add(brdTxt2);
            txtBorders.Add(brdTxt3);
            txtBorders.Add(brdTxt4);
            txtBorders.Add(brdTxt5);
            txtBorders.Add(brdTxt6);
            txtBorders.Add(brdTxt7);
            txtBorders.Add(brdTxt8);
        }
        #endregion

        #region Progressbar and feedback methods

        /// <summary>
        /// Runs on each edit of a row box and measures how many columns the text would use on the
        /// board.
        /// </summary>
        private void txt_TextChanged(Object sender, RoutedEventArgs e)
        {
            // Any earlier message is cleared as soon as the user edits.
            userFeedback("");
            var sentTextBox = (TextBox)sender;
            var senderName = sentTextBox.Name;
            // The seventh character of the box name is the row digit: "txtBox3" gives '3' and row
            // index 2. This relies on names with a single digit at that position.
            var number = senderName[6];
            var rownumber = (int)Char.GetNumericValue(number) - 1;
            // Zero-based index into the board's font list, from the one-based value
            // getFontSelection returns.
            var fontselection = getFontSelection(rownumber) - 1;
            var userInput = sentTextBox.Text;
            // Width budget starts at the board's column count; each character then subtracts its
            // own width plus one column of spacing.
            int userCount = (Application.Current as App).ps.UIBoard.Columns;
            var currentFont = (Application.Current as App).ps.UIBoard.Fonts[fontselection];
            var charWidths = currentFont.CharWidths;
            var ID = false;
            double cellCount = userCount;
            var contERROR = false;

            foreach (char thisC in userInput)
            {
                // Characters above code 255 are measured as a space; the width table starts at
                // code 32, so index 0 is the space.
                int userChar = thisC > 255 ? ' ' : thisC;
                // '(' only switches bold on and uses no width itself.
                if (thisC == '(')
                {
                    ID = true;
                }
                // If cellcount is driven to zero or below, the bar will pass the target.
                // This is to avoid this
                else if (cellCount > 0 && !ID)
                {
                    // Normal characters are charged only while space remains. With 10 columns and
                    // width 5 for 'A', "AA" leaves 10 − 6 − 6 = −2; a third 'A' is no longer
                    // charged but sets the overflow flag.
                    cellCount = cellCount - (charWidths[userChar - 32] + 1);
                }
                else if (ID)
                {
                    // Bold characters cost twice their width plus one and are charged even past
                    // zero; the closing ')' is itself charged at bold width before bold ends.
                    cellCount = cellCount - ((charWidths[userChar - 32] + 1) * 2);
                }
                else
                {
                    // Marks a normal character met after the space ran out, so the border shows
                    // overflow even though cellCount stopped falling.
                    contERROR = true;  //continue after a faul ID has happened
                }
                if (thisC == ')')
                {
                    ID = false;
                }
            }
            // The bar shows the space left; a progress bar keeps its value inside its own minimum
            // and maximum, so negative space shows as empty.
            pbProgressbar((int)cellCount, rownumber);
            if (contERROR || cellCount < 0)
            {
                // Overflow on the last row in use marks the border yellow, on any other row red;
                // text that fits clears the border.
                if ((Application.Current as App).ps.UIBoard.Trows == rownumber + 1)
                {
                    txtBorders[rownumber].BorderBrush = Brushes.Yellow;
                }
                else
                {
                    txtBorders[rownumber].BorderBrush = Brushes.Red;
                }
            }
            else
            {
                txtBorders[rownumber].BorderBrush = Brushes.Transparent;
            }
        }

        /// <summary>
        /// This method takes care of the representation of the progressbars.
        /// When less than 40 pixels are left of the progressbar, the color is yellow. Otherwise green.
        /// </summary>
        /// <param name="spaceleft">How much space is left in this row</param>
        /// <param name="number">Which row is this</param>
       
        private void pbProgressbar(int spaceleft, int number)
        {
            // Less than 40 columns of space left turns the bar yellow, otherwise green. Row
            // numbers outside 0 to 7 change nothing.
            if (number == 0)
            {
                pb1.Value = spaceleft;
                if (spaceleft < 40)
                {
                    pb1.Foreground = Brushes.Yellow;
                }
                else
                {
                    pb1.Foreground = Brushes.Green;
                }
            }
            else if (number == 1)
            {
                pb2.Value = spaceleft;
                if (spaceleft < 40)
                {
                    pb2.Foreground = Brushes.Yellow;
                }
                else
                {
                    pb2.Foreground = Brushes.Green;
                }
            }
            else if (number == 2)
            {
                pb3.Value = spaceleft;
                if (spaceleft < 40)
                {
                    pb3.Foreground = Brushes.Yellow;
                }
                else
                {
                    pb3.Foreground = Brushes.Green;
                }
            }
            else if (number == 3)
            {
                pb4.Value = spaceleft;
                if (spaceleft < 40)
                {
                    pb4.Foreground = Brushes.Yellow;
                }
                else
                {
                    pb4.Foreground = Brushes.Green;
                }
            }
            else if (number == 4)
            {
                pb5.Value = spaceleft;
                if (spaceleft < 40)
                {
                    pb5.Foreground = Brushes.Yellow;
                }
                else
                {
                    pb5.Foreground = Brushes.Green;
                }
            }
            else if (number == 5)
            {
                pb6.Value = spaceleft;
                if (spaceleft < 40)
                {
                    pb6.Foreground = Brushes.Yellow;
                }
                else
                {
                    pb6.Foreground = Brushes.Green;
                }
            }
            else if (number == 6)
            {
                pb7.Value = spaceleft;
                if (spaceleft < 40)
                {
                    pb7.Foreground = Brushes.Yellow;
                }
                else
                {
                    pb7.Foreground = Brushes.Green;
                }
            }
            else if (number == 7)
            {
                pb8.Value = spaceleft;
                if (spaceleft < 40)
                {
                    pb8.Foreground = Brushes.Yellow;
                }
                else
                {
                    pb8.Foreground = Brushes.Green;
                }
            }
        }
        #endregion

        #region Macros handling
        private void lbxMacros_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender is a TextBlock from the macro list's items.
            var tocopy = (TextBlock)sender;
            var tocopytext = tocopy.Text;
            // The clicked text is matched against each macro's title or signs, so clicking either
            // form inserts that macro's signs; every macro that matches inserts.
            foreach (Macro tmpMacro in currentMacros)
            {
                if (tocopytext == tmpMacro.Title)
                {
                    insertThis(tmpMacro.Signs);
                }
                else if (tocopytext == tmpMacro.Signs)
                {
                    insertThis(tmpMacro.Signs);
                }
            }
        }

        /// <summary>
        /// This method is made to make code-use easy for bold text.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBold_Click(object sender, EventArgs e)
        {
            // Bold is marked with a pair of parentheses around the text.
            createFormatting("bold");
        }

        /// <summary>
        /// This method is made to make code-use easy for blink text.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBlink_Click(object sender, EventArgs e)
        {
            // Blink is marked with a pair of braces around the text.
            createFormatting("blink");
        }

        /// <summary>
        /// This method is called from btnBold_Click and btnBlink_Click.
        /// It checks what is written acording to bold and blink symbols
        /// to make text in the correct format. So you dont have to worry
        /// where to put which symbol to get the correct format.
        /// </summary>
        /// <param name="type">Which formatting to be done with selected text</param>
        private void createFormatting(String type)
        {
            // Any type other than "bold" or "blink" leaves both signs empty.
            var sign1 = string.Empty;
            var sign2 = string.Empty;
            if (type == "bold")
            {
                sign1 = "(";
                sign2 = ")";
            }
            if (type == "blink")
            {
                sign1 = "{";
                sign2 = "}";
            }

            string fulltxt;
            try
            {
                // With no row chosen, activeTxtBox is 0 and the index -1 throws
                // ArgumentOutOfRangeException, so the method returns without any change.
                fulltxt = rowTextBoxes[activeTxtBox - 1].Text;
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }
             
            var seltxt = rowTextBoxes[activeTxtBox - 1].SelectedText;
            var selStart = rowTextBoxes[activeTxtBox - 1].SelectionStart;
            int selLength = rowTextBoxes[activeTxtBox - 1].SelectionLength;
            // Without a selection only the opening sign goes in at the caret: "abc" with caret 1
            // and bold becomes "a(bc" with the caret at 2.
            if (seltxt.Length < 1) //if there isnt marked any text...
            {
                rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selStart, sign1);
                rowTextBoxes[activeTxtBox - 1].SelectionStart = selStart + 1;
            }
            else
            {
                // A selection holding either sign is toggled off: both signs of this pair are
                // removed from the selected text.
                if (seltxt.Contains(sign1) || seltxt.Contains(sign2)) //if marked text allready includes the current sign
                {
                    seltxt = seltxt.Replace(sign1, "");
                    seltxt = seltxt.Replace(sign2, "");
                    rowTextBoxes[activeTxtBox - 1].SelectedText = seltxt;
                }
                else
                {
                    // t1 and t3 are the text before and after the selection, which decide how the
                    // new signs fit existing spans.
                    var t1 = fulltxt.Substring(0, selStart);  //the text before marked text
                    int tl = fulltxt.Length;  //total length
                    var t3 = fulltxt.Substring(selStart + selLength, tl - selStart - selLength);  //the text after marked text
                    // Selection lies inside an open span, so it is cut out of it: "(abcde)" with
                    // "cd" selected becomes "(ab)cd(e)", caret at 7.
                    if (t1.Contains(sign1) && !t1.Contains(sign2) && t3.Contains(sign2))  //if the text before marked text allready includes the current sign
                    {
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selStart, sign2);
                        // The opening sign goes one place further on, because the closing sign
                        // inserted before the selection shifted the text by one.
                        rowTextBoxes[activeTxtBox - 1].Text =
                        rowTextBoxes[activeTxtBox - 1].Text.Insert(selStart + 1 + selLength, sign1);
                        rowTextBoxes[activeTxtBox - 1].SelectionStart = selStart + selLength + 2;
                        rowTextBoxes[activeTxtBox - 1].Focus();
                    }
                    else if (t1.Contains(sign1) && t1.Contains(sign2))  //if the text before marked text allready includes the other sign
                    {
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selStart, sign1);
                        rowTextBoxes[activeTxtBox - 1].Text =
                        rowTextBoxes[activeTxtBox - 1].Text.Insert(selStart + 1 + selLength, sign2);
                        rowTextBoxes[activeTxtBox - 1].SelectionStart = selStart + selLength + 2;
                        rowTextBoxes[activeTxtBox - 1].Focus();
                    }
                    else if (t1.Contains(sign1) && !t3.Contains(sign2))
                    {
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selStart, sign2);
                        rowTextBoxes[activeTxtBox - 1].SelectionStart = selStart + selLength + 1;
                        rowTextBoxes[activeTxtBox - 1].Focus();
                    }
                    else 
                    {
                        // No span around the selection, so it is wrapped: "abcd" with "bc"
                        // selected becomes "a(bc)d", caret at 5.
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selStart, sign1);
                        rowTextBoxes[activeTxtBox - 1].Text =
                            rowTextBoxes[activeTxtBox - 1].Text.Insert(selStart + 1 + selLength, sign2);
                        rowTextBoxes[activeTxtBox - 1].SelectionStart = selStart + selLength + 2;
                        rowTextBoxes[activeTxtBox - 1].Focus();
                    }
                }
            }
        }
        #endregion

        #region Aligning methods
        /// <summary>
        /// Radio names go three per row, and the second of each three centers its row: radioBtn2 is
        /// row 1, radioBtn11 is row 4.
        /// </summary>
        private void CenterText(object sender, RoutedEventArgs e)
        {
            var rdBtn = (RadioButton)sender;
            // The sender is marked checked explicitly, which is the state getAlignment later reads
            // for sending.
            rdBtn.IsChecked = true;
            switch (rdBtn.Name)
            {
                case "radioBtn2":
                    try
                    {
                        // Only the on-screen alignment of the box changes; the code sent to the
                        // board comes from getAlignment.
                        txtBox1.TextAlignment = TextAlignment.Center;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn5":
                    try
                    {
                        txtBox2.TextAlignment = TextAlignment.Center;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn8":
                    try
                    {
                        txtBox3.TextAlignment = TextAlignment.Center;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn11":
                    try
                    {
                        txtBox4.TextAlignment = TextAlignment.Center;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn14":
                    try
                    {
                        txtBox5.TextAlignment = TextAlignment.Center;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn17":
                    try
                    {
                        txtBox6.TextAlignment = TextAlignment.Center;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn20":
                    try
                    {
                        txtBox7.TextAlignment = TextAlignment.Center;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn23":
                    try
                    {
                        txtBox8.TextAlignment = TextAlignment.Center;
                    }
                    catch (Exception)
                    {
                    }
                    break;
            }
        }
        /// <summary>
        /// First radio of each three aligns left: radioBtn1 is row 1, radioBtn10 is row 4,
        /// radioBtn22 is row 8.
        /// </summary>
        private void LeftText(object sender, RoutedEventArgs e)
        {
            var rdBtn = (RadioButton)sender;
            // Marked checked explicitly so getAlignment sees this choice when the row is sent.
            rdBtn.IsChecked = true;
            switch (rdBtn.Name)
            {
                case "radioBtn1":
                    try
                    {
                        txtBox1.TextAlignment = TextAlignment.Left;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn4":
                    try
                    {
                        txtBox2.TextAlignment = TextAlignment.Left;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn7":
                    try
                    {
                        txtBox3.TextAlignment = TextAlignment.Left;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn10":
                    try
                    {
                        txtBox4.TextAlignment = TextAlignment.Left;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn13":
                    try
                    {
                        txtBox5.TextAlignment = TextAlignment.Left;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn16":
                    try
                    {
                        txtBox6.TextAlignment = TextAlignment.Left;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn19":
                    try
                    {
                        txtBox7.TextAlignment = TextAlignment.Left;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn22":
                    try
                    {
                        txtBox8.TextAlignment = TextAlignment.Left;
                    }
                    catch (Exception)
                    {
                    }
                    break;
            }
        }
        /// <summary>
        /// Third radio of each three aligns right: radioBtn3 is row 1, radioBtn12 is row 4,
        /// radioBtn24 is row 8.
        /// </summary>
        private void RightText(object sender, RoutedEventArgs e)
        {
            var rdBtn = (RadioButton)sender;
            // Marked checked explicitly so getAlignment sees this choice when the row is sent.
            rdBtn.IsChecked = true;
            switch (rdBtn.Name)
            {
                case "radioBtn3":
                    try
                    {
                        txtBox1.TextAlignment = TextAlignment.Right;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn6":
                    try
                    {
                        txtBox2.TextAlignment = TextAlignment.Right;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn9":
                    try
                    {
                        txtBox3.TextAlignment = TextAlignment.Right;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn12":
                    try
                    {
                        txtBox4.TextAlignment = TextAlignment.Right;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn15":
                    try
                    {
                        txtBox5.TextAlignment = TextAlignment.Right;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn18":
                    try
                    {
                        txtBox6.TextAlignment = TextAlignment.Right;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn21":
                    try
                    {
                        txtBox7.TextAlignment = TextAlignment.Right;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "radioBtn24":
                    try
                    {
                        txtBox8.TextAlignment = TextAlignment.Right;
                    }
                    catch (Exception)
                    {
                    }
                    break;
            }
        }
        #endregion
    }
}
