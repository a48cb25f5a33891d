namespace ZenreVex.Hud
{
	public class TableTitleData
	{
		public string TableName;
		public bool IsCap;
		public bool IsOmaha;
		public bool IsLimit;
		public bool IsPotLimit;
		public bool IsZoom;
	}
}
