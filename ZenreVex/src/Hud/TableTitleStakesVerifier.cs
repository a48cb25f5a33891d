using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
	/// <summary>
	/// A table title fits a hand when it names a table and, at a cash table, shows the hand's big
	/// blind among its numbers (tournament titles show no stakes).
	/// </summary>
	public class TableTitleStakesVerifier : IVerifyTableTitle
	{
		private static readonly Regex Number = new Regex(@"\d+(?:[.,]\d+)?");

		public bool IsValid(TableTitleData data, Hand hand)
		{
			if (string.IsNullOrWhiteSpace(data?.TableName))
				return false;
			if (data.IsTourney)
				return true;
			return Number.Matches(data.TableTitle).Cast<Match>()
				.Any(x => Math.Abs(double.Parse(x.Value.Replace(',', '.'), CultureInfo.InvariantCulture) - hand.BBAmount) < 1e-6);
		}
	}
}
