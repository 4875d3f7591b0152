using System.Windows.Controls;

namespace RenriRio
{
    /// <summary>
    /// Interaction logic for picPage1.xaml
    /// </summary>
    public partial class picPage1 : Page
    {
        /// <summary>
        /// Only loads the page defined in XAML; it holds no logic of its own.
        /// </summary>
        public picPage1()
        {
            InitializeComponent();
        }
    }
}
