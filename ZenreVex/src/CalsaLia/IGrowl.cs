namespace CalsaLia
{
	/// <summary>
	/// Shows short notifications to the user.
	/// </summary>
	public interface IGrowl
	{
	}
}
