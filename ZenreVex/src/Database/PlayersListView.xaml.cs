namespace ZenreVex.Database
{
	/// <summary>
	/// The players list: a PlayersListViewModel's players with their filters and search; a double
	/// click on a player opens his popup.
	/// </summary>
	public partial class PlayersListView
	{
		public PlayersListView()
		{
			InitializeComponent();
		}
	}
}
