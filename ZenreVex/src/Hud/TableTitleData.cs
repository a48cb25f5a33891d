namespace ZenreVex.Hud
{
	/// <summary>
	/// Data read from a table window's title. Only some fields are copied into a hand.
	/// </summary>
	public class TableTitleData
	{
		public string TableTitle;
		public string TableName;
		public bool IsHoldem;
		public bool IsTourney;
		public bool IsCap;
		public bool IsOmaha;
		public bool IsLimit;
		public bool IsPotLimit;
		public bool IsZoom;
	}
}
