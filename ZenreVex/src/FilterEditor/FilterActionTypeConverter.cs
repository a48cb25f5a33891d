/*
 * Turns a FilterActionTypes value into its localized display text, read from the FilterEditor
 * resources.
 */
using System;
using System.Globalization;
using Common;

namespace ZenreVex.FilterEditor
{
	/// <summary>
	/// Returns human readableRepresentation for FilterActionType.
	/// </summary>
	public class FilterActionTypeConverter : MarkupConverter
	{
		/// <summary>
		/// Each of the ten action types has its own resource string. Any other enum value throws
		/// ArgumentOutOfRangeException, and a value that is not a FilterActionTypes fails at the
		/// cast before the switch is reached.
		/// </summary>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			switch ((FilterActionTypes) value)
			{
				case FilterActionTypes.PlayerBets:
					return ZenreVex.Properties.FilterEditor.PlayerBets;
				case FilterActionTypes.PlayerCalls:
					return ZenreVex.Properties.FilterEditor.PlayerCalls;
				case FilterActionTypes.PlayerRaises:
					return ZenreVex.Properties.FilterEditor.PlayerRaises;
				case FilterActionTypes.PlayerFolds:
					return ZenreVex.Properties.FilterEditor.PlayerFolds;
				case FilterActionTypes.PlayerChecks:
					return ZenreVex.Properties.FilterEditor.PlayerChecks;
				case FilterActionTypes.VillainBets:
					return ZenreVex.Properties.FilterEditor.VillainBets;
				case FilterActionTypes.VillainCalls:
					return ZenreVex.Properties.FilterEditor.VillainCalls;
				case FilterActionTypes.VillainChecks:
					return ZenreVex.Properties.FilterEditor.VillainChecks;
				case FilterActionTypes.VillainFolds:
					return ZenreVex.Properties.FilterEditor.VillainFolds;
				case FilterActionTypes.VillainRaises:
					return ZenreVex.Properties.FilterEditor.VillainRaises;
				default:
					throw new ArgumentOutOfRangeException("value");
			}
		}
	}
}
