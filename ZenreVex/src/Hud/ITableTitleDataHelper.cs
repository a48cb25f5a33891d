namespace ZenreVex.Hud
{
	/// <summary>
	/// Reads table data from a table window's title text.
	/// </summary>
	public interface ITableTitleDataHelper
	{
		TableTitleData GetData(string tableTitle);
	}
}
