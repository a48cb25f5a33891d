using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// Gives the currency in which an object's amounts are counted.
	/// </summary>
	public interface IHasCurrency
	{
		Currencies Currency { get; }
	}
}
