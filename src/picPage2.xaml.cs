using System.Windows.Controls;

namespace RenriRio
{
    /// <summary>
    /// Interaction logic for picPage2.xaml
    /// </summary>
    public partial class picPage2 : Page
    {
        /// <summary>
        /// Only loads the page defined in XAML; it holds no logic of its own.
        /// </summary>
        public picPage2()
        {
            InitializeComponent();
        }
    }
}
