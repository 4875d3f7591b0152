/*
 * Edits sequences of pictures (views) of up to eight text rows, saves them, binds them to F1–F12
 * hot keys and sends them to connected boards. The page keeps one working copy, tempSequence,
 * whose picture list tempPictures is edited one picture at a time. updateTempSequence copies the
 * eight row boxes back into tempPictures[pictureIndex], so every navigation or save step calls it
 * before the screen changes. Stored sequences live in yourSequences, which is written through
 * SequenceManager, reloaded and rebound after each change. Board data from the App (rows, columns,
 * fonts, macros, logos) drives which rows show, how row width is measured and which buttons are
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using RenriRio.Properties;

namespace RenriRio
{
    public partial class Sequences : Page
    {
        #region FIELDS

        /// <summary>
        /// One-based number of the row text box that last got focus, set by rowTextBoxes_Enter; 0
        /// means no row has been chosen yet, which insertThis and createFormatting treat as
        /// "nowhere to insert".
        /// </summary>
        private int activeTxtBox;
        /// <summary>
        /// Index in yourSequences that was being edited when the list selection changed; it is
        /// compared for unsaved changes before the switch.
        /// </summary>
        private int oldIndex;
        /// <summary>
        /// Index the list box is moving to, kept in a field because setting SelectedIndex again
        /// re-raises the selection event.
        /// </summary>
        private int newIndex;
        /// <summary>
        /// Index of the stored sequence being edited, or -1 when the editor holds a new, unsaved
        /// sequence; haveUnsavedChanges and isNameAvailable branch on the -1 case.
        /// </summary>
        private int sequenceIndex;
        /// <summary>
        /// One-based number of the shown picture, always pictureIndex + 1 after showPicture; the
        /// navigation and pagination logic reads this value.
        /// </summary>
        private int activePic;
        /// <summary>
        /// Zero-based index into tempPictures of the shown picture; updateTempSequence writes the
        /// screen back to this slot.
        /// </summary>
        private int pictureIndex;
        private int totPics;
        /// <summary>
        /// Picture index last chosen by a pagination button or new-picture insert;
        /// btnNewPicture_Click appends instead of inserting only while this is 0 and one picture
        /// exists.
        /// </summary>
        private int showNum;
        /// <summary>
        /// Set while code changes the list selection itself, so lbxYourSequences_SelChanged skips
        /// the unsaved-changes prompt and the reload.
        /// </summary>
        private bool skipChangeCheck;
        /// <summary>
        /// Working copy under edit; its picture list is the same list object as tempPictures after
        /// showSequence or loadEmptySequence.
        /// </summary>
        private Sequence tempSequence;
        /// <summary>
        /// Stored sequences in list order; list box rows and F-key combo items share this order, so
        /// their indexes point into this list.
        /// </summary>
        private List<Sequence> yourSequences;

        /// <summary>
        /// The lists below gather the numbered XAML controls so rows, F keys and pages can be
        /// reached by index instead of by name.
        /// </summary>
        private List<StackPanel> rowStackPanels = new List<StackPanel>();
        private List<TextBox> rowTextBoxes = new List<TextBox>();
        private List<ComboBox> rowFontBoxes = new List<ComboBox>();
        private List<Border> txtBorders = new List<Border>();
        private List<Button> RowSendButtons = new List<Button>();
        private List<ComboBox> fComboBoxes = new List<ComboBox>();
        private List<Button> fButtons = new List<Button>();
        private List<Button> logoButtons = new List<Button>();
        private List<Button> paginationButtons = new List<Button>();
        /// <summary>
        /// Picture duration text saved on focus, restored if the box is left empty.
        /// </summary>
        private string oldNum = string.Empty;
        /// <summary>
        /// Sequence name saved on focus, restored if the name box is left empty.
        /// </summary>
        private string oldText = string.Empty;
        private List<string> savedTexts = new List<string>();
        private List<Picture> tempPictures = new List<Picture>();
        private List<Row> tempRows = new List<Row>();
        private List<ProgressBar> rowProgressBar = new List<ProgressBar>();
        private ObservableCollection<Macro> currentMacros = new ObservableCollection<Macro>();
        private List<Macro> currentLogos = new List<Macro>();
        private PortHandler portHand = new PortHandler();
        private static List<string> SeqTexts = new List<string>();

        #endregion
        #region SOME USEFUL LISTS

        /// <summary>
        /// Fills the control lists in row or key order; index i in rowStackPanels, rowTextBoxes,
        /// txtBorders, rowProgressBar and rowFontBoxes all refer to row i + 1, and
        /// paginationButtons[i] opens picture index i.
        /// </summary>
        private void makeConvenientLists()
        {
            rowStackPanels.Add(row1Sp);
            rowStackPanels.Add(row2Sp);
            rowStackPanels.Add(row3Sp);
            rowStackPanels.Add(row4Sp);
            rowStackPanels.Add(row5Sp);
            rowStackPanels.Add(row6Sp);
            rowStackPanels.Add(row7Sp);
            rowStackPanels.Add(row8Sp);

            rowTextBoxes.Add(txtBox1);
            rowTextBoxes.Add(txtBox2);
            rowTextBoxes.Add(txtBox3);
            rowTextBoxes.Add(txtBox4);
            rowTextBoxes.Add(txtBox5);
            rowTextBoxes.Add(txtBox6);
            rowTextBoxes.Add(txtBox7);
            rowTextBoxes.Add(txtBox8);

            txtBorders.Add(brdTxt1);
            txtBorders.Add(brdTxt2);
            txtBorders.Add(brdTxt3);
            txtBorders.Add(brdTxt4);
            txtBorders.Add(brdTxt5);
            txtBorders.Add(brdTxt6);
            txtBorders.Add(brdTxt7);
            txtBorders.Add(brdTxt8);

            rowProgressBar.Add(pb1);
            rowProgressBar.Add(pb2);
            rowProgressBar.Add(pb3);
            rowProgressBar.Add(pb4);
            rowProgressBar.Add(pb5);
            rowProgressBar.Add(pb6);
            rowProgressBar.Add(pb7);
            rowProgressBar.Add(pb8);

            fComboBoxes.Add(cbxF1);
            fComboBoxes.Add(cbxF2);
            fComboBoxes.Add(cbxF3);
            fComboBoxes.Add(cbxF4);
            fComboBoxes.Add(cbxF5);
            fComboBoxes.Add(cbxF6);
            fComboBoxes.Add(cbxF7);
            fComboBoxes.Add(cbxF8);
            fComboBoxes.Add(cbxF9);
            fComboBoxes.Add(cbxF10);
            fComboBoxes.Add(cbxF11);
            fComboBoxes.Add(cbxF12);

            rowFontBoxes.Add(comboFont1);
            rowFontBoxes.Add(comboFont2);
            rowFontBoxes.Add(comboFont3);
            rowFontBoxes.Add(comboFont4);
            rowFontBoxes.Add(comboFont5);
            rowFontBoxes.Add(comboFont6);
            rowFontBoxes.Add(comboFont7);
            rowFontBoxes.Add(comboFont8);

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

            logoButtons.Add(btnSym1);
            logoButtons.Add(btnSym2);
            logoButtons.Add(btnSym3);
            logoButtons.Add(btnSym4);
            logoButtons.Add(btnSym5);
            logoButtons.Add(btnSym6);
            logoButtons.Add(btnSym7);
            logoButtons.Add(btnSym8);

            paginationButtons.Add(btnPic0);
            paginationButtons.Add(btnPic1);
            paginationButtons.Add(btnPic2);
            paginationButtons.Add(btnPic3);
            paginationButtons.Add(btnPic4);
            paginationButtons.Add(btnPic5);
            paginationButtons.Add(btnPic6);
            paginationButtons.Add(btnPic7);
            paginationButtons.Add(btnPic8);
            paginationButtons.Add(btnPic9);
            paginationButtons.Add(btnPic10);
            paginationButtons.Add(btnPic11);
            paginationButtons.Add(btnPic12);
            paginationButtons.Add(btnPic13);
            paginationButtons.Add(btnPic14);
            paginationButtons.Add(btnPic15);
            paginationButtons.Add(btnPic16);
            paginationButtons.Add(btnPic17);
            paginationButtons.Add(btnPic18);
            paginationButtons.Add(btnPic19);
            paginationButtons.Add(btnPic20);
            paginationButtons.Add(btnPic21);
            paginationButtons.Add(btnPic22);
            paginationButtons.Add(btnPic23);
            paginationButtons.Add(btnPic24);
            paginationButtons.Add(btnPic25);
            paginationButtons.Add(btnPic26);
            paginationButtons.Add(btnPic27);
            paginationButtons.Add(btnPic28);
            paginationButtons.Add(btnPic29);
            paginationButtons.Add(btnPic30);
            paginationButtons.Add(btnPic31);
            paginationButtons.Add(btnPic32);
            paginationButtons.Add(btnPic33);
            paginationButtons.Add(btnPic34);
            paginationButtons.Add(btnPic35);
            paginationButtons.Add(btnPic36);
            paginationButtons.Add(btnPic37);
            paginationButtons.Add(btnPic38);
            paginationButtons.Add(btnPic39);
            paginationButtons.Add(btnPic40);
        }
        #endregion
        #region CONSTRUCTOR



        /// <summary>
        /// Setup order matters: the control lists must exist before any method indexes them,
        /// editing stays disabled until a board with macros is known, and hot-key labels are loaded
        /// after yourSequences is filled.
        /// </summary>
        public Sequences()
        {

            InitializeComponent();
            makeConvenientLists();
            buttonControl(false);

            (Application.Current as App).ps.PropertyChanged += ps_PropertyChanged;

            // No board, or a board without macros, leaves a notice in the feedback line and the
            // editing controls disabled.
            if ((Application.Current as App).ps.UIBoard == null || (Application.Current as App).ps.UIBoard.Macros == null)
                txtFeedback.Text = Properties.Resources.strNoActiveBoards;

            if ((Application.Current as App).ps.UIBoard != null)
            {
                setupRowsInUse((Application.Current as App).ps.UIBoard.Trows);
                if ((Application.Current as App).ps.UIBoard.Macros != null)
                {
                    populateMacroList();
                    buttonControl(true);
                }
                if ((Application.Current as App).ps.UIBoard.Logos != null)
                {
                    populateLogos();
                }
            }

            // Every row box reports focus so inserts and formatting know which row to target.
            foreach (var txtBox in rowTextBoxes)
                txtBox.GotFocus += new RoutedEventHandler(rowTextBoxes_Enter);

            // Start as an unsaved new sequence; loadEmptySequence sets this again at the end.
            sequenceIndex = -1;

            loadSequences();
            showSequences();
            loadEmptySequence();
            loadSavedTexts();
            loadHotKeys();
        }

        #endregion
        #region EVENT HANDLING

        /// <summary>
        /// The page listens to the opl notifier only while loaded, so an unloaded page never
        /// answers a leaving request.
        /// </summary>
        void userControlLoaded(object sender, RoutedEventArgs e) { (Application.Current as App).opl.PropertyChanged += opl_PropertyChanged; }

        void userControlUnloaded(object sender, RoutedEventArgs e) { (Application.Current as App).opl.PropertyChanged -= opl_PropertyChanged; }

        /// <summary>
        /// When the app signals that it is leaving this page and edits are unsaved, answering No to
        /// the ignore-changes question sets StayOnPage so navigation is held back; the save prompt
        /// is not offered here.
        /// </summary>
        void opl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "leavingSequences")
            {
                if (haveUnsavedChanges(sequenceIndex))
                {
                    string text = Properties.Resources.strSaveSequenceChanges + tempSequence.getName() + " -?";
                    if (MessageBox.Show(Properties.Resources.strIgnoreChanges, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        (Application.Current as App).opl.StayOnPage = true;
                }
            }
        }

        /// <summary>
        /// Handles the event when the user has connected to a display and can come to this page.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void ps_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on the shared board state refreshes macros and logos (only when
            // non-empty), the visible rows and enables the buttons.
            if ((Application.Current as App).ps.UIBoard != null)
            {
                if ((Application.Current as App).ps.UIBoard.Macros != null && (Application.Current as App).ps.UIBoard.Macros.Count > 0)
                    populateMacroList();

                if ((Application.Current as App).ps.UIBoard.Logos != null && (Application.Current as App).ps.UIBoard.Logos.Count > 0)
                    populateLogos();

                setupRowsInUse((Application.Current as App).ps.UIBoard.Trows);
            }

            buttonControl(true);
        }

        private void populateMacroList()
        {
            // The macro list is shown in reverse of the board's order.
            currentMacros = new ObservableCollection<Macro>((Application.Current as App).ps.UIBoard.Macros);
            MacroBox.ItemsSource = currentMacros.Reverse();
        }

        private void populateLogos()
        {
            // Logos are sorted by title and each title becomes the caption of the logo button at
            // the same index; symbol_Click later finds the logo again by that caption.
            currentLogos = (Application.Current as App).ps.UIBoard.Logos;
            currentLogos = currentLogos.OrderBy(el => el.Title).ToList();

            for (int i = 0; i < currentLogos.Count(); i++)
                logoButtons[i].Content = currentLogos[i].Title;
        }

        /// <summary>
        /// Collapses all eight rows and shows the first showThisManyRows; each row's progress bar
        /// gets the board's column count as both maximum and value, so a full bar means the whole
        /// row is still free. Every row's font box is reset to the saved default font.
        /// </summary>
        private void setupRowsInUse(int showThisManyRows)
        {
            foreach (StackPanel sp in rowStackPanels)
                sp.Visibility = Visibility.Collapsed;

            for (int i = 0; i < showThisManyRows; i++)
            {
                rowStackPanels[i].Visibility = Visibility.Visible;
                rowProgressBar[i].Maximum = (Application.Current as App).ps.UIBoard.Columns;
                rowProgressBar[i].Value = (Application.Current as App).ps.UIBoard.Columns;
            }

            foreach (ComboBox fontBox in rowFontBoxes)
                fontBox.SelectedValue = Properties.Settings.Default.Font;
        }

        private void loadSequences()
        {
            // The new list is replaced at once by what SequenceManager returns.
            yourSequences = new List<Sequence>();
            yourSequences = SequenceManager.getSequences();
        }

        /// <summary>
        /// Resets the editor to a new sequence of one picture with eight empty rows and duration 5,
        /// and deselects the list. Row arguments follow updateTempSequence's order (alignment,
        /// font, text), so 1 and 0 mean left-aligned radio choice and no font index.
        /// </summary>
        private void loadEmptySequence()
        {
            lbxYourSequences.SelectedIndex = -1;
            tempSequence = new Sequence(Properties.Resources.strNewSequence);
            tempPictures.Clear();
            tempRows.Clear();

            foreach (TextBox txtBox in rowTextBoxes)
                txtBox.Clear();

            txtSeqName.Text = Properties.Resources.strNewSequence;

            List<Row> rows = new List<Row>();
            foreach (TextBox txtBox in rowTextBoxes)
            {
                string text = "";
                Row row = new Row(1, 0, text);
                rows.Add(row);
            }

            Picture picture = new Picture(5, rows);
            tempPictures.Add(picture);
            tempSequence.setPictures(tempPictures);
            // Shown before sequenceIndex is reset; showPicture does not read sequenceIndex.
            showPicture(0);
            sequenceIndex = -1;
        }

        /// <summary>
        /// Reloads stored sequences from SequenceManager, rebinds the list box (clearing
        /// ItemsSource first forces WPF to redraw a plain List) and refills every F-key combo with
        /// the names in the same order, so a combo's SelectedIndex is an index into yourSequences.
        /// Refilling also clears each combo's selection.
        /// </summary>
        private void showSequences()
        {
            SequenceManager.loadSequences();
            yourSequences = new List<Sequence>(SequenceManager.getSequences().Select(x => new Sequence(x)).ToList());
            lbxYourSequences.ItemsSource = null;
            lbxYourSequences.ItemsSource = yourSequences;

            foreach (ComboBox cbx in fComboBoxes)
            {
                cbx.Items.Clear();
                foreach (Sequence seq in yourSequences)
                {
                    System.Windows.Controls.ComboBoxItem item = new System.Windows.Controls.ComboBoxItem();
                    item.Content = seq.getName();
                    cbx.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// A hot key of 1–12 labels fButtons[hotKey - 1] with the sequence name; 0 means no key.
        /// </summary>
        private void loadHotKeys()
        {
            foreach (Sequence seq in yourSequences)
            {
                int hotKey = seq.getHotKey();
                if (hotKey > 0)
                    fButtons[hotKey - 1].Content = seq.getName();
            }
        }

        /// <summary>
        /// Folds the screen into tempSequence first, then compares. For a new sequence (-1) any
        /// non-empty row text counts as a change. For a stored one it compares name, each picture's
        /// duration and each row's text, font and alignment by position; having more pictures than
        /// the stored copy raises ArgumentOutOfRangeException, which is answered as a change.
        /// </summary>
        private bool haveUnsavedChanges(int index)
        {
            bool changed = false;
            updateTempSequence();

            if (index == -1)
            {
                foreach (Picture pic in tempSequence.getPictures())
                    foreach (Row row in pic.getRows())
                        if (row.getText() != "")
                            changed = true;
            }
            else
            {
                Sequence saved = yourSequences[index];
                if (saved.getName() != tempSequence.getName())
                    changed = true;

                int picIndex = 0;
                foreach (Picture pic in tempSequence.getPictures())
                {
                    try
                    {
                        if (saved.getPictures()[picIndex].getPicDuration() != pic.getPicDuration())
                            changed = true;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        return true;
                    }

                    int rowIndex = 0;
                    foreach (Row row in pic.getRows())
                    {
                        Row savedRow = saved.getPictures()[picIndex].getRows()[rowIndex];
                        if (row.getText() != savedRow.getText())
                            changed = true;
                        else if (row.getFont() != savedRow.getFont())
                            changed = true;
                        else if (row.getAlignment() != savedRow.getAlignment())
                            changed = true;
                        rowIndex++;
                    }
                    picIndex++;
                }
            }
            return changed;
        }

        /// <summary>
        /// Setting SelectedIndex inside the handler re-raises it, so skipChangeCheck makes the
        /// nested call do nothing. If the user wants to save and save() fails, the selection switch
        /// stops and the old sequence stays in the editor.
        /// </summary>
        private void lbxYourSequences_SelChanged(object sender, RoutedEventArgs e)
        {
            if (lbxYourSequences.SelectedIndex == -1)
                return;

            if (!skipChangeCheck)
            {
                oldIndex = sequenceIndex;
                newIndex = lbxYourSequences.SelectedIndex;

                if (haveUnsavedChanges(oldIndex)
                    && MessageBox.Show(Properties.Resources.strSaveChanges, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes
                    && !save())
                    return;

                sequenceIndex = newIndex;
                skipChangeCheck = true;
                lbxYourSequences.SelectedIndex = newIndex;
                // The editor works on a Sequence built from the stored entry, so edits are only
                // compared and written back through save().
                tempSequence = new Sequence(yourSequences[sequenceIndex]);
                showSequence();
                skipChangeCheck = false;
            }
        }

        /// <summary>
        /// Loads the chosen sequence's name and pictures and shows its first picture; nothing
        /// happens when the list has no selection.
        /// </summary>
        private void showSequence()
        {
            if (lbxYourSequences.SelectedIndex != -1)
            {
                txtSeqName.Text = tempSequence.getName();
                tempPictures = tempSequence.getPictures();
                showPicture(0);
            }
        }

        /// <summary>
        /// Sets both picture counters, then fills only as many row boxes as the picture has rows;
        /// pictures made by btnNewPicture_Click have three rows, so the caller clears the rest.
        /// Refreshes the counter label, navigation buttons, pagination highlight and layout in that
        /// order.
        /// </summary>
        private void showPicture(int index)
        {
            pictureIndex = index;
            activePic = index + 1;

            if (tempPictures.Count == 0)
            {
                MessageBox.Show(Properties.Resources.strSequenceDeleted);
                return;
            }

            tempRows = tempPictures[pictureIndex].getRows();

            for (int i = 0; i < tempRows.Count(); i++)
            {
                rowTextBoxes[i].Text = tempRows[i].getText();
                setAlignment(i, tempRows[i].getAlignment());
                setFont(i, tempRows[i].getFont());
            }
            txtBoxPicDuration.Text = Convert.ToString(tempPictures[pictureIndex].getPicDuration());

            printToPicCounter(pictureIndex + 1, tempPictures.Count());
            setVisibilityButtons();
            setBtnStyle();
            setMargin();
        }

        /// <summary>
        /// Font numbers 1–4 select entries 0–3 of the row's font combo; any other number leaves the
        /// selection as it was. checkFontSelection does the reverse mapping.
        /// </summary>
        private void setFont(int rowNr, int font)
        {
            foreach (object child in rowStackPanels[rowNr].Children)
            {
                if (child.GetType().ToString() == "System.Windows.Controls.ComboBox")
                {
                    ComboBox fontBox = (ComboBox)child;
                    if (font == 1)
                        fontBox.SelectedIndex = 0;
                    if (font == 2)
                        fontBox.SelectedIndex = 1;
                    if (font == 3)
                        fontBox.SelectedIndex = 2;
                    if (font == 4)
                        fontBox.SelectedIndex = 3;
                }
            }
        }

        /// <summary>
        /// Alignment codes map to the row's three radio buttons: 1 checks the first (handled by
        /// LeftText), 0 the second (CenterText) and 2 the third (RightText). getAlignment reads
        /// them back with the same mapping.
        /// </summary>
        private void setAlignment(int rowNr, int alignment)
        {
            switch (rowNr)
            {
                case 0:
                    if (alignment == 1) radioBtn1.IsChecked = true;
                    if (alignment == 0) radioBtn2.IsChecked = true;
                    if (alignment == 2) radioBtn3.IsChecked = true;
                    break;
                case 1:
                    if (alignment == 1) radioBtn4.IsChecked = true;
                    if (alignment == 0) radioBtn5.IsChecked = true;
                    if (alignment == 2) radioBtn6.IsChecked = true;
                    break;
                case 2:
                    if (alignment == 1) radioBtn7.IsChecked = true;
                    if (alignment == 0) radioBtn8.IsChecked = true;
                    if (alignment == 2) radioBtn9.IsChecked = true;
                    break;
                case 3:
                    if (alignment == 1) radioBtn10.IsChecked = true;
                    if (alignment == 0) radioBtn11.IsChecked = true;
                    if (alignment == 2) radioBtn12.IsChecked = true;
                    break;
                case 4:
                    if (alignment == 1) radioBtn13.IsChecked = true;
                    if (alignment == 0) radioBtn14.IsChecked = true;
                    if (alignment == 2) radioBtn15.IsChecked = true;
                    break;
                case 5:
                    if (alignment == 1) radioBtn16.IsChecked = true;
                    if (alignment == 0) radioBtn17.IsChecked = true;
                    if (alignment == 2) radioBtn18.IsChecked = true;
                    break;
                case 6:
                    if (alignment == 1) radioBtn19.IsChecked = true;
                    if (alignment == 0) radioBtn20.IsChecked = true;
                    if (alignment == 2) radioBtn21.IsChecked = true;
                    break;
                case 7:
                    if (alignment == 1) radioBtn22.IsChecked = true;
                    if (alignment == 0) radioBtn23.IsChecked = true;
                    if (alignment == 2) radioBtn24.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Starts a new sequence; with unsaved edits, answering No to the ignore-changes question
        /// tries to save first, and a failed save keeps the current edits on screen.
        /// </summary>
        private void btnNewSequence_Click(object sender, RoutedEventArgs e)
        {
            txtFeedback.Text = "";
            showNum = 0;

            if (haveUnsavedChanges(sequenceIndex)
                && MessageBox.Show(Properties.Resources.strIgnoreChanges, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No
                && !save())
                return;

            loadEmptySequence();
        }

        /// <summary>
        /// Next/last are hidden on the last picture and previous/first on the first; a single
        /// picture hides all four.
        /// </summary>
        private void setVisibilityButtons()
        {
            if (tempPictures.Count() == 1 || tempPictures.Count() == activePic)
            {
                btnNext.Visibility = Visibility.Hidden;
                btnLastPic.Visibility = Visibility.Hidden;
            }
            else
            {
                btnNext.Visibility = Visibility.Visible;
                btnLastPic.Visibility = Visibility.Visible;
            }

            if (tempPictures.Count() == 1 || activePic == 1)
            {
                btnPrevious.Visibility = Visibility.Hidden;
                btnFirstPic.Visibility = Visibility.Hidden;
            }
            else
            {
                btnPrevious.Visibility = Visibility.Visible;
                btnFirstPic.Visibility = Visibility.Visible;
            }

            showPaginationNumbers();
        }

        /// <summary>
        /// Up to seven pictures show one button each. With more, pictures 1–6 show buttons 0–5 plus
        /// a "more after" button; beyond that a window of five is shown, e.g. activePic 14 falls in
        /// the 12–16 range and setVisibility(11, 16) shows buttons 11–15. With over 40 pictures
        /// nothing but the hidden state is set past the first window.
        /// </summary>
        private void showPaginationNumbers()
        {
            hidePaginationButtons();

            if (tempPictures.Count <= 7)
            {
                btnPic0.Visibility = Visibility.Visible;
                for (int i = 0; i < tempPictures.Count; i++)
                    paginationButtons[i].Visibility = Visibility.Visible;
                return;
            }

            if (activePic <= 6)
            {
                for (int i = 0; i < 6; i++)
                    paginationButtons[i].Visibility = Visibility.Visible;
                btnPicsAfter.Visibility = Visibility.Visible;
                return;
            }

            if (tempPictures.Count > 40)
                return;

            if (activePic > 36)
                setVisibility(36, 40);
            else if (activePic > 31)
                setVisibility(31, 36);
            else if (activePic > 26)
                setVisibility(26, 31);
            else if (activePic > 21)
                setVisibility(21, 26);
            else if (activePic > 16)
                setVisibility(16, 21);
            else if (activePic > 11)
                setVisibility(11, 16);
            else
                setVisibility(6, 11);
        }

        /// <summary>
        /// Shows buttons start to stop-1, capped at the picture count, e.g. 28 pictures with
        /// setVisibility(26, 31) shows buttons 26 and 27 and no "after" button. The "before" button
        /// shows whenever the active picture lies past the first six.
        /// </summary>
        private void setVisibility(int start, int stop)
        {
            for (int i = start; i < Math.Min(stop, tempPictures.Count); i++)
                paginationButtons[i].Visibility = Visibility.Visible;

            if (tempPictures.Count > stop)
                btnPicsAfter.Visibility = Visibility.Visible;

            if (activePic > 6)
                btnPicsBefore.Visibility = Visibility.Visible;
        }

        private void hidePaginationButtons()
        {
            foreach (Button btn in paginationButtons)
                btn.Visibility = Visibility.Collapsed;

            btnPicsAfter.Visibility = Visibility.Collapsed;
            btnPicsBefore.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Runs at Background priority so the ActualWidth values are read after the layout pass
        /// that follows the new button visibility. It centres the pagination panel between the info
        /// and counter panels, e.g. container 1000, pagination 300, info 200 gives left = 350 − 200
        /// − 10 = 140, and counter 100 gives right = 350 − 130 = 220.
        /// </summary>
        private void setMargin()
        {
            majorContainerWrap.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate(object state)
            {
                paginationSp.Visibility = Visibility.Hidden;
                viewCountPanel.Visibility = Visibility.Hidden;

                int left = Convert.ToInt32(majorContainerWrap.ActualWidth - paginationSp.ActualWidth) / 2 - Convert.ToInt32(viewInfoPanel.ActualWidth) - 10;
                int right = Convert.ToInt32(majorContainerWrap.ActualWidth - paginationSp.ActualWidth) / 2 - (Convert.ToInt32(viewCountPanel.ActualWidth) + 30);
                paginationSp.Margin = new Thickness(left, 15, right, 0);

                paginationSp.Visibility = Visibility.Visible;
                viewCountPanel.Visibility = Visibility.Visible;
                return null;
            }), null);
        }

        /// <summary>
        /// Jumps to the last picture of the previous window of pages, e.g. from picture 14 (window
        /// 12–16) to index 10, picture 11. From the 7–11 window it goes to index 5, picture 6, the
        /// last of the first window.
        /// </summary>
        private void btnPicsBefore_Click(object sender, RoutedEventArgs e)
        {
            updateTempSequence();
            if (activePic > 6 && activePic <= 11 && tempPictures.Count >= 7)
                showPicture(5);
            else if (activePic > 11 && activePic <= 16)
                showPicture(10);
            else if (activePic > 16 && activePic <= 21)
                showPicture(15);
            else if (activePic > 21 && activePic <= 26)
                showPicture(20);
            else if (activePic > 26 && activePic <= 31)
                showPicture(25);
            else if (activePic > 31 && activePic <= 36)
                showPicture(30);
            else if (activePic > 36 && activePic <= 40)
                showPicture(35);
        }

        /// <summary>
        /// Jumps to the first picture of the next window, only if the picture count reaches it,
        /// e.g. from picture 3 with 9 pictures to index 6, picture 7; from picture 9 it needs at
        /// least 12 pictures to reach index 11.
        /// </summary>
        private void btnPicsAfter_Click(object sender, RoutedEventArgs e)
        {
            updateTempSequence();
            if (activePic <= 6 && tempPictures.Count >= 7)
                showPicture(6);
            else if (tempPictures.Count >= 12 && activePic > 6 && activePic <= 11)
                showPicture(11);
            else if (tempPictures.Count >= 17 && activePic > 11 && activePic <= 16)
                showPicture(16);
            else if (tempPictures.Count >= 22 && activePic > 16 && activePic <= 21)
                showPicture(21);
            else if (tempPictures.Count >= 27 && activePic > 21 && activePic <= 26)
                showPicture(26);
            else if (tempPictures.Count >= 31 && activePic > 26 && activePic <= 31)
                showPicture(31);
            else if (tempPictures.Count >= 37 && activePic > 31 && activePic <= 36)
                showPicture(36);
        }

        /// <summary>
        /// The current picture is saved first; the counter is printed here and again by showPicture
        /// with the same values.
        /// </summary>
        private void btnPrevPic_Click(object sender, RoutedEventArgs e)
        {
            updateTempSequence();
            totPics = tempPictures.Count;
            if (activePic > 1)
            {
                activePic--;
                pictureIndex--;
                printToPicCounter(activePic, totPics);
                showPicture(pictureIndex);
            }
        }

        private void btnNextPic_Click(object sender, RoutedEventArgs e)
        {
            updateTempSequence();
            totPics = tempPictures.Count;
            if (activePic < totPics)
            {
                activePic++;
                pictureIndex++;
                printToPicCounter(activePic, totPics);
                showPicture(pictureIndex);
            }
        }

        private void btnFirstPic_Click(object sender, RoutedEventArgs e)
        {
            updateTempSequence();
            showPicture(0);
        }

        private void btnLastPic_Click(object sender, RoutedEventArgs e)
        {
            updateTempSequence();
            showPicture(tempPictures.Count - 1);
        }

        /// <summary>
        /// The picture index comes from the digits in the button name, e.g. "btnPic12" shows index
        /// 12, picture 13. showNum keeps that index for btnNewPicture_Click.
        /// </summary>
        private void goToPicture_Click(object sender, RoutedEventArgs e)
        {
            updateTempSequence();
            Button btn = (Button)sender;
            string number = Regex.Match(btn.Name.ToString(), "\\d+").Value;
            showNum = int.Parse(number);
            showPicture(showNum);
        }

        /// <summary>
        /// Every page button gets the normal style, then the button at pictureIndex gets the
        /// highlight style.
        /// </summary>
        private void setBtnStyle()
        {
            foreach (Button btn in paginationButtons)
                btn.Style = (Style)Application.Current.Resources["paginationStyle"];

            paginationButtons[pictureIndex].Style = (Style)Application.Current.Resources["paginationStyle2"];
        }

        /// <summary>
        /// Builds the counter from two resource strings, e.g. strView + " 3 " + strOf + " 7".
        /// </summary>
        private void printToPicCounter(int activePic, int totPics)
        {
            lblPictureCounter.Content = Properties.Resources.strView + " " + activePic + " " + Properties.Resources.strOf + " " + totPics;
        }

        /// <summary>
        /// Returns the selected font entry plus one, so 1–4 for a choice and 0 when nothing is
        /// selected; if a row held several combos, the last one would win.
        /// </summary>
        private int checkFontSelection(int i)
        {
            int font = 0;
            foreach (object child in rowStackPanels[i].Children)
            {
                if (child.GetType().ToString() == "System.Windows.Controls.ComboBox")
                {
                    ComboBox fontBox = (ComboBox)child;
                    font = fontBox.SelectedIndex + 1;
                }
            }
            return font;
        }

        /// <summary>
        /// Collects the row's radio buttons in panel order and returns 1, 0 or 2 for the first,
        /// second or third checked one; with none checked the result is 0.
        /// </summary>
        private int getAlignment(int i)
        {
            List<RadioButton> radioButtons = new List<RadioButton>();
            int alignment = 0;

            foreach (object child in rowStackPanels[i].Children)
            {
                if (child.GetType().ToString() == "System.Windows.Controls.RadioButton")
                    radioButtons.Add((RadioButton)child);
            }

            for (int j = 0; j < radioButtons.Count(); j++)
            {
                if (radioButtons[j].IsChecked == true)
                {
                    if (j == 0)
                        alignment = 1;
                    else if (j == 1)
                        alignment = 0;
                    else if (j == 2)
                        alignment = 2;
                }
            }
            return alignment;
        }

        /// <summary>
        /// Builds a fresh picture from all eight row boxes and replaces tempPictures[pictureIndex],
        /// so pictures always hold eight rows after an edit. Convert.ToInt16 needs the duration box
        /// to hold a number; its focus handlers restore the previous value when it is left empty.
        /// </summary>
        private void updateTempSequence()
        {
            tempSequence.setName(txtSeqName.Text);
            List<Row> rows = new List<Row>();
            int i = 0;

            foreach (TextBox txtBox in rowTextBoxes)
            {
                string text = txtBox.Text;
                Row row = new Row(getAlignment(i), checkFontSelection(i), text);
                rows.Add(row);
                i++;
            }

            Picture picture = new Picture(Convert.ToInt16(txtBoxPicDuration.Text), rows);
            tempPictures[pictureIndex] = picture;
            tempSequence.setPictures(tempPictures);
        }

        /// <summary>
        /// Places tempSequence in yourSequences, then writes the whole list and reloads it. A name
        /// that isNameAvailable rejects (a stored name, or the current sequence's own name) needs a
        /// Yes to overwrite; the hot key of the sequence at sequenceIndex is carried over, and the
        /// stored entry with the same name is replaced, or the sequence is appended when none
        /// matches. A free name appends it as new.
        /// </summary>
        private bool save()
        {
            if (!isNameAvailable())
            {
                if (MessageBox.Show(Properties.Resources.strSaveSeqAgain, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    MessageBox.Show(Properties.Resources.strNameUsed);
                    return false;
                }

                try
                {
                    // With sequenceIndex -1 there is no hot key to carry over; the exception is
                    // ignored and the key stays as it is.
                    tempSequence.setHotKey(yourSequences[sequenceIndex].getHotKey());
                }
                catch (ArgumentOutOfRangeException) { }

                skipChangeCheck = true;
                tempSequence.setName(txtSeqName.Text);
                int index = 0;
                bool isNew = true;
                foreach (Sequence seq in yourSequences)
                {
                    if (tempSequence.getName() == seq.getName())
                    {
                        yourSequences[index] = tempSequence;
                        isNew = false;
                        break;
                    }
                    index++;
                }
                if (isNew)
                    yourSequences.Add(tempSequence);
                // After a match index points at the replaced entry; when nothing matched it equals
                // the old count, which is where the appended sequence now sits.
                sequenceIndex = index;
                skipChangeCheck = false;
            }
            else
            {
                yourSequences.Add(tempSequence);
                sequenceIndex = yourSequences.Count - 1;
            }

            // An empty name stops the save after the list has already been changed in memory;
            // nothing is written to storage in that case.
            if (tempSequence.getName() == "")
            {
                MessageBox.Show(Properties.Resources.strEnterName);
                return false;
            }

            // Folds the screen into the sequence last, so the stored list gets the current picture
            // edits.
            updateTempSequence();
            SequenceManager.saveSequences(yourSequences);
            SequenceManager.loadSequences();
            // The list is rebuilt from the reloaded data, so the list box and later indexes refer
            // to the stored order.
            yourSequences = new List<Sequence>(SequenceManager.getSequences().Select(x => new Sequence(x)).ToList());
            lbxYourSequences.ItemsSource = null;
            lbxYourSequences.ItemsSource = yourSequences;
            txtFeedback.Text = Properties.Resources.strSequence2 + " " + tempSequence.getName() + " " + Properties.Resources.strWasSaved2;
            return true;
        }

        /// <summary>
        /// After a save the lists and labels are refreshed and the saved sequence is selected again
        /// without running the change check.
        /// </summary>
        private void btnSaveSequence_Click(object sender, RoutedEventArgs e)
        {
            if (save())
            {
                showSequences();
                loadSequences();
                skipChangeCheck = true;
                lbxYourSequences.SelectedIndex = sequenceIndex;
                skipChangeCheck = false;
            }
        }

        /// <summary>
        /// A stored sequence is deleted after confirmation and the editor reset; an unsaved one is
        /// only discarded from the editor.
        /// </summary>
        private void btnDeleteSequence_Click(object sender, RoutedEventArgs e)
        {
            if (lbxYourSequences.SelectedIndex != -1)
            {
                string text = Properties.Resources.strSequenceDelete + tempSequence.getName() + "-?\n" + Properties.Resources.strObsDeletion;
                if (MessageBox.Show(text, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    delete();
                    skipChangeCheck = true;
                    loadEmptySequence();
                    skipChangeCheck = false;
                    showSequences();
                }
            }
            else
            {
                string text = Properties.Resources.strSequenceDeleteUnsaved + txtSeqName.Text + "- ";
                if (MessageBox.Show(text, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    skipChangeCheck = true;
                    loadEmptySequence();
                    skipChangeCheck = false;
                }
            }
        }

        /// <summary>
        /// Blanks the F-key button showing the deleted sequence's name, removes the sequence at the
        /// list selection, drops it from programs, then saves and reloads. It must run while the
        /// list selection still points at the sequence.
        /// </summary>
        private void delete()
        {
            foreach (Button btn in fButtons)
            {
                if (btn.Content.ToString() == yourSequences[lbxYourSequences.SelectedIndex].getName())
                    btn.Content = "";
            }

            yourSequences.RemoveAt(lbxYourSequences.SelectedIndex);
            removeSeqFromPrograms(tempSequence.getName());
            SequenceManager.saveSequences(yourSequences);
            SequenceManager.loadSequences();
            yourSequences = new List<Sequence>(SequenceManager.getSequences().Select(x => new Sequence(x)).ToList());
            lbxYourSequences.ItemsSource = null;
            lbxYourSequences.ItemsSource = yourSequences;
            txtFeedback.Text = Properties.Resources.strSequence3 + " " + tempSequence.getName() + " " + Properties.Resources.strWasErased;
        }

        /// <summary>
        /// For each program only the last entry with the given sequence name is removed; all
        /// programs are then written back.
        /// </summary>
        private void removeSeqFromPrograms(string name)
        {
            ProgramManager.loadPrograms();
            List<Program> programs = ProgramManager.getPrograms();

            foreach (Program program in programs)
            {
                List<ProgSequence> progSequences = program.getProgSequences();
                int removeIndex = -1;
                for (int i = 0; i < progSequences.Count; i++)
                {
                    if (progSequences[i].sequenceName == name)
                        removeIndex = i;
                }
                if (removeIndex != -1)
                    progSequences.RemoveAt(removeIndex);
                program.setProgSequences(progSequences);
            }

            ProgramManager.savePrograms(programs);
        }

        /// <summary>
        /// After confirmation, deletes every sequence, clears all F-key labels and clears all
        /// programs.
        /// </summary>
        private void btnClearSequences_Click(object sender, RoutedEventArgs e)
        {
            string text = Properties.Resources.strAreYouSure;
            if (MessageBox.Show(text, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                yourSequences.Clear();
                SequenceManager.saveSequences(yourSequences);
                SequenceManager.loadSequences();
                loadEmptySequence();
                showSequences();

                foreach (Button btn in fButtons)
                    btn.Content = string.Empty;

                ProgramManager.clearPrograms();
                txtFeedback.Text = Properties.Resources.strDeleted;
            }
        }

        /// <summary>
        /// After confirmation, sets every sequence's hot key to 0, stores them and blanks the F-key
        /// labels.
        /// </summary>
        private void btnClearHotKeys_Click(object sender, RoutedEventArgs e)
        {
            string text = Properties.Resources.strAreYouSure2;
            if (MessageBox.Show(text, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                foreach (Sequence seq in yourSequences)
                    seq.setHotKey(0);

                SequenceManager.saveSequences(yourSequences);
                SequenceManager.loadSequences();

                foreach (Button btn in fButtons)
                    btn.Content = string.Empty;
            }
        }

        /// <summary>
        /// Adds a picture with three empty rows and the current duration, read before
        /// updateTempSequence replaces the current picture. With one picture and showNum 0 the
        /// picture is appended; otherwise it is inserted right after the current one. All eight
        /// boxes are cleared afterwards because showPicture fills only three.
        /// </summary>
        private void btnNewPicture_Click(object sender, RoutedEventArgs e)
        {
            // Forty pictures is the limit, matching the forty page buttons.
            if (tempPictures.Count < 40)
            {
                int duration = Convert.ToInt32(txtBoxPicDuration.Text);
                updateTempSequence();

                List<Row> rows = new List<Row>();
                string text1 = "";
                string text2 = "";
                string text3 = "";
                Row row1 = new Row(1, 0, text1);
                Row row2 = new Row(1, 0, text2);
                Row row3 = new Row(1, 0, text3);
                rows.Add(row1);
                rows.Add(row2);
                rows.Add(row3);
                Picture picture = new Picture(duration, rows);

                if (showNum == 0 && tempPictures.Count == 1)
                {
                    tempPictures.Add(picture);
                    showPicture(tempPictures.Count() - 1);
                }
                else
                {
                    showNum = pictureIndex + 1;
                    tempPictures.Insert(showNum, picture);
                    showPicture(showNum);
                }

                foreach (TextBox txtBox in rowTextBoxes)
                    txtBox.Clear();
            }
            else
                MessageBox.Show(Properties.Resources.strMaxViews);
        }

        /// <summary>
        /// Removes the shown picture and then shows the last remaining one. Removing the only
        /// picture deletes the stored sequence too, if one is selected, and resets the editor.
        /// </summary>
        private void btnErasePicture_Click(object sender, RoutedEventArgs e)
        {
            string text = Properties.Resources.strViewDelete;
            if (MessageBox.Show(text, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                tempPictures.RemoveAt(pictureIndex);
                if (tempPictures.Count() >= 1)
                    showPicture(tempPictures.Count() - 1);
                else
                {
                    if (lbxYourSequences.SelectedIndex != -1)
                    {
                        delete();
                    }
                    loadEmptySequence();
                    showSequences();
                }
                txtFeedback.Text = Properties.Resources.strViewDeleted;
            }
        }

        private void setButtonsFalse()
        {
            foreach (Button btn in RowSendButtons)
                btn.IsDefault = false;
        }

        /// <summary>
        /// Finds the focused box by name and stores its one-based row number.
        /// </summary>
        private void rowTextBoxes_Enter(object sender, EventArgs e)
        {
            string name = ((TextBox)sender).Name;
            for (int i = 0; i < rowTextBoxes.Count(); i++)
            {
                if (rowTextBoxes[i].Name == name)
                    activeTxtBox = i + 1;
            }
        }

        /// <summary>
        /// Clears the name box on focus; the old name comes back on leaving it empty.
        /// </summary>
        private void txtSeqName_GotFocus(object sender, RoutedEventArgs e)
        {
            oldText = txtSeqName.Text;
            txtSeqName.Clear();
        }

        /// <summary>
        /// A non-empty name is taken over only if isNameAvailable accepts it; otherwise the box
        /// keeps the typed text and only a message is shown.
        /// </summary>
        private void txtSeqName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtSeqName.Text == "")
                txtSeqName.Text = oldText;
            else if (isNameAvailable())
                tempSequence.setName(txtSeqName.Text);
            else
                MessageBox.Show(Properties.Resources.strNameUsed);
        }

        /// <summary>
        /// For a new sequence or a changed name, the name is free only if no stored sequence has
        /// it. When the box still holds the current sequence's own name the result is false, so
        /// save() treats an edit of a stored sequence as an overwrite.
        /// </summary>
        private bool isNameAvailable()
        {
            bool available = true;
            if (sequenceIndex == -1 || txtSeqName.Text != tempSequence.getName())
            {
                foreach (Sequence seq in yourSequences)
                {
                    if (txtSeqName.Text == seq.getName())
                        available = false;
                }
            }
            else if (txtSeqName.Text == tempSequence.getName())
                available = false;

            return available;
        }

        /// <summary>
        /// Reloads the saved texts and rebinds the combo, clearing ItemsSource first so WPF shows
        /// the new list.
        /// </summary>
        private void loadSavedTexts()
        {
            savedTexts = TextManager.loadTexts();
            cboSavedTexts.ItemsSource = null;
            cboSavedTexts.ItemsSource = savedTexts;
        }

        /// <summary>
        /// Appends the typed text, stores the whole list and rebinds the combo.
        /// </summary>
        private void btnSaveText_Click(object sender, EventArgs e)
        {
            txtFeedback.Text = Properties.Resources.strYourText + " " + txtSaveText.Text + " " + Properties.Resources.strWasSaved;
            savedTexts.Add(txtSaveText.Text);
            TextManager.saveTexts(savedTexts);
            loadSavedTexts();
        }

        private void txt_TextChangedNum(object sender, TextChangedEventArgs e)
        {
            controlInput(sender, e);
        }

        /// <summary>
        /// Keeps the numeric box to a whole number below 30. Examples: "5a" keeps "5"; "a5" keeps
        /// "5"; "x" or "+" becomes empty; "+3" parses, then the sign check leaves "3"; "45" becomes
        /// "30". Changing Text re-raises TextChanged, and the nested call finds a clean value.
        /// </summary>
        private void controlInput(object sender, TextChangedEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            if (txtBox.Text == string.Empty)
                return;

            int number = 0;
            if (!int.TryParse(txtBox.Text, out number))
            {
                char first = txtBox.Text[0];
                if (int.TryParse(first.ToString(), out number))
                {
                    txtBox.Text = number.ToString();
                    txtBox.CaretIndex = txtBox.Text.Length;
                }
                else if (txtBox.Text.Length > 1 && int.TryParse(txtBox.Text[1].ToString(), out number))
                {
                    txtBox.Text = number.ToString();
                    txtBox.CaretIndex = txtBox.Text.Length - 1;
                }
                else
                    txtBox.Text = string.Empty;
            }

            if (txtBox.Text != string.Empty)
            {
                if (txtBox.Text[0] == '+' || txtBox.Text[0] == '-')
                {
                    txtBox.Text = txtBox.Text[1].ToString();
                    txtBox.CaretIndex = txtBox.Text.Length - 1;
                }
            }

            if (int.TryParse(txtBox.Text, out number) && number >= 30)
            {
                txtBox.Text = "30";
                txtBox.CaretIndex = txtBox.Text.Length;
            }
        }

        /// <summary>
        /// Clears the placeholder and makes the save button the default, so Enter saves the text.
        /// </summary>
        private void txtSaveText_GotFocus(object sender, EventArgs e)
        {
            txtSaveText.Clear();
            btnSaveText.IsDefault = true;
        }

        private void txtSaveText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtSaveText.Text == "")
                txtSaveText.Text = Properties.Resources.strSaveAText;
        }

        private void btnClearSavedTexts_Click(object sender, RoutedEventArgs e)
        {
            string text = Properties.Resources.strAreYouSure2;
            if (MessageBox.Show(text, Properties.Resources.strConfirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                savedTexts.Clear();
                TextManager.saveTexts(savedTexts);
                loadSavedTexts();
                txtFeedback.Text = Properties.Resources.strTextsAreCleared;
            }
        }

        /// <summary>
        /// Inserts the chosen saved text into the active row.
        /// </summary>
        private void cboSavedTexts_selection(object sender, EventArgs e)
        {
            if (cboSavedTexts.SelectedIndex != -1)
            {
                int index = cboSavedTexts.SelectedIndex;
                insertThis(savedTexts[index]);
            }
        }

        /// <summary>
        /// Resetting the selection lets the same entry be chosen again later and still raise a
        /// selection change.
        /// </summary>
        private void cboSavedTexts_LostFocus(object sender, EventArgs e)
        {
            if (cboSavedTexts.SelectedIndex != -1)
                cboSavedTexts.SelectedValue = null;
        }

        /// <summary>
        /// Finds the logo by the button's caption, as set by populateLogos, and inserts its signs
        /// into the active row.
        /// </summary>
        private void symbol_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            if (btn.Content != null)
            {
                foreach (Macro logo in currentLogos)
                {
                    if (btn.Content.ToString() == logo.Title)
                        insertThis(logo.Signs);
                }
            }
        }

        /// <summary>
        /// Routes an insert to the active row; with no row chosen yet (0) it shows how to pick a
        /// row first.
        /// </summary>
        private void insertThis(string insertText)
        {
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
                    MessageBox.Show(Properties.Resources.strSelectWhere + "\n\n" + Properties.Resources.strClickOnARow + "\n" + Properties.Resources.strThenSelectWhat);
                    break;
            }
        }

        /// <summary>
        /// Inserts at the caret, moves the caret past the insert and gives focus back to the box.
        /// </summary>
        private void insertThisHelper(TextBox tbx, string insertText)
        {
            int start = tbx.SelectionStart;
            tbx.Text = tbx.Text.Insert(start, insertText);
            tbx.SelectionStart = start + insertText.Length;
            tbx.Focus();
        }

        /// <summary>
        /// Inserts the blink or bold markers that txt_TextChanged and createFormatting read as
        /// formatting.
        /// </summary>
        private void property_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            switch (btn.Name)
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
        /// Clears the row whose number is in the clicking button's name.
        /// </summary>
        private void clearSingleRow_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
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
        /// XORs the bytes from index 1 onward; the first byte is left out. Example: bytes 0x02,
        /// 0x05, 0x03 give 0x05 ^ 0x03 = 0x06.
        /// </summary>
        private byte calcCheckSum(List<byte> bytes)
        {
            byte checkSum = Convert.ToByte(0);
            for (int i = 1; i < bytes.Count; i++)
                checkSum = Convert.ToByte(Convert.ToInt16(checkSum) ^ Convert.ToInt16(bytes[i]));
            return checkSum;
        }

        /// <summary>
        /// Clears the duration box on focus; leaving it empty restores the old value.
        /// </summary>
        private void txtBoxPicDuration_GotFocus(object sender, RoutedEventArgs e)
        {
            oldNum = txtBoxPicDuration.Text;
            txtBoxPicDuration.Clear();
        }

        private void txtPicDuration_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtBoxPicDuration.Text == "")
                txtBoxPicDuration.Text = oldNum;
        }

        /// <summary>
        /// A clicked macro entry matches by title or by signs, and its signs are inserted into the
        /// active row.
        /// </summary>
        private void lbxMacros_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock block = (TextBlock)sender;
            string text = block.Text;
            foreach (Macro macro in currentMacros)
            {
                if (text == macro.Title)
                    insertThis(macro.Signs);
                else if (text == macro.Signs)
                    insertThis(macro.Signs);
            }
        }

        /// <summary>
        /// Checks every F-key combo with a selection; the key number comes from the combo name,
        /// e.g. "cbxF3" gives 3. The key is taken from any sequence that held it, the button with
        /// the chosen sequence's name is blanked, then the key is given to it and stored.
        /// showSequences refills every combo and so clears their selections, so later combos in the
        /// loop are skipped.
        /// </summary>
        private void cbxF_Dropdown_closed(object sender, EventArgs e)
        {
            foreach (ComboBox cbx in fComboBoxes)
            {
                string name = cbx.Name;
                int selected = cbx.SelectedIndex;
                if (selected != -1)
                {
                    string number = Regex.Match(name, "\\d+").Value;
                    int hotKey = int.Parse(number);

                    foreach (Sequence seq in yourSequences)
                    {
                        if (seq.getHotKey() == hotKey)
                            seq.setHotKey(0);
                    }

                    foreach (Button btn in fButtons)
                    {
                        if (btn.Content.ToString() == yourSequences[selected].getName())
                        {
                            btn.Content = string.Empty;
                            break;
                        }
                    }

                    yourSequences[selected].setHotKey(hotKey);
                    fButtons[hotKey - 1].Content = yourSequences[selected].getName();
                    fComboBoxes[hotKey - 1].SelectedIndex = selected;
                    SequenceManager.saveSequences(yourSequences);
                    SequenceManager.loadSequences();
                    showSequences();
                }
            }
        }

        /// <summary>
        /// Measures how much of the board row the text uses. The row number is the seventh
        /// character of the box name, e.g. "txtBox3" gives row index 2. Each character takes its
        /// font width plus one column of spacing, e.g. 96 columns and a 5-wide "A" leave 90. Text
        /// between "(" and ")" counts double, and characters past code 255 count as a space.
        /// </summary>
        private void txt_TextChanged(object sender, RoutedEventArgs e)
        {
            if ((Application.Current as App).ps.UIBoard != null && (Application.Current as App).ps.UIBoard.Macros != null)
            {
                TextBox txtBox = (TextBox)sender;
                string boxName = txtBox.Name;
                char rowChar = boxName[6];
                int rowIndex = (int)char.GetNumericValue(rowChar) - 1;
                int fontIndex = checkFontSelection(rowIndex) - 1;
                string text = txtBox.Text;
                int columns = (Application.Current as App).ps.UIBoard.Columns;
                // The font comes from the row's combo minus one, so font entry 0 is board font 0.
                Font font = (Application.Current as App).ps.UIBoard.Fonts[fontIndex];
                List<byte> charWidths = font.CharWidths;
                bool bold = false;
                int spaceLeft = columns;
                bool overflow = false;

                foreach (char c in text)
                {
                    if (c == '(')
                        bold = true;
                    else if (c == ')')
                        bold = false;
                    else if (spaceLeft > 0 && !bold)
                        spaceLeft -= charWidths[(c > 255 ? ' ' : c) - 32] + 1;
                    else if (bold)
                        spaceLeft -= (charWidths[(c > 255 ? ' ' : c) - 32] + 1) * 2;
                    else
                        overflow = true;
                }

                pbProgressbar(spaceLeft, rowIndex);

                // When the row is full, the last visible row gets a yellow border and duration 1,
                // other rows a red border. A row with room left gets a clear border and duration
                // 5.
                if (overflow || spaceLeft <= 0)
                {
                    if ((Application.Current as App).ps.UIBoard.Trows == rowIndex + 1)
                    {
                        txtBorders[rowIndex].BorderBrush = Brushes.Yellow;
                        txtBoxPicDuration.Text = "1";
                    }
                    else
                        txtBorders[rowIndex].BorderBrush = Brushes.Red;
                }
                else
                {
                    txtBorders[rowIndex].BorderBrush = Brushes.Transparent;
                    txtBoxPicDuration.Text = "5";
                }
            }
        }

        /// <summary>
        /// Shows the remaining columns on the row's bar, yellow below 40 and green otherwise.
        /// </summary>
        private void pbProgressbar(int spaceleft, int number)
        {
            if (number == 0)
            {
                pb1.Value = spaceleft;
                pb1.Foreground = spaceleft < 40 ? Brushes.Yellow : Brushes.Green;
            }
            else if (number == 1)
            {
                pb2.Value = spaceleft;
                pb2.Foreground = spaceleft < 40 ? Brushes.Yellow : Brushes.Green;
            }
            else if (number == 2)
            {
                pb3.Value = spaceleft;
                pb3.Foreground = spaceleft < 40 ? Brushes.Yellow : Brushes.Green;
            }
            else if (number == 3)
            {
                pb4.Value = spaceleft;
                pb4.Foreground = spaceleft < 40 ? Brushes.Yellow : Brushes.Green;
            }
            else if (number == 4)
            {
                pb5.Value = spaceleft;
                pb5.Foreground = spaceleft < 40 ? Brushes.Yellow : Brushes.Green;
            }
            else if (number == 5)
            {
                pb6.Value = spaceleft;
                pb6.Foreground = spaceleft < 40 ? Brushes.Yellow : Brushes.Green;
            }
            else if (number == 6)
            {
                pb7.Value = spaceleft;
                pb7.Foreground = spaceleft < 40 ? Brushes.Yellow : Brushes.Green;
            }
            else if (number == 7)
            {
                pb8.Value = spaceleft;
                pb8.Foreground = spaceleft < 40 ? Brushes.Yellow : Brushes.Green;
            }
        }

        /// <summary>
        /// Enables or disables the editing controls together; only the first row's font combo is
        /// included.
        /// </summary>
        private void buttonControl(bool state)
        {
            btnClearSavedTexts.IsEnabled = state;
            btnSaveText.IsEnabled = state;
            btnBlink.IsEnabled = state;
            btnBold.IsEnabled = state;
            btnClearSequences.IsEnabled = state;
            btnErasePicture.IsEnabled = state;
            btnNewPicture.IsEnabled = state;
            btnNewSequence.IsEnabled = state;
            btnSaveSequence.IsEnabled = state;
            btnClearHotKeys.IsEnabled = state;
            btnClearSavedTexts.IsEnabled = state;
            btnEraseSequence.IsEnabled = state;
            btnPic0.IsEnabled = state;
            txtSaveText.IsEnabled = state;
            btnSaveText.IsEnabled = state;
            comboFont1.IsEnabled = state;
            lbxYourSequences.IsEnabled = state;
            cboSavedTexts.IsEnabled = state;
            txtSeqName.IsEnabled = state;
            panelLower.IsEnabled = state;

            foreach (Button btn in logoButtons)
                btn.IsEnabled = state;

            foreach (TextBox txtBox in rowTextBoxes)
                txtBox.IsEnabled = state;
        }

        /// <summary>
        /// Shows as many rows as the chosen entry plus one, e.g. entry 0 gives one row.
        /// </summary>
        private void cbxRows_Dropdown_closed(object sender, EventArgs e)
        {
            setupRowsInUse(cbxRows.SelectedIndex + 1);
        }

        /// <summary>
        /// Offline mode enables editing without a board and shows the row-count chooser. Leaving it
        /// disables editing again and re-applies the board's rows, macros and logos the way the
        /// constructor does.
        /// </summary>
        private void checkOffline_Click(object sender, RoutedEventArgs e)
        {
            if (checkOffline.IsChecked == true)
            {
                buttonControl(true);
                cbxRows.Visibility = Visibility.Visible;
                lblRows.Visibility = Visibility.Visible;
                return;
            }

            if (checkOffline.IsChecked == false)
            {
                cbxRows.Visibility = Visibility.Hidden;
                lblRows.Visibility = Visibility.Hidden;
                buttonControl(false);

                if ((Application.Current as App).ps.UIBoard != null)
                {
                    setupRowsInUse((Application.Current as App).ps.UIBoard.Trows);
                    if ((Application.Current as App).ps.UIBoard.Macros != null)
                    {
                        populateMacroList();
                        buttonControl(true);
                    }
                    if ((Application.Current as App).ps.UIBoard.Logos != null)
                    {
                        populateLogos();
                    }
                }
            }
        }

        private void btnBold_Click(object sender, RoutedEventArgs e)
        {
            createFormatting("bold");
        }
        private void btnBlink_Click(object sender, RoutedEventArgs e)
        {
            createFormatting("blink");
        }

        /// <summary>
        /// Wraps or unwraps the active row's selection in the chosen marker pair. With no
        /// selection, only the start marker is inserted at the caret. A selection that contains a
        /// marker has all its markers removed. Otherwise the text before and after the selection
        /// decides the inserts.
        /// </summary>
        private void createFormatting(string type)
        {
            string start = string.Empty;
            string stop = string.Empty;

            if (type == "bold")
            {
                start = "(";
                stop = ")";
            }

            if (type == "blink")
            {
                start = "{";
                stop = "}";
            }

            string textRow;
            try
            {
                // With no active row the index is -1 and the method returns without a change.
                textRow = rowTextBoxes[activeTxtBox - 1].Text;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                return;
            }
            string selectedText = rowTextBoxes[activeTxtBox - 1].SelectedText;
            int selectionStartIndex = rowTextBoxes[activeTxtBox - 1].SelectionStart;
            int selectionLength = rowTextBoxes[activeTxtBox - 1].SelectionLength;

            if (selectedText.Length < 1)
            {
                rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selectionStartIndex, start);
                rowTextBoxes[activeTxtBox - 1].SelectionStart = selectionStartIndex + 1;
            }
            else
            {

                //if selected text contains bold/blink, remove it
                if (selectedText.Contains(start) || selectedText.Contains(stop))
                {
                    selectedText = selectedText.Replace(start, "");
                    selectedText = selectedText.Replace(stop, "");
                    rowTextBoxes[activeTxtBox - 1].SelectedText = selectedText;
                }
                else
                {
                    //select text of textboxrow before and after the selectedText
                    string firstHalf = textRow.Substring(0, selectionStartIndex);
                    int textRowLength = textRow.Length;
                    string secondHalf = textRow.Substring(selectionStartIndex + selectionLength, textRowLength - selectionStartIndex - selectionLength);

                    //if selected text is not in "bold" and the text before the selected text contains bold (even though not necessarily preceded directly) and has an ending delimiter afterwards
                    if (firstHalf.Contains(start) && !firstHalf.Contains(stop) && secondHalf.Contains(stop))
                    {
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selectionStartIndex, stop);
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selectionStartIndex + 1 + selectionLength, start);
                        rowTextBoxes[activeTxtBox - 1].SelectionStart = selectionStartIndex + selectionLength + 2;
                        rowTextBoxes[activeTxtBox - 1].Focus();
                    }
                    else if (firstHalf.Contains(start) && firstHalf.Contains(stop)) //if text before selected text contains bold (even though not necessarily preceded directly) and also has a closing delimiter
                    {
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selectionStartIndex, start);
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selectionStartIndex + 1 + selectionLength, stop);
                        rowTextBoxes[activeTxtBox - 1].SelectionStart = selectionStartIndex + selectionLength + 2;
                        rowTextBoxes[activeTxtBox - 1].Focus();
                    }
                    else if (firstHalf.Contains(start) && !secondHalf.Contains(stop)) //if text before selected text contains bold (even though not necessarily preceded directly) and no closing delimiter after
                    {
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selectionStartIndex, stop);
                        rowTextBoxes[activeTxtBox - 1].SelectionStart = selectionStartIndex + selectionLength + 1;
                        rowTextBoxes[activeTxtBox - 1].Focus();
                    }
                    else
                    {
                        // With no marker before, e.g. "abcd" with "bc" selected, the selection is
                        // wrapped: "a(bc)d".
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selectionStartIndex, start);
                        rowTextBoxes[activeTxtBox - 1].Text = rowTextBoxes[activeTxtBox - 1].Text.Insert(selectionStartIndex + 1 + selectionLength, stop);
                        rowTextBoxes[activeTxtBox - 1].SelectionStart = selectionStartIndex + selectionLength + 2;
                        rowTextBoxes[activeTxtBox - 1].Focus();
                    }
                }
            }
        }

        /// <summary>
        /// download or save and download
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadSequences_selection(object sender, EventArgs e)
        {
            if (lbxYourSequences.SelectedIndex != -1)
                downloadSequence(lbxYourSequences.SelectedIndex);
            else
            {
                if (save())
                {
                    showSequences();
                    loadSequences();
                    lbxYourSequences.SelectedIndex = sequenceIndex;
                    downloadSequence(sequenceIndex);
                }
                else
                    userFeedback(Properties.Resources.strSelectSequenceProgram);
            }
        }

        /// <summary>
        /// Builds one command list from the CommandBuilder parts, patches in the length and
        /// checksum, then sends it. An index of 999 stops at once with the no-sequence message.
        /// </summary>
        private void downloadSequence(int seqIndex)
        {
            bool success = false;
            if (seqIndex == 999)
            {
                userFeedback(Properties.Resources.strNoSequence);
                return;
            }

            List<byte> commandList = new List<byte>();
            commandList.AddRange(CommandBuilder.getSZcommand());
            commandList.AddRange(CommandBuilder.getN0command((bool)checkSaveSeq.IsChecked));
            commandList.AddRange(CommandBuilder.getN1command());
            commandList.AddRange(CommandBuilder.getN2commands(seqIndex));
            commandList.AddRange(CommandBuilder.getN3command((bool)checkSaveSeq.IsChecked));

            // Bytes 7 and 8 take the two values HLfromCount returns for the full list length, and
            // byte 10 the checksum of bytes 0–9, so these patches must follow every AddRange.
            commandList[7] = UtilityClass.HLfromCount(commandList.Count())[0];
            commandList[8] = UtilityClass.HLfromCount(commandList.Count())[1];

            commandList[10] = UtilityClass.calcCheckSum(commandList.GetRange(0, 10));

            // Selected boards get the commands if any exist, else every active board; each goes by
            // TCP or serial port by its Connection flag. success keeps the result of the last
            // board sent to.
            if ((Application.Current as App).ps.SelectedBoards.Count > 0)
                foreach (BoardInfo bnf in (Application.Current as App).ps.SelectedBoards)
                    if (bnf.Connection)
                    {
                        success = TcpHandler.connectAndSend(bnf.IpNr, bnf.Port, commandList);
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        string exceptionMessage = "ComMessage";
                        success = portHand.openAndSend(bnf.ComPort, bnf.Baud, bnf.Data, bnf.Stop, bnf.Parity, commandList, out exceptionMessage);
                    }
            else
                for (int i = 0; i < (Application.Current as App).ps.ActiveBoards.Count(); i++)
                    if ((Application.Current as App).ps.ActiveBoards[i].Connection)
                    {
                        success = TcpHandler.connectAndSend((Application.Current as App).ps.ActiveBoards[i].IpNr, (Application.Current as App).ps.ActiveBoards[i].Port, commandList);
                        TcpHandler.CloseConnection();
                    }
                    else
                    {
                        string exceptionMessage = "ComMessage";
                        success = portHand.openAndSend((Application.Current as App).ps.ActiveBoards[i].ComPort, (Application.Current as App).ps.ActiveBoards[i].Baud, (Application.Current as App).ps.ActiveBoards[i].Data, (Application.Current as App).ps.ActiveBoards[i].Stop, (Application.Current as App).ps.ActiveBoards[i].Parity, commandList, out exceptionMessage);
                    }

            if (success)
                userFeedback(Properties.Resources.strSequence + yourSequences[seqIndex].getName() + Properties.Resources.strWasSent);
            else
                userFeedback(Properties.Resources.strSequence + yourSequences[seqIndex].getName() + Properties.Resources.strWasNotSent);
        }

        private void userFeedback(string feedback)
        {
            txtFeedback.Text = feedback;
        }

        /// <summary>
        /// Handles the event when the user is changing the active text alignment.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void CenterText(object sender, RoutedEventArgs e)
        {
            // Each centre radio button centres its own row's text box; the mapping follows the
            // button numbers, three per row.
            RadioButton rdb = (RadioButton)sender;
            rdb.IsChecked = true;
            switch (rdb.Name)
            {
                case "radioBtn2":
                    try { txtBox1.TextAlignment = TextAlignment.Center; }
                    catch (Exception) { };
                    break;
                case "radioBtn5":
                    try { txtBox2.TextAlignment = TextAlignment.Center; }
                    catch (Exception) { };
                    break;
                case "radioBtn8":
                    try { txtBox3.TextAlignment = TextAlignment.Center; }
                    catch (Exception) { };
                    break;
                case "radioBtn11":
                    try { txtBox4.TextAlignment = TextAlignment.Center; }
                    catch (Exception) { };
                    break;
                case "radioBtn14":
                    try { txtBox5.TextAlignment = TextAlignment.Center; }
                    catch (Exception) { };
                    break;
                case "radioBtn17":
                    try { txtBox6.TextAlignment = TextAlignment.Center; }
                    catch (Exception) { };
                    break;
                case "radioBtn20":
                    try { txtBox7.TextAlignment = TextAlignment.Center; }
                    catch (Exception) { };
                    break;
                case "radioBtn23":
                    try { txtBox8.TextAlignment = TextAlignment.Center; }
                    catch (Exception) { };
                    break;
            }
        }

        /// <summary>
        /// The first radio button of each row left-aligns that row's text box.
        /// </summary>
        private void LeftText(object sender, RoutedEventArgs e)
        {
            RadioButton rdb = (RadioButton)sender;
            rdb.IsChecked = true;
            switch (rdb.Name)
            {
                case "radioBtn1":
                    try { txtBox1.TextAlignment = TextAlignment.Left; }
                    catch (Exception) { };
                    break;
                case "radioBtn4":
                    try { txtBox2.TextAlignment = TextAlignment.Left; }
                    catch (Exception) { };
                    break;
                case "radioBtn7":
                    try { txtBox3.TextAlignment = TextAlignment.Left; }
                    catch (Exception) { };
                    break;
                case "radioBtn10":
                    try { txtBox4.TextAlignment = TextAlignment.Left; }
                    catch (Exception) { };
                    break;
                case "radioBtn13":
                    try { txtBox5.TextAlignment = TextAlignment.Left; }
                    catch (Exception) { };
                    break;
                case "radioBtn16":
                    try { txtBox6.TextAlignment = TextAlignment.Left; }
                    catch (Exception) { };
                    break;
                case "radioBtn19":
                    try { txtBox7.TextAlignment = TextAlignment.Left; }
                    catch (Exception) { };
                    break;
                case "radioBtn22":
                    try { txtBox8.TextAlignment = TextAlignment.Left; }
                    catch (Exception) { };
                    break;
            }
        }

        /// <summary>
        /// The third radio button of each row right-aligns that row's text box.
        /// </summary>
        private void RightText(object sender, RoutedEventArgs e)
        {
            RadioButton rdb = (RadioButton)sender;
            rdb.IsChecked = true;
            switch (rdb.Name)
            {
                case "radioBtn3":
                    try { txtBox1.TextAlignment = TextAlignment.Right; }
                    catch (Exception) { };
                    break;
                case "radioBtn6":
                    try { txtBox2.TextAlignment = TextAlignment.Right; }
                    catch (Exception) { };
                    break;
                case "radioBtn9":
                    try { txtBox3.TextAlignment = TextAlignment.Right; }
                    catch (Exception) { };
                    break;
                case "radioBtn12":
                    try { txtBox4.TextAlignment = TextAlignment.Right; }
                    catch (Exception) { };
                    break;
                case "radioBtn15":
                    try { txtBox5.TextAlignment = TextAlignment.Right; }
                    catch (Exception) { };
                    break;
                case "radioBtn18":
                    try { txtBox6.TextAlignment = TextAlignment.Right; }
                    catch (Exception) { };
                    break;
                case "radioBtn21":
                    try { txtBox7.TextAlignment = TextAlignment.Right; }
                    catch (Exception) { };
                    break;
                case "radioBtn24":
                    try { txtBox8.TextAlignment = TextAlignment.Right; }
                    catch (Exception) { };
                    break;
            }
        }

        #endregion
    }
}
