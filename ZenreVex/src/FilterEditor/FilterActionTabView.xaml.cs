namespace ZenreVex.FilterEditor
{
	// Interaction logic for FilterActionTabView.xaml
	public partial class FilterActionTabView
	{
		/// <summary>
		/// Loads the XAML content; this view holds no logic of its own.
		/// </summary>
		public FilterActionTabView()
		{
			InitializeComponent();
		}
	}
}
