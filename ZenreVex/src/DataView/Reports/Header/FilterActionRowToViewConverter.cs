/*
 * Builds a WPF Grid from the action strings of a filter action row view model. Each action gets
 * its own column and a centred text block. Every action except the last is followed by a thin
 * vertical separator.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView.Reports.Header
{
    /// <summary>
    /// Converts action row into Grid view.
    /// </summary>
    public class FilterActionRowToViewConverter : MarkupConverter
    {
        private static Brush SeparatorBrush = "#80000000".ToBrush();
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A direct cast: any other value type throws InvalidCastException, and a null value
            // throws when Actions is read.
            var actions = ((IFilterActionRowViewModel) value).Actions;
            // add headers
            var result = new Grid();
            for (var i = 0; i < actions.Count; i++)
            {
                var action = actions[i];
                // Every column shares one size group name. Inside a Grid.IsSharedSizeScope, all
                // these columns therefore take the width of the widest cell, across grids as well
                // as within one.
                result.ColumnDefinitions.Add(new ColumnDefinition { SharedSizeGroup = "FilterActionRows" });
                if (i != actions.Count - 1)
                {
                    result.AddChild(new StackPanel { Orientation = Orientation.Horizontal }.WithChildren(new TextBlock { Text = action }.AlignToCenter(),
                                          new Separator { Background = SeparatorBrush, Width = 1, Height = 20 }.WithMargin(4, 0, 4, 0).AlignToCenter()),
                                          column: i);
                }
                else result.AddChild(new TextBlock { Text = action }.AlignToCenter(), column: i);
            }
            return result;
        }
    }
}
