using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Mutations;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A filter's stat as its popup shows it: the filter's description, the value with its cases and
    /// opportunities, and the stat's diagrams below.
    /// </summary>
    public abstract class StatPopupView : UserControl
    {
        protected StatPopupView(StatisticsViewData data, StatisticsViewContext context, Filter filter, params FrameworkElement[] diagrams)
        {
            var stat = StatValueHelper.GetStatValue(data.StatData?.Cases ?? 0, data.StatData?.Opportunities ?? 0);
            var panel = new StackPanel
            {
                Children =
                {
                    filter.GetDescriptionView(false),
                    new TextBlock { Text = $"{StatValueHelper.AddPrecedingZeroIfNeeded(stat.ValueString, context)} ({stat.Cases}/{stat.Opps})", Margin = new Thickness(0, 4, 0, 4) }.WithFontOptions(FontOptions.Default)
                }
            };
            foreach (var diagram in diagrams)
                panel.Children.Add(diagram);
            Content = panel;
        }
    }

    /// <summary>
    /// The popup of a preflop stat: its preflop diagram, of the size sizeId (PreflopDiagramAllowedSizes).
    /// </summary>
    public class PreflopStatPopupView : StatPopupView
    {
        public PreflopStatPopupView(int sizeId, StatisticsViewData data, StatisticsViewContext context, Filter filter)
            : base(data, context, filter, ManualTreeHelper.BuildVisualTree(null, new PreflopDiagramViewLogical(new PreflopDiagramOptions { FilterId = filter.Id, SizeId = sizeId }, data, context)))
        {
        }
    }

    /// <summary>
    /// The popup of a postflop stat: its postflop diagram, as wide as a preflop diagram of the size
    /// sizeId, over its hands.
    /// </summary>
    public class PostflopStatPopupView : StatPopupView
    {
        public PostflopStatPopupView(int sizeId, StatisticsViewData data, StatisticsViewContext context, Filter filter)
            : base(data, context, filter,
                ManualTreeHelper.BuildVisualTree(null, new PostflopDiagramViewLogical(new PostflopDiagramCellContent { FilterId = filter.Id, ShowPercents = true }, data))
                    .With(x => x.Width = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(sizeId).Edge)
                    .With(x => x.HorizontalAlignment = HorizontalAlignment.Left),
                ManualTreeHelper.BuildVisualTree(null, new HandsContainerViewLogical(data, context, filter, new Size(450, 400), false, null)))
        {
        }
    }
}
