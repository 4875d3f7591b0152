/*
 * Code-behind for a WPF page that shows the current culture's month and day names in editable text
 * boxes, lets the user choose full or abbreviated forms, and sends the edited names to boards as a
 * single command. A click on the update button packs the twelve month texts and seven day texts
 * through CommandBuilder and hands the bytes to a BackgroundWorker. The worker sends them to the
 * application's selected boards, or to all active boards when none are selected, over TCP or a
 * serial port. Its completion handler turns the per-board outcomes into a feedback line. The page
 * also fills a language combo box and saves a new language choice through SettingsManager, using
 * the startUp flag so that the initial selection is not treated as a user change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Threading;
using System.IO;

namespace RenriRio
{
    /// <summary>
    /// Interaction logic for Translate.xaml
    /// </summary>
    public partial class Translate : Page
    {
        /// <summary>
        /// Brushes built once by colors() in the constructor; selected is parsed from an ARGB hex
        /// string.
        /// </summary>
        private SolidColorBrush selected;
        private SolidColorBrush white;
        private SolidColorBrush black;

        /// <summary>
        /// Serial sender shared by every serial send from the background worker, so one instance
        /// serves all boards in a run.
        /// </summary>
        private PortHandler portHand = new PortHandler();
        private List<BoardInfo> selectedBoards;

        private List<Button> rctButtons;

        /// <summary>
        /// Worker that sends the encoded names to each target board off the UI thread; its result
        /// is a List&lt;bool&gt; with one entry per board.
        /// </summary>
        private BackgroundWorker TNConnectAndSend;
        private BackgroundWorker bwTcpConnection;

        /// <summary>
        /// Guards cbxLanguage_SelectionChanged while languages() sets the initial selection, so
        /// that setup neither saves a setting nor shows the message box.
        /// </summary>
        private Boolean startUp;

        public Translate()
        {
            InitializeComponent();
            rctButtons = new List<Button>();

            colors();

            TNConnectAndSend = new BackgroundWorker();
            TNConnectAndSend.DoWork += new DoWorkEventHandler(TNConnectAndSend_DoWork);
            TNConnectAndSend.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TNConnectAndSend_WorkCompleted);
            TNConnectAndSend.WorkerReportsProgress = true;

            selectedBoards = new List<BoardInfo>();


            bwTcpConnection = new BackgroundWorker();
            

            // Called directly with placeholder arguments so the month and day boxes hold the
            // culture's names before the user touches the check boxes.
            btnTranslateMonth(new object(), new RoutedEventArgs());
            btnTranslateDay(new object(), new RoutedEventArgs());

            // Must be set before languages(), because setting SelectedIndex there raises
            // SelectionChanged.
            startUp = true;
            languages();
            
       }

        private void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void TNConnectAndSend_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the byte list built by btnUpdateBoardSet.
            List<byte> raw = (List<byte>)e.Argument;

            List<bool> results = new List<bool>();
            // Explicitly selected boards take priority; with none selected, the names go to every
            // active board.
            if ((Application.Current as App).ps.SelectedBoards.Count > 0)
            {

                foreach (BoardInfo board in (Application.Current as App).ps.SelectedBoards) //connect to each ip and send
                {
                    // Connection true means TCP; each TCP send opens, sends and closes before the
                    // next board, so boards are reached one at a time in list order.
                    if (board.Connection)
                    {//tcp
                        results.Add(TcpHandler.connectAndSend(board.IpNr, board.Port, raw));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {//serial
                        // The out text from the serial send is not read; only the boolean outcome
                        // is kept.
                        string ret = "f";
                        results.Add(portHand.openAndSend(board.ComPort, board.Baud, board.Data, board.Stop, board.Parity, raw, out ret));
                    }
                }
            }
            else
            {
                for (int i = 0; i < (Application.Current as App).ps.ActiveBoards.Count(); i++)
                {
                    if ((Application.Current as App).ps.ActiveBoards[i].Connection)
                    {//tcp
                        results.Add(TcpHandler.connectAndSend((Application.Current as App).ps.ActiveBoards[i].IpNr, (Application.Current as App).ps.ActiveBoards[i].Port, raw));
                        TcpHandler.CloseConnection();
                    }
                    else
                    {//serial
                        string ret = "f";
                        results.Add(portHand.openAndSend((Application.Current as App).ps.ActiveBoards[i].ComPort, (Application.Current as App).ps.ActiveBoards[i].Baud, (Application.Current as App).ps.ActiveBoards[i].Data, (Application.Current as App).ps.ActiveBoards[i].Stop, (Application.Current as App).ps.ActiveBoards[i].Parity, raw, out ret));
                    }
                }
            }

            // Results stay in the same order as the board list, which the completion handler
            // relies on.
            e.Result = results;
        }

        /// <summary>
        /// Runs on the thread that started the worker (the UI thread here), so it can write to
        /// txtFeedback directly.
        /// </summary>
        private void TNConnectAndSend_WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            List<bool> results = (List<bool>)e.Result;
                string successNames = String.Empty, failNames = String.Empty;
                int i = 0;
                foreach (var success in results)
                {
                    if (success)
                    {
                        // The board list is chosen again by the same rule as in DoWork, and result
                        // i is paired with board i, so these lists must keep their contents while
                        // the worker runs.
                        if ((Application.Current as App).ps.SelectedBoards.Count == 0)
                            successNames = successNames + (Application.Current as App).ps.ActiveBoards[i].Name + ", ";
                        else
                            successNames = successNames + (Application.Current as App).ps.SelectedBoards[i].Name + ", ";
                    }
                    else
                    {
                        if ((Application.Current as App).ps.SelectedBoards.Count == 0)
                            failNames = failNames + (Application.Current as App).ps.ActiveBoards[i].Name + ", ";
                        else
                            failNames = failNames + (Application.Current as App).ps.SelectedBoards[i].Name + ", ";

                    }
                    i++;
                }
                // Drops the trailing ", ", for example "A, B, " becomes "A, B".
                if (successNames.Length > 0)
                    successNames = successNames.Remove(successNames.Length - 2);
                if (failNames.Length > 0)
                    failNames = failNames.Remove(failNames.Length - 2);
                string feedback = string.Empty;
                // A mix of outcomes gives two lines, success first. All successes give only the
                // success line. Anything else, including an empty result list, gives the failure
                // line, which can then have no names.
                if (results.Contains(false) && results.Contains(true))
                    feedback = Properties.Resources.strPlaySucceeded + " " + successNames + "." + Environment.NewLine + Properties.Resources.strPlayFailed + " " + failNames + ".";
                else if (results.Contains(true))
                    feedback = Properties.Resources.strPlaySucceeded + " " + successNames + ".";
                else
                    feedback = Properties.Resources.strPlayFailed + " " + failNames + ".";
                userFeedback(feedback);
        }

        private void userFeedback(string feedback)
        {
            txtFeedback.Text = feedback;
        }

        /// <summary>
        /// Fills the twelve month boxes from CurrentCulture: abbreviated names only when
        /// CheckedMonth is checked, full names when it is unchecked or indeterminate.
        /// </summary>
        private void btnTranslateMonth(Object sender, RoutedEventArgs e)
        {
            // MonthNames is zero-based, so months[0] is the first month; GetAbbreviatedMonthName
            // below is one-based.
            string[] months = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
            if (CheckedMonth.IsChecked.HasValue)
            {
                if (CheckedMonth.IsChecked.Value)
                {
                    january.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(1);
                    february.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(2);
                    march.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(3);
                    april.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(4);
                    may.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(5);
                    june.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(6);
                    july.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(7);
                    august.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(8);
                    september.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(9);
                    october.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(10);
                    november.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(11);
                    decemeber.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(12);
                }
                else
                {
                    january.Text = months[0];
                    february.Text = months[1];
                    march.Text = months[2];
                    april.Text = months[3];
                    may.Text = months[4];
                    june.Text = months[5];
                    july.Text = months[6];
                    august.Text = months[7];
                    september.Text = months[8];
                    october.Text = months[9];
                    november.Text = months[10];
                    decemeber.Text = months[11];
                }
            }
            else
            {
                january.Text = months[0];
                february.Text = months[1];
                march.Text = months[2];
                april.Text = months[3];
                may.Text = months[4];
                june.Text = months[5];
                july.Text = months[6];
                august.Text = months[7];
                september.Text = months[8];
                october.Text = months[9];
                november.Text = months[10];
                decemeber.Text = months[11];
            }
        }


        /// <summary>
        /// Fills the seven day boxes Monday first, abbreviated only when CheckedDay is checked,
        /// otherwise full names.
        /// </summary>
        private void btnTranslateDay(Object sender, RoutedEventArgs e)
        {
            // DayNames follows the DayOfWeek order with Sunday at index 0, so Monday is days[1]
            // and Sunday, shown last, is days[0].
            string[] days = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
            if (CheckedDay.IsChecked.HasValue)
            {
                if (CheckedDay.IsChecked.Value)
                {
                    monday.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(DayOfWeek.Monday);
                    tuesday.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(DayOfWeek.Tuesday);
                    wednesday.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(DayOfWeek.Wednesday);
                    thursday.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(DayOfWeek.Thursday);
                    friday.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(DayOfWeek.Friday);
                    saturday.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(DayOfWeek.Saturday);
                    sunday.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(DayOfWeek.Sunday);
                }
                else
                {
                    monday.Text = days[1];
                    tuesday.Text = days[2];
                    wednesday.Text = days[3];
                    thursday.Text = days[4];
                    friday.Text = days[5];
                    saturday.Text = days[6];
                    sunday.Text = days[0];
                }
            }
            else
            {
                monday.Text = days[1];
                tuesday.Text = days[2];
                wednesday.Text = days[3];
                thursday.Text = days[4];
                friday.Text = days[5];
                saturday.Text = days[6];
                sunday.Text = days[0];
            }
        }

        private void btnUpdateBoardSet(Object sender, RoutedEventArgs e)
        {            
            // Whatever the user typed is sent, in Monday-to-Sunday and January-to-December order,
            // not the culture's original names.
            string[] days = {monday.Text, tuesday.Text, wednesday.Text, thursday.Text, friday.Text, saturday.Text, sunday.Text}; 
            string[] months = {january.Text, february.Text, march.Text, april.Text, may.Text, june.Text, july.Text, august.Text, september.Text, october.Text, november.Text, decemeber.Text};
           
            List<byte> raw = new List<byte>();
            raw.AddRange((CommandBuilder.getTNcommand(months, days)));
            // A click made while a send is still running is ignored, with no feedback.
            if (!TNConnectAndSend.IsBusy)
                TNConnectAndSend.RunWorkerAsync(raw);
        }

        private void cbxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the selection changes caused by setup in languages().
            if (!startUp)
            {
                if (cbxLanguage.SelectedIndex != -1)
                {
                    Language l = (Language)cbxLanguage.SelectedItem;

                    // The culture code is picked from the item's native title. Four titles are
                    // handled, both capitalized and lower-case; a title matching none of them
                    // saves nothing but still shows the message box.
                    if (l.Title == "Svenska" || l.Title == "svenska")
                        setLanguage("sv-SE");
                    if (l.Title == "English" || l.Title == "english")
                        setLanguage("en-US");
                    if (l.Title == "Nederlands" || l.Title == "nederlands")
                        setLanguage("nl-BE");
                    if (l.Title == "Français" || l.Title == "français")
                        setLanguage("fr-FR");

                    MessageBox.Show(Properties.Resources.strLanguageChanged1 + Environment.NewLine+ Properties.Resources.strLanguageChanged2, Properties.Resources.strInstruction, MessageBoxButton.OK,MessageBoxImage.Asterisk);
                }
            }
        }

        private void setLanguage(string value)
        {
            // Saves the culture code as the only entry of the settings list.
            SettingsManager.saveSettings(new List<string>(new string[] { value }));
        }
       

        /// <summary>
        /// Builds Language entries by scanning file names. A name containing "Resources." but not
        /// "Designer" counts when the text from "Resources." on is longer than 14 characters, which
        /// excludes the default "Resources.resx" (exactly 14). The five characters after the
        /// 10-character "Resources." prefix become the code: "Resources.sv-SE.resx" gives "sv-SE".
        /// </summary>
        private List<Language> createLanguagesList()
        {   
            string[] dirFiles = Directory.GetFiles("/RenriRio;component/Properties");
            string[] imgFiles = Directory.GetFiles("/RenriRio;component/img/");
            string containString = "Resources.";
          
            List<Language> languageList = new List<Language>();
            foreach (var item in dirFiles)
            {
                if (item.Contains(containString) && !item.Contains("Designer"))
                {
                    string tmp = item.Substring(item.IndexOf(containString));
                    if (tmp.Length > 14) //language file exept default not translatede
                    {
                        Language l = new Language();
                        l.Short = item.Substring(item.IndexOf(containString) + 10, 5);
                        CultureInfo cvrt = CultureInfo.GetCultureInfo(l.Short);
                        // The title is the native name of the neutral culture, either this culture
                        // or its parent when the code names a specific culture.
                        if (cvrt.IsNeutralCulture) l.Title = cvrt.NativeName;
                        else l.Title = cvrt.Parent.NativeName;
                        // If several images contain the code, the last one found wins; with none,
                        // a default icon is used.
                        foreach (var item2 in imgFiles)
                            if (item2.Contains(l.Short)) l.Icon = "/RenriRio;component/img/" + item2.Substring(item2.IndexOf(l.Short));
                        if (l.Icon == null)
                            l.Icon = "/RenriRio;component/img/def.png";
                        languageList.Add(l);
                    }
                }
            }
            return languageList;
        }

        /// <summary>
        /// Fills the combo box with a fixed set of three cultures, then selects the entry whose
        /// code equals the saved language setting.
        /// </summary>
        private void languages()
        {
            List<Language> allLanguages = new List<Language>();

            Language l1 = new Language();
            l1.Short = "en-US";
            l1.Icon = "/RenriRio;component/img/en-US.png";
            CultureInfo cvrt1 = CultureInfo.GetCultureInfo(l1.Short);
            if (cvrt1.IsNeutralCulture) l1.Title = cvrt1.NativeName;
            else l1.Title = cvrt1.Parent.NativeName;

            Language l2 = new Language();
            l2.Short = "sv-SE";
            l2.Icon = "/RenriRio;component/img/sv-SE.png";
            CultureInfo cvrt2 = CultureInfo.GetCultureInfo(l2.Short);
            if (cvrt2.IsNeutralCulture) l2.Title = cvrt2.NativeName;
            else l2.Title = cvrt2.Parent.NativeName;

            Language l3 = new Language();
            l3.Short = "nl-BE";
            l3.Icon = "/RenriRio;component/img/nl-BE.png";
            CultureInfo cvrt3 = CultureInfo.GetCultureInfo(l3.Short);
            if (cvrt3.IsNeutralCulture) l3.Title = cvrt3.NativeName;
            else l3.Title = cvrt3.Parent.NativeName;

            allLanguages.Add(l1);
            allLanguages.Add(l2);
            allLanguages.Add(l3);     

            cbxLanguage.ItemsSource = allLanguages;

            SettingsManager.loadLanguageSetting();
            int j = 0;
            foreach (Language l in allLanguages)
            {
                // If no entry matches the saved code, SelectedIndex keeps its current value.
                if (l.Short == SettingsManager.getLanguageSetting())
                    cbxLanguage.SelectedIndex = j;
                j++;
            }

            // From here on, selection changes come from the user and are saved.
            startUp = false;
        }

        private void colors()
        {
            selected = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF00AD31");
            white = Brushes.White;
            black = Brushes.Black;
        }


    }
}
