using System.Windows;

namespace RenriRio
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		
		/// <summary>
		/// Each App instance creates its own ProgSetup and OnPageLeave when constructed.
		/// </summary>
		public string activePage { get; set; }
		  public ProgSetup ps = new ProgSetup();
		public OnPageLeave opl = new OnPageLeave();
		
		
	}
}
