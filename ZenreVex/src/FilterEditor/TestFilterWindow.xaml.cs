namespace ZenreVex.FilterEditor
{
	// Interaction logic for TestFilterWindow.xaml
	public partial class TestFilterWindow
	{
		/// <summary>
		/// Loads the XAML content; the window shows the hands its TestFilterViewModel finds.
		/// </summary>
		public TestFilterWindow()
		{
			InitializeComponent();
		}
	}
}
