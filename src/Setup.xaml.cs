/*
 * Drives the setup page of a WPF app that manages boards reached over TCP or a serial port. The
 * constructor loads the saved brightness, scroll speed, boards and symbols. It also builds a grid
 * of 32 panels of 8 clickable squares for editing symbols, starts a one-second clock and fills the
 * serial option lists. Board learning and board activation run on BackgroundWorker threads. Their
 * completion handlers update the shared yourBoards collection, the app-wide ps object and the
 * saved board file, then rebind lbxBoards. Brightness, scroll, time and symbol actions send
 * commands to the boards in ps.SelectedBoards, or to every board in ps.ActiveBoards when none are
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
namespace RenriRio
{
    /// <summary>
    /// Initializes the class and components that the setup page needs.
    /// This class is also responsible for the button events on the setup page.
    /// </summary>
    public partial class Setup : Page
    {
        //colorchange on pressing button(Symbol)
        private SolidColorBrush selected;
        /// <summary>
        /// Reference brushes for an unlit and a lit square. toggleColor compares a square's
        /// Background against them by reference, so squares must be painted with these same objects
        /// for a click to flip them.
        /// </summary>
        private SolidColorBrush white;
        /// <summary>
        /// Set by colors(), which the constructor calls before createCanvas; a square created
        /// before that would get a null background.
        /// </summary>
        private SolidColorBrush black;

        //Making a timer for showing the time on the screen.
        DispatcherTimer t = new DispatcherTimer();

        // used to avoid startup event
        bool AfterInit;

        //Lists of the configurations
        private List<Symbol> yourSymbols;
        private List<BoardType> yourBoardTypes;
        /// <summary>
        /// The list that lbxBoards shows. Every add, remove, re-learn and status change goes
        /// through it and is then written back with BoardManager.saveBoards. Its items are the same
        /// objects lbxBoards.SelectedItems returns, so changing one through either path changes
        /// both.
        /// </summary>
        private ObservableCollection<BoardInfo> yourBoards;
        /// <summary>
        /// Snapshot of lbxBoards.SelectedItems taken when Activate or Deactivate is clicked. The
        /// activation worker and its completion handler both index it by position, so it must not
        /// be replaced while bwTcpConnection runs.
        /// </summary>
        private List<BoardInfo> selectedBoards;

        //Creating a rectagle list for the symbol buttons
        private List<Button> rctButtons;

        /// <summary>
        /// Used only by btnAddBoard_Click, to open the serial port as a check before learning a COM
        /// board.
        /// </summary>
        PortHandler portHandler = new PortHandler();
        /// <summary>
        /// Used for the activation check and for every command this page sends to a COM board.
        /// bwTcpConnection_DoWork calls its open from several parallel iterations at once.
        /// </summary>
        PortHandler porthandle = new PortHandler();

        /// <summary>
        /// Runs the connection check for Activate off the UI thread. A single BackgroundWorker
        /// throws if it is started again while busy, which is why both activation buttons stay
        /// disabled until it completes.
        /// </summary>
        private BackgroundWorker bwTcpConnection;
        /// <summary>
        /// Holds the result of the latest learn run; written only in the learnTCP and learnCOM
        /// completion handlers.
        /// </summary>
        private BoardInfo board;
        /// <summary>
        /// Index in yourBoards of the board being re-learned, or -1 when a learn run should add a
        /// new board instead. Each learn completion, successful or not, resets it to -1.
        /// </summary>
        private int reLearnIndex = -1;
        private bool startUp;
        private ObservableCollection<Macro> currentMacros = new ObservableCollection<Macro>();
        /// <summary>
        /// Order matters in this constructor. colors() must run before createCanvas so the squares
        /// get the white brush, createCanvas must run before showSymbol so there are panels to
        /// paint, and symbols must be loaded before showSymbol looks the current one up.
        /// </summary>
        public Setup()
        {
            // Any slider ValueChanged events raised while the XAML is being built run with
            // AfterInit still false, so they do not overwrite the saved brightness.
            InitializeComponent();

            //load saved settings if there are some
            SettingsManager.loadBrightSetting();

            //Startup events are passed
            AfterInit = true;
            // The brightness arrives as a string and is parsed back for the slider below.
            // Convert.ToInt32 throws if the stored text is not a whole number, so both saved
            // settings must be numeric.
            txtBright.Text = SettingsManager.getBrightSetting();
            txtScroll.Text = Convert.ToString(RenriRio.Properties.Settings.Default.Scroll);
            // If these values differ from the sliders' current ones, sld_ValueChanged fires. With
            // AfterInit already true, the brightness just loaded is then saved again unchanged.
            sldBright.Value = Convert.ToInt32(txtBright.Text);
            sldScroll.Value = Convert.ToInt32(txtScroll.Text);

            //Initiation the list for the buttons in the symbol design
            rctButtons = new List<Button>();

            //Init the white, green and black
            colors();
            //Create the symbol design canvas
            createCanvas();

            //creating timetimer and colorsetup.
            t.Interval = new TimeSpan(0, 0, 1);
            // t_Tick rewrites lblTime once a second, while setDate runs only once below, so the
            // date label keeps the day on which the page was built.
            t.Tick += new EventHandler(t_Tick);
            t.Start();

            //initiation the current date
            setDate();

            //iniciate the selected boards
            selectedBoards = new List<BoardInfo>();

            //background event for enabling connection check form a diffrent thread
            bwTcpConnection = new BackgroundWorker();
            // DoWork runs on a pool thread and must not touch controls. RunWorkerCompleted is
            // raised back on the UI thread, where setStatus and the feedback text can update
            // controls.
            bwTcpConnection.DoWork += new DoWorkEventHandler(bwTcpConnection_DoWork);
            bwTcpConnection.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwTcpConnection_WorkCompleted);
            bwTcpConnection.WorkerReportsProgress = true;

            //subscribe on event that tells the list of active boards has been modified
            ((App)Application.Current).ps.PropertyChanged += ps_PropertyChanged;

            //Init the boardtype list
            yourBoardTypes = new List<BoardType>();
            // loadBoardData fills BoardManager from storage, and getBoardTypes and getBoards then
            // read from it, so the load must come first.
            BoardManager.loadBoardData();
            yourBoardTypes = BoardManager.getBoardTypes();

            // Init the board list
            yourBoards = new ObservableCollection<BoardInfo>(BoardManager.getBoards());

            // Init the listbox for the boards
            lbxBoards.ItemsSource = yourBoards;

            startUp = true;
            // Init the symbol list
            yourSymbols = new List<Symbol>();
            // Same load-then-read order as for boards: getSymbols returns what loadSymbols read.
            SymbolManager.loadSymbols();
            yourSymbols = SymbolManager.getSymbols();

            //Called to show th symbol
            showSymbol();
            //initialise teh combobox
            comboBox();

            // The serial lists are filled only once, so ports attached later do not appear until
            // the page is built again.
            PopulateComOPtions();
        }
        /// <summary>
        /// Selects the saved default font in comboDefault by value; btnSaveDefFont calls it again
        /// after saving, so the box shows what was stored.
        /// </summary>
        private void comboBox()
        {
            comboDefault.SelectedValue = RenriRio.Properties.Settings.Default.Font;
        }
        /// <summary>
        /// Raised by the app-wide ps object when its properties change. Clearing and resetting
        /// ItemsSource makes lbxBoards rebuild its rows, so changed Status texts show.
        /// </summary>
        private void ps_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lbxBoards.ItemsSource = null;
            lbxBoards.ItemsSource = yourBoards;
        }

        private void buttonControl(bool setState)
        {
            //Function not used atm, could be useful in the future.
        }

        /// <summary>
        /// Re-learns the selected board with its stored connection settings. reLearnIndex is set
        /// first, so the learn completion handler replaces that entry instead of adding a new
        /// board.
        /// </summary>
        private void btnReLearn_Click(object sender, RoutedEventArgs e)
        {
            if (lbxBoards.SelectedIndex != -1)
            {
                reLearnIndex = lbxBoards.SelectedIndex;

                // Connection true means TCP and false means serial, the rule used everywhere on
                // this page.
                if (yourBoards[lbxBoards.SelectedIndex].Connection == true)
                {
                    learnTCP(yourBoards[lbxBoards.SelectedIndex].Name, yourBoards[lbxBoards.SelectedIndex].IpNr, yourBoards[lbxBoards.SelectedIndex].Port, yourBoards[lbxBoards.SelectedIndex].Connection);
                }
                else
                {
                    learnCOM(yourBoards[lbxBoards.SelectedIndex].Name, yourBoards[lbxBoards.SelectedIndex].ComPort,
                        yourBoards[lbxBoards.SelectedIndex].Baud, yourBoards[lbxBoards.SelectedIndex].Data,
                        yourBoards[lbxBoards.SelectedIndex].Stop, yourBoards[lbxBoards.SelectedIndex].Parity, yourBoards[lbxBoards.SelectedIndex].Connection);
                }
            }
        }
        #region BoardActivation
        /// <summary>
        /// Runs on the UI thread after the parallel check, where result[i] belongs to
        /// selectedBoards[i]. setStatus applies all results first. Then each failed board writes
        /// its name into txtFeedback, so with several failures only the last one stays visible.
        /// </summary>
        private void bwTcpConnection_WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            List<bool> result = (List<bool>)e.Result;

            setStatus(result);

            int i = 0;
            foreach (bool res in result)
            {
                if (res == false)
                {
                    txtFeedback.Text = "Failed to activate board " + selectedBoards[i].Name +
                        "Check that the board is on and connected.";
                }
                i++;
            }

            // The buttons are re-enabled only here, so no new activation or deactivation can
            // replace selectedBoards while a check runs.
            btnActivate.IsEnabled = true;
            btnDeactivate.IsEnabled = true;
        }

        /// <summary>
        /// Checks every selected board in parallel. Each iteration writes only its own slot of the
        /// array, so the list handed back keeps the selectedBoards order without any locking. TCP
        /// boards are tried with TcpHandler.tryConnect and serial boards with porthandle.open,
        /// whose error text is discarded. An empty selection yields an empty list.
        /// </summary>
        private void bwTcpConnection_DoWork(object sender, DoWorkEventArgs e)
        {
            bool[] result = new bool[selectedBoards.Count()];

            //Checks if the selected boards are connected
            // using a parallel task
            Parallel.For(0, selectedBoards.Count(), i =>
                {
                    if (selectedBoards[i].Connection == true)
                    {
                        result[i] = TcpHandler.tryConnect(selectedBoards[i].IpNr, selectedBoards[i].Port);
                    }
                    else
                    {
                        String errmsg = "f";
                        result[i] = porthandle.open(selectedBoards[i].ComPort, selectedBoards[i].Baud, selectedBoards[i].Data,
                            selectedBoards[i].Stop, selectedBoards[i].Parity, out errmsg);
                    }

                });

            e.Result = result.ToList();
        }

        /// <summary>
        /// Takes the selection once and disables both buttons so the worker's list cannot change
        /// under it, then starts the background check. Status changes happen only when the check
        /// completes.
        /// </summary>
        private void btnActivate_Click(object sender, RoutedEventArgs e)
        {
            //Set a list of BoardInfo containing the selected boards.
            selectedBoards = lbxBoards.SelectedItems.Cast<BoardInfo>().ToList();

            btnActivate.IsEnabled = false;
            btnDeactivate.IsEnabled = false;

            //Check if the selected boards are connected
            bwTcpConnection.RunWorkerAsync();
        }

        /// <summary>
        /// Deactivation needs no connection, so it runs at once on the UI thread through the string
        /// overload of setStatus.
        /// </summary>
        private void btnDeactivate_Click(object sender, RoutedEventArgs e)
        {
            //Set a list of BoardInfo containing the selected boards.
            selectedBoards = lbxBoards.SelectedItems.Cast<BoardInfo>().ToList();

            //Sets the boards to be "inactive""
            setStatus("Inactive");
        }

        /// <summary>
        /// Applies one check result per selected board, in order: true becomes "Active" and false
        /// becomes "Inactive". Only boards whose status changes are touched, matched by Name across
        /// yourBoards, and each one is added to or removed from ps. The whole list is saved and
        /// lbxBoards rebound even when nothing changed. Example: results [true, false] on two
        /// inactive boards move the first into ps as Active and leave the second Inactive.
        /// </summary>
        private void setStatus(List<bool> result)
        {
            int i = 0;
            string strStatus;
            foreach (BoardInfo bInfo in selectedBoards)
            {
                //Changes the status of the boards to be correct visually and for the software
                strStatus = string.Empty;
                // i advances in step with the foreach, so result must hold at least as many
                // entries as selectedBoards.
                if (result[i] == true)
                {
                    strStatus = "Active";
                }
                else { strStatus = "Inactive"; }

                if (bInfo.Status != strStatus)
                {
                    foreach (BoardInfo bi in yourBoards)
                    {
                        if (bInfo.Name == bi.Name)
                        {
                            bi.Status = strStatus;
                        }
                    }
                    if (strStatus == "Active")
                    {
                        ((App)Application.Current).ps.AddBoard(bInfo);
                    }
                    else
                    {
                        ((App)Application.Current).ps.RemoveBoard(bInfo);
                    }
                }
                i++;
            }

            //Saves the new configuration
            BoardManager.saveBoards(yourBoards.ToList<BoardInfo>());

            lbxBoards.ItemsSource = null;
            lbxBoards.ItemsSource = yourBoards;
        }

        /// <summary>
        /// Same rules as the list overload, but one status is applied to every selected board;
        /// Deactivate passes "Inactive".
        /// </summary>
        private void setStatus(string status)
        {
            foreach (BoardInfo bInfo in selectedBoards)
            {
                //Changes the status of the boards to be correct visually and for the software
                if (bInfo.Status != status)
                {
                    foreach (BoardInfo bi in yourBoards)
                    {
                        if (bInfo.Name == bi.Name)
                        {
                            bi.Status = status;
                        }
                    }
                    if (status == "Active")
                    {
                        ((App)Application.Current).ps.AddBoard(bInfo);
                    }
                    else
                    {
                        ((App)Application.Current).ps.RemoveBoard(bInfo);
                    }
                }

            }

            //Saves the new configuration
            BoardManager.saveBoards(yourBoards.ToList<BoardInfo>());

            lbxBoards.ItemsSource = null;
            lbxBoards.ItemsSource = yourBoards;
        }
        #endregion

        #region BoardLearn
        /// <summary>
        /// Removes the selected board from the list and from the saved file. If its status equals
        /// the resource text for active, it is first dropped from ps so that ps no longer lists it.
        /// </summary>
        private void btnRemoveBoard_Click(object sender, RoutedEventArgs e)
        {
            if (lbxBoards.SelectedIndex != -1)
            {
                int index = lbxBoards.SelectedIndex;
                // This compares against the localized resource string, while setStatus and the
                // learn handlers write the literal "Active".
                if (yourBoards[index].Status == RenriRio.Properties.Resources.strSetupActive)
                {
                    ((App)Application.Current).ps.RemoveBoard(yourBoards[index]);
                }
                yourBoards.RemoveAt(index);
                BoardManager.saveBoards(yourBoards.ToList<BoardInfo>());

                lbxBoards.ItemsSource = null;
                lbxBoards.ItemsSource = yourBoards;
            }
        }

        /// <summary>
        /// Validates the form before learning a new board. The name must be unique in yourBoards.
        /// For TCP the address must parse with IPAddress.TryParse and must not match any existing
        /// IpNr text; for COM the port must open with the chosen settings, and its error text is
        /// shown if it does not. Learning finishes asynchronously, so returning from here does not
        /// mean the board was added.
        /// </summary>
        private void btnAddBoard_Click(object sender, RoutedEventArgs e)
        {
            foreach (BoardInfo bInfo in yourBoards)
            {
                if (bInfo.Name == txtNewName.Text)
                {
                    MessageBox.Show(RenriRio.Properties.Resources.strNameUsed, RenriRio.Properties.Resources.strInstruction, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }

            // IsChecked is a nullable bool, and this cast throws if it is null, so the radio
            // button must hold true or false.
            bool Connection = (bool)(TCP.IsChecked);

            if (Connection)
            {
                IPAddress IPaddress;
                if (IPAddress.TryParse(txtNewIP.Text, out IPaddress) == false)
                {
                    MessageBox.Show(RenriRio.Properties.Resources.strSetupIPformat, RenriRio.Properties.Resources.strInstruction, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                else
                {
                    foreach (BoardInfo bInfo in yourBoards)
                    {
                        // The comparison is on the raw text, so only an identical address string
                        // counts as a duplicate.
                        if (bInfo.IpNr == txtNewIP.Text)
                        {
                            MessageBox.Show(RenriRio.Properties.Resources.strSetupIPexists, RenriRio.Properties.Resources.strInstruction, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }
                    }
                }
                // Any exception thrown while starting the learn is caught and dropped without a
                // message.
                try
                {
                    learnTCP(txtNewName.Text, txtNewIP.Text, txtNewPort.Text, Connection);
                }
                catch (Exception)
                {
                }
            }
            else //Check for Com
            {
                string err = string.Empty;
                // portHandler is used here only to prove the port opens; the learn run is given
                // the same settings as strings.
                if (!portHandler.open(cboxSerial.Text, comboBaud.Text, comboDataBits.Text,
                    comboStopBits.Text, comboParity.Text, out err))
                {
                    MessageBox.Show(err);

                    return;
                }
                try
                {
                    learnCOM(txtNewName.Text, cboxSerial.Text, comboBaud.Text, comboDataBits.Text,
                        comboStopBits.Text, comboParity.Text, Connection);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Adds a learned board unless one with the same Name, IpNr, Port and BoardTypeNum already
        /// exists, in which case only a message is shown. On add it saves, reloads from
        /// BoardManager and replaces yourBoards with a fresh collection. Code holding the old
        /// collection therefore no longer sees later changes, and lbxBoards is rebound to the new
        /// one.
        /// </summary>
        private void saveLearnedBoard(BoardInfo board)
        {
            bool isInList = false;
            foreach (BoardInfo bInfo in yourBoards)
            {
                if (board.Name == bInfo.Name && board.IpNr == bInfo.IpNr && board.Port == bInfo.Port && board.BoardTypeNum == bInfo.BoardTypeNum)
                {
                    isInList = true;
                    txtFeedback.Text = RenriRio.Properties.Resources.strSetupBoardExists;
                }
            }
            if (!isInList)
            {

                yourBoards.Add(board);
                BoardManager.saveBoards(yourBoards.ToList<BoardInfo>());

                BoardManager.loadBoardData();
                yourBoards = new ObservableCollection<BoardInfo>(BoardManager.getBoards());

                lbxBoards.ItemsSource = null;
                lbxBoards.ItemsSource = yourBoards;
                txtFeedback.Text = RenriRio.Properties.Resources.strSetupBoardAdded;
            }
        }

        /// <summary>
        /// Connects to a board through a TCP/IP network
        /// </summary>
        /// <param name="name">Name of the associated board</param>
        /// <param name="ip">IP address to the board</param>
        /// <param name="port">Port number assigned to the connection between C# and the board</param>
        /// <param name="Connection">Could be COM or TCP</param>
        private void learnTCP(string name, string ip, string port, bool Connection)
        {
            // Add and Re-learn stay disabled until the completion handler runs, so a second learn
            // cannot change reLearnIndex or the shared board field in the middle of a run.
            txtFeedback.Text = RenriRio.Properties.Resources.strSetupConnecting + " " + name;

            btnAddBoard.IsEnabled = false;
            btnReLearn.IsEnabled = false;

            //start worker to create background thread
            BackgroundWorker bwLearn = new BackgroundWorker();
            bwLearn.WorkerReportsProgress = true;
            bwLearn.ProgressChanged += bwLearn_OnProgressChanged;
            bwLearn.DoWork += bwLearn_DoWork;
            // Runs on the UI thread. A learn has failed when the result's Name is "-1"; a result
            // that throws when read builds a fallback from (0, 0, "-1") and takes the same path.
            // On success the form's name, address, port and connection kind overwrite what came
            // back. A re-learn keeps the old entry's status and replaces it in place; a new board
            // starts Active, is saved and is added to ps.
            bwLearn.RunWorkerCompleted += (o, args) =>
            {
                try
                {
                    board = ((BoardInfo)args.Result);
                }
                catch
                {
                    board = new BoardInfo(0, 0, "-1");
                }

                if (board.Name == "-1")
                {
                    MessageBox.Show(RenriRio.Properties.Resources.strSetupAddFail, RenriRio.Properties.Resources.strError, MessageBoxButton.OK, MessageBoxImage.Stop);
                    txtFeedback.Text = RenriRio.Properties.Resources.strSetupLearnFail + " " + name;
                    reLearnIndex = -1;
                }
                else
                {
                    board.Name = name;
                    board.IpNr = ip;
                    board.Port = port;
                    board.Connection = Connection;

                    if (reLearnIndex != -1)
                    {
                        board.Status = yourBoards[reLearnIndex].getStatus();
                        yourBoards[reLearnIndex] = board;
                        BoardManager.saveBoards(yourBoards.ToList<BoardInfo>());
                        reLearnIndex = -1;
                    }
                    else
                    {
                        board.Status = "Active";
                        saveLearnedBoard(board);
                        ((App)Application.Current).ps.AddBoard(board);
                    }
                    txtFeedback.Text = RenriRio.Properties.Resources.strSetupLearnDone + " " + name;
                    txtFeedback.Text = RenriRio.Properties.Resources.strSetupBoardAdded;
                }
                btnAddBoard.IsEnabled = true;
                btnReLearn.IsEnabled = true;
            };

            // bwLearn_DoWork reads seven entries, casting 0 to 5 as strings and 6 as the bool.
            // This list therefore repeats name, ip and port to fill slots 3 to 5 and keeps
            // Connection at index 6.
            List<object> argums = new List<object>();
            argums.Add(name);
            argums.Add(ip);
            argums.Add(port);

            argums.Add(name);
            argums.Add(ip);
            argums.Add(port);
            argums.Add(Connection);

            bwLearn.RunWorkerAsync(argums);
        }

        /// <summary>
        /// Connects to a board through a COM serialport
        /// </summary>
        /// <param name="name">Name of the associated board</param>
        /// <param name="comport">COM number</param>
        /// <param name="baud">Baud rate for the serial connection</param>
        /// <param name="data">Data rate for the serial connection</param>
        /// <param name="stop">Stop bits for the serial connection</param>
        /// <param name="parity">Parity for the serial connection</param>
        /// <param name="Connection">Could be COM or TCP</param>
        private void learnCOM(string name, string comport, string baud, string data, string stop, string parity, bool Connection)
        {
            // Same flow as learnTCP, with the serial fields copied onto the learned board instead
            // of address and port.
            txtFeedback.Text = RenriRio.Properties.Resources.strSetupConnecting + " " + name;

            btnAddBoard.IsEnabled = false;
            btnReLearn.IsEnabled = false;

            //start worker to create background thread
            BackgroundWorker bwLearn = new BackgroundWorker();
            bwLearn.WorkerReportsProgress = true;
            bwLearn.ProgressChanged += bwLearn_OnProgressChanged;
            bwLearn.DoWork += bwLearn_DoWork;
            // Mirrors the TCP handler: a Name of "-1" means failure. On success the form's serial
            // settings replace those on the result, and reLearnIndex decides between replacing an
            // entry and adding a new Active board.
            bwLearn.RunWorkerCompleted += (o, args) =>
            {
                try
                {
                    board = ((BoardInfo)args.Result);
                }
                catch (Exception)
                {
                    board = new BoardInfo(0, 0, "-1");
                }

                if (board.Name == "-1")
                {
                    MessageBox.Show(RenriRio.Properties.Resources.strSetupAddFail, RenriRio.Properties.Resources.strError, MessageBoxButton.OK, MessageBoxImage.Stop);
                    txtFeedback.Text = RenriRio.Properties.Resources.strSetupLearnFail + " " + name;
                    reLearnIndex = -1;
                }
                else
                {
                    board.Name = name;
                    board.ComPort = comport;
                    board.Baud = baud;
                    board.Data = data;
                    board.Stop = stop;
                    board.Parity = parity;
                    board.Connection = Connection;

                    if (reLearnIndex != -1)
                    {
                        board.Status = yourBoards[reLearnIndex].getStatus();
                        yourBoards[reLearnIndex] = board;
                        BoardManager.saveBoards(yourBoards.ToList<BoardInfo>());
                        reLearnIndex = -1;
                    }
                    else
                    {
                        board.Status = "Active";
                        saveLearnedBoard(board);
                        ((App)Application.Current).ps.AddBoard(board);
                    }
                    txtFeedback.Text = RenriRio.Properties.Resources.strSetupLearnDone + " " + name;
                    txtFeedback.Text = RenriRio.Properties.Resources.strSetupBoardAdded;
                }
                btnAddBoard.IsEnabled = true;
                btnReLearn.IsEnabled = true;
                
            };

            // Order matches bwLearn_DoWork's casts: name, port name, baud, data bits, stop bits
            // and parity as strings, then Connection as the bool.
            List<object> argums = new List<object>();
            argums.Add(name);
            argums.Add(comport);
            argums.Add(baud);
            argums.Add(data);
            argums.Add(stop);
            argums.Add(parity);
            argums.Add(Connection);

            bwLearn.RunWorkerAsync(argums);
        }

        /// <summary>
        /// Runs on a pool thread. It hands the seven arguments and the worker to
        /// LearnManager.LearnFromBoard, and the return value becomes the completion handler's
        /// Result. If this throws, reading args.Result in the handler throws too, which is why that
        /// read sits in a try block.
        /// </summary>
        private void bwLearn_DoWork(object o, DoWorkEventArgs args)
        {
            //This is running a background thread
            List<object> arguments = args.Argument as List<object>;
            BackgroundWorker worker = o as BackgroundWorker;
            args.Result = LearnManager.LearnFromBoard((string)arguments[0], (string)arguments[1], (string)arguments[2], (string)arguments[3],
                                                        (string)arguments[4], (string)arguments[5], (bool)arguments[6], worker);
        }

        /// <summary>
        /// Raised on the UI thread. UserState is expected to be a string; anything else becomes
        /// null through the as cast and clears the feedback box.
        /// </summary>
        private void bwLearn_OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            //When progress is changed, we do some gui operations with progress status.
            txtFeedback.Text = e.UserState as string;
        }

        /// <summary>
        /// When the TCP button is checked, this dims the COM row to half opacity and shows the TCP
        /// row fully; otherwise it does the reverse.
        /// </summary>
        private void boardTCPConnection_option(object sender, RoutedEventArgs e)
        {
            RadioButton rb = (RadioButton)sender;

            if (rb.IsChecked == true && rb.Name == "TCP")
            {
                TCPRow.Opacity = 1.0;
                try
                {
                    COMRow.Opacity = 0.5;
                }
                catch (Exception)
                {

                }
            }
            else
            {
                TCPRow.Opacity = 0.5;
                try
                {
                    COMRow.Opacity = 1.0;
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Same toggling driven by the COM radio button; on each call one row ends at full opacity
        /// and the other at half.
        /// </summary>
        private void boardCOMConnection_option(object sender, RoutedEventArgs e)
        {
            RadioButton rb = (RadioButton)sender;

            if (rb.IsChecked == true && rb.Name == "COM")
            {
                TCPRow.Opacity = 0.5;
                COMRow.Opacity = 1.0;
            }
            else
            {
                TCPRow.Opacity = 1.0;
                COMRow.Opacity = 0.5;
            }
        }
        #endregion

        #region Symbol Handling
        //Show the symbols what the symboltype tells
        private void showSymbol()
        {
            // Clears the grid, then repaints it for the symbol the label names. If no symbol has
            // that ID the grid stays blank. Otherwise panel n of rectangelsHere takes row n of
            // getHorizontalStack, and square k of that panel turns black when entry k is true;
            // false entries stay white from the clear.
            clearCanvas();
            //takes the number substring from the label
            int symbolType = int.Parse(Regex.Match(lblLogoShowed.ToString(), @"\d+").Value) - 1;
            Symbol current;
            // search the symbollist, using a temporary int we find the correct one
            int temp = -1;
            int i = 0;
            // If several symbols share the ID, the last one found is shown.
            foreach (Symbol s in yourSymbols)
            {
                if (s.getSymbolID() == symbolType)
                {
                    temp = i;
                }
                i++;
            }
            // if it is foun show the symbol otherwise just return show the blank canvas
            if (temp != -1)
                current = yourSymbols[temp];
            else
                return;

            List<bool[]> lightStack = current.getHorizontalStack();

            int shift = 0;

            foreach (StackPanel sp in rectangelsHere.Children)
            {
                List<bool> horizontalLightStack = lightStack[shift].ToList<bool>();
                int partShift = 0;
                foreach (UIElement element in sp.Children)
                {
                    // Only Button children advance the column index, so any other element in a
                    // panel is skipped without shifting the mapping.
                    if (element.GetType().ToString() == "System.Windows.Controls.Button")
                    {
                        Button btn = (Button)element;

                        if (horizontalLightStack[partShift] == true)
                        {
                            btn.Background = Brushes.Black;
                        }
                        partShift++;
                    }
                }
                shift++;
            }
        }

        /// <summary>
        /// Wired to PreviewMouseDown on every square, so a square flips as soon as it is pressed.
        /// </summary>
        private void btnRct_Click(object sender, MouseButtonEventArgs e)
        {
            toggleColor(sender);
        }

        /// <summary>
        /// Flips between the white and black reference brushes; a square holding any other brush
        /// object becomes white.
        /// </summary>
        private void toggleColor(Object sender)
        {
            Button btn = (Button)sender;

            if (btn.Background == white)
                btn.Background = black;
            else
                btn.Background = white;
        }
        //Create the symbol design canvas
        private void createCanvas()
        {
            // Builds 32 panels of 8 squares, 256 buttons in all. rctButtons keeps them in creation
            // order for clearCanvas, while showSymbol and the save handler walk the panels, so
            // each symbol row has 8 entries.
            for (int i = 0; i < 32; i++)
            {
                StackPanel horizontaleRectanges = new StackPanel();
                for (int j = 0; j < 8; j++)
                {
                    Button square = new Button();
                    square.Width = 13;
                    square.Height = 13;
                    square.Margin = new Thickness(1);
                    // TryFindResource returns null when "MyButton" is missing, leaving the default
                    // button style instead of throwing.
                    square.Style = this.TryFindResource("MyButton") as Style;
                    square.Background = white;
                    square.PreviewMouseDown += new MouseButtonEventHandler(btnRct_Click);
                    horizontaleRectanges.Children.Add(square);
                    rctButtons.Add(square);
                }
                rectangelsHere.Children.Add(horizontaleRectanges);
            }
        }

        //Method for save the created symbol
        private void btnSaveSymbol_Click(object sender, RoutedEventArgs e)
        {
            // Reads the symbol ID from the label the same way showSymbol does, so saving writes to
            // the slot shown on screen.
            int symbolId = int.Parse(Regex.Match(lblLogoShowed.ToString(), @"\d+").Value) - 1;
            List<bool[]> tempList = new List<bool[]>();

            //read if the button is black or white and put the color data in one array
            foreach (FrameworkElement element in rectangelsHere.Children)
            {
                // Each panel becomes one bool array, true for a black square, giving 32 rows of 8
                // for a symbol.
                StackPanel sp = (StackPanel)element;
                List<bool> circuits = new List<bool>();
                foreach (object oo in sp.Children)
                {
                    if (oo.GetType().ToString() == "System.Windows.Controls.Button")
                    {
                        Button btnrct = (Button)oo;

                        // A black button is a light that is on
                        if (btnrct.Background == Brushes.Black)
                        {
                            circuits.Add(true);
                        }
                        else
                        {
                            circuits.Add(false);
                        }
                    }
                }
                bool[] temp = circuits.ToArray<bool>();
                temp.Reverse();
                tempList.Add(temp);
            }
            // add the array in to a General symbolList
            Symbol s = new Symbol(symbolId, tempList);

            // Tempory saves which symbol number just use
            int alreadyHere = -1;
            // The last matching index is kept, and the new symbol replaces that entry; when no
            // symbol has the ID it is appended.
            for (int i = 0; i < yourSymbols.Count; i++)
            {
                if (yourSymbols[i].getSymbolID() == symbolId)
                {
                    alreadyHere = i;
                }
            }

            // if the symbol number is not already in the symboollist the symbol is added. 
            // if the symbol is already in the symbollist over write that location int the list. 
            if (alreadyHere != -1)
            {
                yourSymbols[alreadyHere] = s;
            }
            else
            {
                yourSymbols.Add(s);
            }
            //save the exciting symbol list, with eventual changes, to the xml file. 
            SymbolManager.saveSymbols(yourSymbols);
            txtFeedback.Text = RenriRio.Properties.Resources.strSymbolSaved;
        }

        /// <summary>
        /// Called when one of the symbol buttons are clicked at the LogoSetup page.
        /// </summary>
        private void symbol_Click(object sender, RoutedEventArgs e)
        {
            //creates a button object by casting
            Button button = (Button)sender;

            //gets the number from the name of the button
            string number = Regex.Match(button.Name.ToString(), @"\d+").Value;

            //set the label to show witch logo are shown
            lblLogoShowed.Content = RenriRio.Properties.Resources.strSetupLogo + " " + number;

            //Call the showsymbol method to clear the canvas and show the saved symbol
            showSymbol();
        }
        //Clear the symbol canvas
        private void clearCanvas()
        {
            // Paints every square white through rctButtons; the stored symbols are not touched.
            foreach (Button btn in rctButtons)
            {
                btn.Background = white;
            }
        }
        //Clear the symbol canvas
        private void clearSymbol_Click(object sender, RoutedEventArgs e)
        {
            int temp = int.Parse(Regex.Match(lblLogoShowed.ToString(), @"\d+").Value);
            // Only the grid is cleared here; the stored symbol stays until Save or Delete is used.
            clearCanvas();
        }
        //Remove the symbol buy Symboltype from the list
        private void btnDeleteLogo_Click(object sender, RoutedEventArgs e)
        {
            // Asks first. On Yes the grid is cleared, entries with the shown ID are removed from
            // yourSymbols and the list is saved.
            int symbolType = int.Parse(Regex.Match(lblLogoShowed.ToString(), @"\d+").Value) - 1;
            if (MessageBox.Show(RenriRio.Properties.Resources.strClearSymbol, RenriRio.Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                clearCanvas();
                for (int i = 0; i < yourSymbols.Count; i++)
                {
                    if (yourSymbols[i].getSymbolID() == symbolType)
                    {
                        yourSymbols.RemoveAt(i);
                    }
                }
                SymbolManager.saveSymbols(yourSymbols);
                txtFeedback.Text = RenriRio.Properties.Resources.strSymbolCleared;
            }
        }
        #endregion

        #region Text and slider input
        /// <summary>
        /// Checks for changes in one of the TextBoxes.
        /// Makes sure that all inputs are between 0-100.
        /// </summary>
        private void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // controlInput may rewrite the text, and setting Text raises TextChanged again, so
            // this handler can run nested with the corrected text. Only a whole-number result is
            // pushed to the matching slider, which then mirrors its own value back through
            // sld_ValueChanged.
            controlInput(sender, e);
            TextBox txtb = (TextBox)sender;
            //check if input is numeric
            int tempNum = -1;
            if (Int32.TryParse(txtb.Text, out tempNum))
            {
                if (txtb.Name == "txtBright")
                {
                    sldBright.Value = tempNum;
                }
                else if (txtb.Name == "txtScroll")
                {
                    sldScroll.Value = tempNum;
                }
            }
        }

        /// <summary>
        /// Checks for changes in one of the TextBoxes.
        /// Makes sure that all inputs are making sense.
        /// </summary>
        private void controlInput(object sender, TextChangedEventArgs e)
        {
            //make sure input is between 0-100  
            int MAX = 9999;

            TextBox txtb = (TextBox)sender;

            if (txtb.Name == "txtBright" || txtb.Name == "txtScroll")
            {
                MAX = 100;
            }

            //cancel if string empty
            if (txtb.Text == string.Empty)
            {
                // An empty box is left as it is so the user can delete and retype; callers that
                // need a number use fillEmptyBoxesFromSliders.
                return;
            }

            //determine if input where OK. If not remove numbers until ok
            int temp = 0;
            // When the text is not a whole number, the box is replaced by the first single digit
            // found in its first four characters, or emptied if there is none. Examples: "5a"
            // becomes "5" from the first character, "a7" becomes "7" from the second and "abc"
            // becomes empty.
            if (!Int32.TryParse(txtb.Text, out temp))
            {
                char tch = txtb.Text[0];
                if (Int32.TryParse(tch.ToString(), out temp))
                {
                    txtb.Text = temp.ToString();
                    txtb.CaretIndex = txtb.Text.Length;

                }
                else
                {
                    bool digitFound = false;
                    if (txtb.Text.Length > 1)
                    {
                        char tch1 = txtb.Text[1];
                        if (Int32.TryParse(tch1.ToString(), out temp))
                        {
                            txtb.Text = temp.ToString();
                            txtb.CaretIndex = txtb.Text.Length - 1;
                            digitFound = true;
                        }
                    }
                    if (!digitFound && txtb.Text.Length > 2)
                    {
                        char tch2 = txtb.Text[2];
                        if (Int32.TryParse(tch2.ToString(), out temp))
                        {
                            txtb.Text = temp.ToString();
                            txtb.CaretIndex = txtb.Text.Length - 1;
                            digitFound = true;
                        }
                    }
                    if (!digitFound && txtb.Text.Length > 3)
                    {
                        char tch3 = txtb.Text[3];
                        if (Int32.TryParse(tch3.ToString(), out temp))
                        {
                            txtb.Text = temp.ToString();
                            txtb.CaretIndex = txtb.Text.Length - 1;
                            digitFound = true;
                        }
                    }
                    if (!digitFound)
                    {
                        txtb.Text = string.Empty;
                    }
                }
            }
            //remove wrongly inserted + or - signs
            if (!(txtb.Text == string.Empty))
            {
                // A leading sign that survived parsing is dropped by keeping only the next
                // character. For example "-5" parses as -5 and is rewritten as "5".
                if (txtb.Text[0] == '+' || txtb.Text[0] == '-')
                {
                    txtb.Text = txtb.Text[1].ToString();
                    txtb.CaretIndex = txtb.Text.Length - 1;
                }
            }

            //make sure the input is limited to the max size.
            if (Int32.TryParse(txtb.Text, out temp))
            {
                // Values at or above the cap are replaced by the cap itself, so "150" in the
                // brightness box becomes "100".
                if (temp >= MAX)
                {
                    txtb.Text = MAX.ToString();
                    txtb.CaretIndex = txtb.Text.Length;
                }
            }
        }

        /// <summary>
        /// Changes the text box when a slider is updated
        /// </summary>
        private void sld_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Mirrors the slider into its text box, rounded by Convert.ToInt32, which rounds
            // halves to even, so 2.5 becomes 2. Only brightness is persisted here, and only once
            // AfterInit is true; scroll is saved by SaveLightScroll.
            Slider sld = sender as Slider;
            int sldValue = Convert.ToInt32(sld.Value);

            if (sld.Name == "sldBright")
            {
                txtBright.Text = sldValue.ToString();
            }
            if (sld.Name == "sldBright" && AfterInit == true)
            {

                SettingsManager.saveSettingsBrightness(new List<string>() { sldValue.ToString() });
            }
            if (sld.Name == "sldScroll")
            {
                txtScroll.Text = sldValue.ToString();
            }
        }

        /// <summary>
        /// Forces brightness to 0, fills any empty box from its slider, then sends one SL command
        /// to each target board. Targets are ps.SelectedBoards when that list is not empty,
        /// otherwise all ps.ActiveBoards. success keeps only the last board's result, and with no
        /// target at all it stays false and the failure text is shown.
        /// </summary>
        private void btnSaveLightSensor(object sender, RoutedEventArgs e)
        {
            txtBright.Text = "0";
            fillEmptyBoxesFromSliders();
            bool success = false;
            txtFeedback.Text = RenriRio.Properties.Resources.strWaitForConnecting;

            if (((App)Application.Current).ps.SelectedBoards.Count > 0)
            {
                foreach (BoardInfo bInfo in ((App)Application.Current).ps.SelectedBoards)
                {
                    if (bInfo.Connection == true)
                    {
                        // Scroll is offset by 50 before sending, so a box holding 30 goes out as
                        // 80. Each TCP send is followed by CloseConnection before the next board
                        // is tried.
                        success = TcpHandler.connectAndSend(bInfo.IpNr, bInfo.Port,
                            CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        String errmsg = "f";
                        // Serial sends go through porthandle, and the error text it returns is not
                        // shown.
                        success = porthandle.openAndSend(bInfo.ComPort, bInfo.Baud, bInfo.Data, bInfo.Stop, bInfo.Parity,
                            CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)), out errmsg);
                    }
                }
            }
            else
            {
                for (int i = 0; i < ((App)Application.Current).ps.ActiveBoards.Count(); i++)
                {
                    if (((App)Application.Current).ps.ActiveBoards[i].Connection == true)
                    {
                        success = TcpHandler.connectAndSend(((App)Application.Current).ps.ActiveBoards[i].IpNr, ((App)Application.Current).ps.ActiveBoards[i].Port,
                             CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        String errmsg = "f";
                        success = porthandle.openAndSend(((App)Application.Current).ps.ActiveBoards[i].ComPort,
                            ((App)Application.Current).ps.ActiveBoards[i].Baud, ((App)Application.Current).ps.ActiveBoards[i].Data,
                            ((App)Application.Current).ps.ActiveBoards[i].Stop, ((App)Application.Current).ps.ActiveBoards[i].Parity,
                             CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)), out errmsg);
                    }
                }
            }
            if (success == true)
            {
                txtFeedback.Text = RenriRio.Properties.Resources.strBrigthtScroll;
            }
            else
            {
                txtFeedback.Text = RenriRio.Properties.Resources.strFailedToSend;
            }
        }

        // An emptied brightness or scroll box sends its slider's value, the last number it held.
        private void fillEmptyBoxesFromSliders()
        {
            // Convert.ToInt32 rounds the slider's double, so a slider at 42.6 fills the box with
            // "43".
            if (txtScroll.Text == string.Empty) txtScroll.Text = Convert.ToString(Convert.ToInt32(sldScroll.Value));
            if (txtBright.Text == string.Empty) txtBright.Text = Convert.ToString(Convert.ToInt32(sldBright.Value));
        }

        private void btnSaveLightScroll(object sender, RoutedEventArgs e)
        {
            txtFeedback.Text = " ";
            SaveLightScroll();
        }

        private void SaveLightScroll()
        {
            fillEmptyBoxesFromSliders();
            // The scroll value is saved to settings before any board is contacted, so it is kept
            // even when every send fails.
            RenriRio.Properties.Settings.Default.Scroll = Convert.ToInt32(txtScroll.Text);
            RenriRio.Properties.Settings.Default.Save();
            // Same targeting and last-result rule as btnSaveLightSensor, except that brightness is
            // sent as it stands in its box.
            bool success = false;
            txtFeedback.Text = RenriRio.Properties.Resources.strWaitForConnecting;

            if (((App)Application.Current).ps.SelectedBoards.Count > 0)
            {
                foreach (BoardInfo bInfo in ((App)Application.Current).ps.SelectedBoards)
                {
                    if (bInfo.Connection == true)
                    {
                        success = TcpHandler.connectAndSend(bInfo.IpNr, bInfo.Port,
                            CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        String errmsg = "f";
                        success = porthandle.openAndSend(bInfo.ComPort, bInfo.Baud, bInfo.Data, bInfo.Stop, bInfo.Parity,
                            CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)), out errmsg);
                    }
                }
            }
            else
            {
                for (int i = 0; i < ((App)Application.Current).ps.ActiveBoards.Count(); i++)
                {
                    if (((App)Application.Current).ps.ActiveBoards[i].Connection == true)
                    {
                        success = TcpHandler.connectAndSend(((App)Application.Current).ps.ActiveBoards[i].IpNr, ((App)Application.Current).ps.ActiveBoards[i].Port,
                             CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        String errmsg = "f";
                        success = porthandle.openAndSend(((App)Application.Current).ps.ActiveBoards[i].ComPort,
                            ((App)Application.Current).ps.ActiveBoards[i].Baud, ((App)Application.Current).ps.ActiveBoards[i].Data,
                            ((App)Application.Current).ps.ActiveBoards[i].Stop, ((App)Application.Current).ps.ActiveBoards[i].Parity,
                             CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)), out errmsg);
                    }
                }
            }
            if (success == true)
            {
                txtFeedback.Text = RenriRio.Properties.Resources.strBrigthtScroll;
            }
            else
            {
                txtFeedback.Text = RenriRio.Properties.Resources.strFailedToSend;
            }
        }


        /// <summary>
        /// On releasing a slider, sends the current scroll plus 50 and the brightness to the target
        /// boards. The slider is hidden while the sends run and shown again afterwards. Send
        /// results are ignored, and the success message is shown in every case.
        /// </summary>
        private void sld_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Slider sld = (Slider)sender;
            sld.Visibility = Visibility.Hidden;
            if (((App)Application.Current).ps.SelectedBoards.Count > 0)
            {
                foreach (BoardInfo bInfo in ((App)Application.Current).ps.SelectedBoards)
                {
                    if (bInfo.Connection == true)
                    {
                        TcpHandler.connectAndSend(bInfo.IpNr, bInfo.Port,
                            CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        String errmsg = "f";
                        porthandle.openAndSend(bInfo.ComPort, bInfo.Baud, bInfo.Data, bInfo.Stop, bInfo.Parity,
                            CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)), out errmsg);
                    }
                }
            }
            else
            {
                for (int i = 0; i < ((App)Application.Current).ps.ActiveBoards.Count(); i++)
                {
                    if (((App)Application.Current).ps.ActiveBoards[i].Connection == true)
                    {
                        TcpHandler.connectAndSend(((App)Application.Current).ps.ActiveBoards[i].IpNr, ((App)Application.Current).ps.ActiveBoards[i].Port,
                             CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        String errmsg = "f";
                        porthandle.openAndSend(((App)Application.Current).ps.ActiveBoards[i].ComPort, ((App)Application.Current).ps.ActiveBoards[i].Baud,
                            ((App)Application.Current).ps.ActiveBoards[i].Data, ((App)Application.Current).ps.ActiveBoards[i].Stop,
                            ((App)Application.Current).ps.ActiveBoards[i].Parity,
                             CommandBuilder.getSLcommand((Convert.ToInt32(txtScroll.Text) + 50), Convert.ToInt32(txtBright.Text)), out errmsg);
                    }
                }
            }
            txtFeedback.Text = RenriRio.Properties.Resources.strBrigthtScroll;
            sld.Visibility = Visibility.Visible;
        }
        #endregion

        #region Symbol settings
        /// <summary>
        /// After confirmation, empties the grid and the whole symbol list, then saves the empty
        /// list.
        /// </summary>
        private void btnClearSynbols_Click(object sender, RoutedEventArgs e)
        {
            string strClrSym = RenriRio.Properties.Resources.strClearSymbols + Environment.NewLine + RenriRio.Properties.Resources.strClearSymbolsObs;
            if (MessageBox.Show(strClrSym, RenriRio.Properties.Resources.strConfirm,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                clearCanvas();
                yourSymbols.Clear();
                SymbolManager.saveSymbols(yourSymbols);
            }
        }

        /// <summary>
        /// Stores comboDefault's text as the default font, saves the settings, then reselects it by
        /// value.
        /// </summary>
        private void btnSaveDefFont(object sender, RoutedEventArgs e)
        {
            RenriRio.Properties.Settings.Default.Font = comboDefault.Text;
            RenriRio.Properties.Settings.Default.Save();
            comboBox();
            txtFeedback.Text = RenriRio.Properties.Resources.strPlaySucceeded;
        }

        // Set the time with the same brightness and value of scroll speed
        private void btnSetTime_Click(object sender, RoutedEventArgs e)
        {
            // Uses the string overload of getSLcommand. Speed is the scroll box plus 50, so 20
            // goes out as "70", and brightness is passed as the box's text unchanged. Targets
            // follow the same selected-else-active rule, and results are not checked.
            fillEmptyBoxesFromSliders();
            int speed = Convert.ToInt32(txtScroll.Text);
            speed = speed + 50;

            if (((App)Application.Current).ps.SelectedBoards.Count > 0)
            {
                foreach (BoardInfo bInfo in ((App)Application.Current).ps.SelectedBoards)
                {
                    if (bInfo.Connection == true)
                    {
                        TcpHandler.connectAndSend(bInfo.IpNr, bInfo.Port,
                            CommandBuilder.getSLcommand(Convert.ToString(speed), txtBright.Text));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        String errmsg = "f";
                        porthandle.openAndSend(bInfo.ComPort, bInfo.Baud, bInfo.Data, bInfo.Stop, bInfo.Parity,
                            CommandBuilder.getSLcommand(Convert.ToString(speed), txtBright.Text), out errmsg);
                    }
                }
            }
            else
            {
                for (int i = 0; i < ((App)Application.Current).ps.ActiveBoards.Count(); i++)
                {
                    if (((App)Application.Current).ps.ActiveBoards[i].Connection == true)
                    {
                        TcpHandler.connectAndSend(((App)Application.Current).ps.ActiveBoards[i].IpNr, ((App)Application.Current).ps.ActiveBoards[i].Port,
                             CommandBuilder.getSLcommand(Convert.ToString(speed), txtBright.Text));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        String errmsg = "f";
                        porthandle.openAndSend(((App)Application.Current).ps.ActiveBoards[i].ComPort,
                            ((App)Application.Current).ps.ActiveBoards[i].Baud, ((App)Application.Current).ps.ActiveBoards[i].Data,
                            ((App)Application.Current).ps.ActiveBoards[i].Stop, ((App)Application.Current).ps.ActiveBoards[i].Parity,
                             CommandBuilder.getSLcommand(Convert.ToString(speed), txtBright.Text), out errmsg);
                    }
                }
            }
            txtFeedback.Text = RenriRio.Properties.Resources.strTimeSent;
        }

        /// <summary>
        /// After confirmation, sends the whole yourSymbols list as one LD command to each target
        /// board, chosen by the same selected-else-active rule. Send results are not checked, and
        /// the downloaded message is shown anyway.
        /// </summary>
        private void btnUpdateSymbols_Click(object sender, RoutedEventArgs e)
        {
            string strDlSym = RenriRio.Properties.Resources.strDownloadSymbols + Environment.NewLine + RenriRio.Properties.Resources.strDownloadSymbolsObs;
            if (MessageBox.Show(strDlSym, RenriRio.Properties.Resources.strConfirm,
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (((App)Application.Current).ps.SelectedBoards.Count > 0)
                {
                    foreach (BoardInfo bInfo in ((App)Application.Current).ps.SelectedBoards)
                    {
                        if (bInfo.Connection == true)
                        {
                            TcpHandler.connectAndSend(bInfo.IpNr, bInfo.Port, CommandBuilder.getLDcommand(yourSymbols));
                            TcpHandler.CloseConnection();
                        }
                        else
                        {
                            String errmsg = "f";
                            porthandle.openAndSend(bInfo.ComPort, bInfo.Baud, bInfo.Data, bInfo.Stop, bInfo.Parity, CommandBuilder.getLDcommand(yourSymbols), out errmsg);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < ((App)Application.Current).ps.ActiveBoards.Count(); i++)
                    {
                        if (((App)Application.Current).ps.ActiveBoards[i].Connection == true)
                        {
                            TcpHandler.connectAndSend(((App)Application.Current).ps.ActiveBoards[i].IpNr, ((App)Application.Current).ps.ActiveBoards[i].Port,
                                 CommandBuilder.getLDcommand(yourSymbols));
                            TcpHandler.CloseConnection();
                        }
                        else
                        {
                            String errmsg = "f";
                            porthandle.openAndSend(((App)Application.Current).ps.ActiveBoards[i].ComPort, ((App)Application.Current).ps.ActiveBoards[i].Baud,
                                ((App)Application.Current).ps.ActiveBoards[i].Data, ((App)Application.Current).ps.ActiveBoards[i].Stop,
                                ((App)Application.Current).ps.ActiveBoards[i].Parity, CommandBuilder.getLDcommand(yourSymbols), out errmsg);
                        }
                    }
                }
                txtFeedback.Text = RenriRio.Properties.Resources.strSymbolsDownloaded;
            }
        }
        #endregion

        #region Clock & Date
        /// <summary>
        /// Updates Date display field
        /// </summary>
        private void setDate()
        {
            // Builds a year-month-day string, padding months and days below 10 with a zero, so
            // month 3 and day 7 give "-03-07" after the year.
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;

            string dateString = year + "-";
            if (month < 10)
            {
                dateString += "0" + month;
            }
            else { dateString += month; }

            dateString += "-";
            if (day < 10)
            {
                dateString += "0" + day;
            }
            else
            {
                dateString += day;
            }

            lblDate.Content = dateString;
        }

        /// <summary>
        /// Updates time-display field every second
        /// </summary>
        private void t_Tick(object sender, EventArgs e)
        {
            // Formats the time as hours, minutes and seconds, each padded to two digits, so hour
            // 7, minute 5, second 42 show as "07:05:42". DateTime.Hour runs from 0 to 23, so this
            // is a 24-hour clock.
            int hour = DateTime.Now.Hour;
            int minute = DateTime.Now.Minute;
            int second = DateTime.Now.Second;

            string timeString = "";


            if (hour < 10)
            {
                timeString += "0" + hour;
            }
            else { timeString += hour; }

            timeString += ":";
            if (minute < 10)
            {
                timeString += "0" + minute;
            }
            else
            {
                timeString += minute;
            }

            timeString += ":";
            if (second < 10)
            {
                timeString += "0" + second;
            }
            else
            {
                timeString += second;
            }

            lblTime.Content = timeString;
        }
        #endregion

        // Initalize the colors white (hex string used to decide it's true color)
        private void colors()
        {
            // BrushConverter parses the hex color string into a brush; ConvertFrom returns object,
            // hence the cast. white and black are the shared library brushes, the same ones
            // showSymbol and the save handler compare against.
            selected = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF00AD31");
            white = Brushes.White;
            black = Brushes.Black;
        }

        /// <summary>
        /// Filling the serial port comboboxes with content
        /// </summary>
        private void PopulateComOPtions()
        {
            // GetPortNames lists the serial ports present when the page is built.
            string[] portNames = SerialPort.GetPortNames();
            foreach (var portName in portNames)
            {
                cboxSerial.Items.Add(portName);
            }
            // The numbers go in as boxed ints; later the combos' Text is what reaches PortHandler
            // and LearnManager, as strings.
            int[] baudRates = new int[] { 9600, 14400, 19200, 28800};
            foreach (var baudRate in baudRates)
            {
                comboBaud.Items.Add(baudRate);
            }
            int[] dataBits = new int[] { 5, 6, 7, 8 };
            foreach (var dataBit in dataBits)
            {
                comboDataBits.Items.Add(dataBit);
            }
            int[] stopBits = new int[] { 1, 2 };
            foreach (var stopBit in stopBits)
            {
                comboStopBits.Items.Add(stopBit);
            }
            // The parity names reach PortHandler.open as the combo's text, with the casing shown
            // here.
            string[] parity = new string[] { "None", "even", "odd", "mark", "space" };
            foreach (var par in parity)
            {
                comboParity.Items.Add(par);
            }
        }
    }
}
