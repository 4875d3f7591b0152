/*
 * Binds the page to the app's ps.UIBoard and rebinds it when ps reports that UIBoard has changed,
 * so the page follows a replaced board object.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RenriRio
{
    /// <summary>
    /// Shows what the program knows of the current UI board.
    /// </summary>
    public partial class Board : Page
    {
        public Board()
        {
            InitializeComponent();
            DataContext = (Application.Current as App).ps.UIBoard;
            (Application.Current as App).ps.PropertyChanged += ps_PropertyChanged;
        }

        private void ps_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change named "UIBoard" resets the DataContext; other property names are
            // ignored.
            if (e.PropertyName == "UIBoard")
            {
                DataContext = (Application.Current as App).ps.UIBoard;
            }
        }
    }
}
