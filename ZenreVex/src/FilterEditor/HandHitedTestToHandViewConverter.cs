/*
 * Turns a bound HandHitedTest into a HandView of its hand, built for its HitedPlayer; a value of
 * any other type makes the cast throw.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.FilterEditor
{
	public class HandHitedTestToHandViewConverter : MarkupConverter
	{
		#region Методы

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var hitedTest = (HandHitedTest) value;
			return new HandView(HandViewProps.Create(hitedTest.Hand).Player(hitedTest.HitedPlayer).Build());
		}

		#endregion //Методы
	}
}
