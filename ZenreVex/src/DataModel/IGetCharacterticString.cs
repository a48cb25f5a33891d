namespace ZenreVex.DataModel
{
	/// <summary>
	/// Gives the string that characterises an object.
	/// </summary>
	public interface IGetCharacterticString
	{
		string GetCharString(object obj);
	}
}
