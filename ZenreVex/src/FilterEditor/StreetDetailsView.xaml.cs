namespace ZenreVex.FilterEditor
{
	// Interaction logic for StreetDetailsView.xaml
	public partial class StreetDetailsView
	{
		/// <summary>
		/// Loads the XAML content; this view holds no logic of its own.
		/// </summary>
		public StreetDetailsView()
		{
			InitializeComponent();
		}
	}
}
