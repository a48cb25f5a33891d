using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	public static class AmountExtensions
	{
		/// <summary>
		/// An amount in a currency, converted to the main currency.
		/// </summary>
		public static double InMainCurrency(this int amount, Currencies currency)
		{
			return ((double)amount).ConvertCurrencies(currency, ConfigCurrencies.I.MainCurrency);
		}
	}
}
