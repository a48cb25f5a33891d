using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Expressions.Custom
{
	/// <summary>
	/// Evaluates expression stats and badge conditions: NCalc expressions whose parameters [id] stand
	/// for the stat (percent) of the filter with that id, e.g. "[12] - [15]" or "[12] > 30".
	/// </summary>
	public static class ExpressionHelper
	{
		private static readonly Regex FilterIdRegex = new Regex(@"\[(\d+)\]", RegexOptions.Compiled);

		/// <summary>
		/// The value of the expression with the player's stats; a filter without opportunities counts
		/// as NaN. Null when the expression is empty or can't be evaluated.
		/// </summary>
		public static object TryEvaluate(string expression, GameTypeStatData statData)
		{
			if (string.IsNullOrWhiteSpace(expression))
				return null;

			try
			{
				var ncalc = new NCalc.Expression(expression, NCalc.EvaluateOptions.IgnoreCase);
				ncalc.EvaluateParameter += (name, args) =>
					args.Result = int.TryParse(name, out var filterId) ? statData?.GetStatData(filterId)?.StatValueDouble() ?? double.NaN : double.NaN;
				return ncalc.Evaluate();
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static IEnumerable<int> GetFilterIds(string expression)
		{
			return expression == null ? Enumerable.Empty<int>() : FilterIdRegex.Matches(expression).Cast<Match>().Select(x => int.Parse(x.Groups[1].Value)).Distinct();
		}

		public static bool DependsOnBoard(this ExpressionStat expressionStat)
		{
			return GetFilterIds(expressionStat.Expression).Any(x => x.GetFilter()?.DependsOnBoard() == true);
		}

		public static bool DependsOnHoleCardsPs(this ExpressionStat expressionStat)
		{
			return GetFilterIds(expressionStat.Expression).Any(x => x.GetFilter()?.DependsOnHoleCardsPs() == true);
		}
	}
}
