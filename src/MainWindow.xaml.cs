/*
 * Main WPF window: the constructor applies the saved language and brightness settings, builds the
 * XAML content, loads boards and sequences, and opens DirectPlay.xaml in _mainFrame. Six menu
 * buttons move the frame between pages. Before each move, checkOnLeave raises a leave flag on the
 * App's opl object for the page being shown, and if opl.StayOnPage is then true the move is
 * cancelled and the flags cleared. The App's ps object holds the shared board state: this window
 * follows its ActiveBoards changes, fills the active-board list box and sets UIBoard, whose row
 * count CommandBuilder reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.IO.Ports;
using System.Threading;

namespace RenriRio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Assigned in Window_Loaded, so this static reference stays null until the window has
        /// loaded.
        /// </summary>
        internal static MainWindow Main;
        List<BoardInfo> yourBoards = new List<BoardInfo>();     // All Boards that are created
        List<BoardInfo> activeBoards = new List<BoardInfo>();   // The boards the writeComm-functions should send to

        public MainWindow()
        {
#region StartupSettings
            // Runs before InitializeComponent so the thread culture and brightness setting are in
            // place before the XAML content is created.
            languageSetting();
            brightSetting();
#endregion

            InitializeComponent();
            this.SizeToContent = SizeToContent.WidthAndHeight;

            (Application.Current as App).ps.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ps_PropertyChanged);

            // Init Board
            BoardManager.loadBoardData();

            // This read must follow loadBoardData, since it takes whatever list that load
            // produced.
            yourBoards = BoardManager.getBoards();

            (Application.Current as App).ps.ActiveBoards = BoardManager.getActiveBoards();

            // Chooses the starting UIBoard from the active boards, falling back to a default board
            // when there are none.
            setUIBoard();

            // Init Sequence
            SequenceManager.loadSequences();

            // Focus Activate
            FocusManager.SetFocusedElement(this, menuBtn1);

            // Load DirectPlay
            _mainFrame.NavigationService.Navigate(new System.Uri("DirectPlay.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Opens the clicked button's context menu directly below it. sender must be a Button that
        /// has a ContextMenu, or the member access throws NullReferenceException.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsEnabled = true;
            (sender as Button).ContextMenu.PlacementTarget = (sender as Button);
            (sender as Button).ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Main = this;
            ChildWindow childWindow = new ChildWindow();
        }

        private void lbxActive_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every selected board goes to ps.SelectedBoards, while UIBoard gets only
            // SelectedItem, which in a multi-selection is the first item selected.
            List<BoardInfo> SelectedBoards = lbxActive.SelectedItems.Cast<BoardInfo>().ToList();

            (Application.Current as App).ps.SelectedBoards = SelectedBoards;

            BoardInfo selectedBoardFromPS = (BoardInfo)lbxActive.SelectedItem;

            if (selectedBoardFromPS != null)
            {
                (Application.Current as App).ps.UIBoard = selectedBoardFromPS;
                return;
            }
            else
            {
                // An empty selection falls back the same way setUIBoard does: first the last
                // active board, otherwise a new default BoardInfo.
                if ((Application.Current as App).ps.ActiveBoards.Count > 0)
                {
                    (Application.Current as App).ps.UIBoard = (Application.Current as App).ps.ActiveBoards[(Application.Current as App).ps.ActiveBoards.Count - 1];
                    return;
                }
                else
                {
                    // No Boards defined, create default board

                    BoardInfo bInfoDefault = new BoardInfo(1, 100, "default");

                    (Application.Current as App).ps.UIBoard = bInfoDefault;
                }
            }
        }

        private void ps_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActiveBoards")
            {
                // ItemsSource is cleared before being set again so the list box rebuilds its items
                // even when ActiveBoards still refers to the same list instance.
                lbxActive.ItemsSource = null;
                lbxActive.ItemsSource = (Application.Current as App).ps.ActiveBoards;

                setUIBoard();
            }
        }

        private void brightSetting()
        {
            SettingsManager.loadBrightSetting();
        }

        private void languageSetting()
        {
            SettingsManager.loadLanguageSetting();

            // CurrentCulture drives number and date formatting and CurrentUICulture drives
            // resource lookup, and both use the saved language name. An unknown culture name makes
            // CultureInfo throw CultureNotFoundException.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(SettingsManager.getLanguageSetting());
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(SettingsManager.getLanguageSetting());
        }

        private void setUIBoard()
        {
            // The last entry of ActiveBoards becomes UIBoard. The default BoardInfo is created
            // anew on each call and is not added to any board list.
            if ((Application.Current as App).ps.ActiveBoards.Count > 0)
            {
                (Application.Current as App).ps.UIBoard = (Application.Current as App).ps.ActiveBoards[(Application.Current as App).ps.ActiveBoards.Count - 1];
                return;
            }
            else
            {
                // No Boards defined, create default board

                BoardInfo bInfoDefault = new BoardInfo(1, 100, "default");

                (Application.Current as App).ps.UIBoard = bInfoDefault;
            }
        }

        private void colorScheme()
        {
            var bc = new BrushConverter();
            Brush brush1 = (Brush)bc.ConvertFrom("#E6E7E8");
            // Freezing makes the brush read-only, which lets WPF share it without tracking
            // changes.
            brush1.Freeze();

            mainWindow.Background = brush1;
        }

        private void checkOnLeave()
        {
            // Content.ToString() gives the page's namespace-qualified type name unless the page
            // overrides ToString, so the checks match full class names. Any page other than these
            // three clears AlertLeaveBoard, while leaving Sequences or Programs leaves
            // AlertLeaveBoard as it was.
            if (_mainFrame.NavigationService.Content.ToString() == "RenriRio.Sequences")
            {
                (Application.Current as App).opl.AlertLeave = true;
            }
            else if (_mainFrame.NavigationService.Content.ToString() == "RenriRio.Programs")
            {
                (Application.Current as App).opl.AlertLeaveProg = true;
            }
            else if (_mainFrame.NavigationService.Content.ToString() == "RenriRio.Board")
            {
                (Application.Current as App).opl.AlertLeaveBoard = true;
            }
            else if (_mainFrame.NavigationService.Content.ToString() != "RenriRio.Board")
            {
                (Application.Current as App).opl.AlertLeaveBoard = false;
            }
        }

        private void goToPage(string pageName)
        {
            // The relative URI is resolved against the application, and the frame loads that XAML
            // page.
            _mainFrame.NavigationService.Navigate(new System.Uri(pageName, UriKind.Relative));
        }

        private void reloadPage(string pageName)
        {
            // Reloads whatever content the frame is showing now.
            _mainFrame.NavigationService.Refresh();

        }

        private void resetLeaveAlerts()
        {
            // Clears only the Sequences and Programs leave flags. AlertLeaveBoard is changed only
            // in checkOnLeave.
            if ((Application.Current as App).opl.AlertLeave)
            {
                (Application.Current as App).opl.AlertLeave = false;
            }

            if ((Application.Current as App).opl.AlertLeaveProg)
            {
                (Application.Current as App).opl.AlertLeaveProg = false;
            }
        }

        private void btn1Menu_Click(object sender, RoutedEventArgs e)
        {
            // checkOnLeave runs first so the current page's leave flag is raised before StayOnPage
            // is read.
            checkOnLeave();

            // A true StayOnPage cancels the navigation. The flag is reset and the leave flags
            // cleared so the next click starts fresh.
            if ((Application.Current as App).opl.StayOnPage)
            {
                (Application.Current as App).opl.StayOnPage = false;
                resetLeaveAlerts();
                return;
            }
            goToPage("DirectPlay.xaml");
        }

        private void btn2Menu_Click(object sender, RoutedEventArgs e)
        {
            checkOnLeave();

            if ((Application.Current as App).opl.StayOnPage)
            {
                (Application.Current as App).opl.StayOnPage = false;
                resetLeaveAlerts();
                return;
            }
            goToPage("Sequences.xaml");

            // The leave flags are cleared once the Navigate call has returned, in the same way for
            // the Programs, Setup and Translate buttons.
            resetLeaveAlerts();
        }

        private void btn3Menu_Click(object sender, RoutedEventArgs e)
        {
            checkOnLeave();

            if ((Application.Current as App).opl.StayOnPage)
            {
                (Application.Current as App).opl.StayOnPage = false;
                resetLeaveAlerts();
                return;
            }
            goToPage("Programs.xaml");

            resetLeaveAlerts();
        }

        private void btn4Menu_Click(object sender, RoutedEventArgs e)
        {
            checkOnLeave();

            if ((Application.Current as App).opl.StayOnPage)
            {
                (Application.Current as App).opl.StayOnPage = false;
                resetLeaveAlerts();
                return;
            }
            goToPage("Setup.xaml");

            resetLeaveAlerts();
        }

        private void btn5Menu_Click(object sender, RoutedEventArgs e)
        {
            checkOnLeave();

            if ((Application.Current as App).opl.StayOnPage)
            {
                (Application.Current as App).opl.StayOnPage = false;
                resetLeaveAlerts();
                return;
            }
            goToPage("Translate.xaml");

            resetLeaveAlerts();
        }

        private void btn6Menu_Click(object sender, RoutedEventArgs e)
        {
            checkOnLeave();

            if ((Application.Current as App).opl.StayOnPage)
            {
                (Application.Current as App).opl.StayOnPage = false;
                resetLeaveAlerts();
                return;
            }

            // The title shows the loading text while Board.xaml is requested, and is set back to
            // RenriRio once goToPage and resetLeaveAlerts return.
            string text = Properties.Resources.strLoadingBoard;
            this.Title = text;

            goToPage("Board.xaml");

            resetLeaveAlerts();

            string text2 = "RenriRio";
            this.Title = text2;
        }

        private void mainWindow_KeyDown(object sender, KeyEventArgs e)
        {

        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Environment.Exit ends the whole process with exit code 0 as soon as closing starts,
            // so no other window or thread keeps it running. base.OnClosing is not called.
            Environment.Exit(0);
        }

        private void contextUIBoard_Click(object sender, RoutedEventArgs e)
        {
            // UIBoard changes only when exactly one board is selected. With zero or several
            // selected, a message is shown and nothing is changed.
            if (lbxActive.SelectedItems.Count == 0)
            {
                MessageBox.Show("Var god välj en tavla.");
                return;
            }
            else if (lbxActive.SelectedItems.Count > 1)
            {
                MessageBox.Show("Var god välj EN (1) tavla.");
                return;
            }

            BoardInfo BoardInfo = (BoardInfo)lbxActive.SelectedItem;

            (Application.Current as App).ps.UIBoard = BoardInfo;
        }

    }

    /// <summary>
    /// Constructing a ChildWindow runs the whole MainWindow constructor, including settings, board
    /// and sequence loading, and the ps subscription.
    /// </summary>
    class ChildWindow : MainWindow
    {
        internal void Display()
        {
        }
    }

}
