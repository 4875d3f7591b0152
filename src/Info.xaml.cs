/*
 * Code-behind for a page that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenriRio
{
  public partial class Info : Page
  {
    public Info()
    {
      InitializeComponent();
    }
  }
}
