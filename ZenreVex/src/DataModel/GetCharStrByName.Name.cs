namespace ZenreVex.DataModel
{
	public partial class GetCharStrByName
	{
		/// <summary>
		/// The object's Name property.
		/// </summary>
		public string GetCharString(object obj)
		{
			return obj.GetType().GetProperty("Name")?.GetValue(obj)?.ToString();
		}
	}
}
