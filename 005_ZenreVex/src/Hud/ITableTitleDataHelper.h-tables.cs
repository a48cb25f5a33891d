namespace ZenreVex.Hud
{
	public partial interface ITableTitleDataHelper
	{
		TableTitleData GetData(string tableTitle);
	}
}
