/*
 * Draws a fixed-size preview of the preflop diagram from a built-in sample range, so that changes
 * to the preflop diagram settings can be seen at once. The constructor fills 13 by 13 call and
 * raise count tables. CrateOrUpdateChildren turns those tables, together with the current settings
 * model, into cell render data and replaces the child visuals. Once the data context is set, the
 * view subscribes to the view model, both color range lists, each color range, its range and its
 * color picker. Any of those events rebuilds the whole preview.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class ConfigPreflopDiagramPreviewView : SimpleGrid
    {
        /// <summary>
        /// Size entry with id 1 from the allowed sizes; it fixes the control's width, height and
        /// brushes, and each cell's edge is one thirteenth of its Edge.
        /// </summary>
        private PreflopDiagramSize _diagramSize;
        /// <summary>
        /// Static, so every preview instance shares this one brush cache, which is passed to the
        /// renderer.
        /// </summary>
        public static BrushCache PreflopDiagramBrushCache = new BrushCache();

        /// <summary>
        /// Render data for non-empty cells only; it is cleared and refilled on each rebuild and
        /// then handed to the renderer.
        /// </summary>
        private List<PreflopDiagramCellRenderData> Cells = new List<PreflopDiagramCellRenderData>();

        /// <summary>
        /// Read for every cell when the cells are rebuilt; the metadata registers only the default
        /// value true.
        /// </summary>
        public static readonly DependencyProperty IsDoubleDiagramProperty = DependencyProperty.Register(
            "IsDoubleDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));

        public static readonly DependencyProperty IsRaiseDiagramProperty = DependencyProperty.Register(
            "IsRaiseDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));

        /// <summary>
        /// Sample counts indexed [row][column], filled once in the constructor and not written
        /// anywhere else.
        /// </summary>
        private int[][] _callRangeCounts;
        private int[][] _raiseRangeCounts;

        /// <summary>
        /// Read afresh from DataContext on each access, so every handler works with the current
        /// data context.
        /// </summary>
        private ConfigPreflopDiagramViewModel ViewModel => DataContext.Cast<ConfigPreflopDiagramViewModel>();

        /// <summary>
        /// The preview shows a sample range: the higher a cell's ranks, the more raises; middling
        /// cells get calls.
        /// </summary>
        public ConfigPreflopDiagramPreviewView()
        {
            _diagramSize = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(1);
            _callRangeCounts = new int[13][];
            _raiseRangeCounts = new int[13][];
            for (int row = 0; row < 13; row++)
            {
                _callRangeCounts[row] = new int[13];
                _raiseRangeCounts[row] = new int[13];
                for (int column = 0; column < 13; column++)
                {
                    // Strength falls from 24 at row 0, column 0 to 0 at row 12, column 12 and is
                    // symmetric in row and column. Raises start above 14: the corner gets 10, and
                    // row 2, column 3 (strength 19) gets 5. Calls form a band that peaks at
                    // strength 13 with min(7, 7) = 7, is 1 at strengths 7 and 19, and is zero at 6
                    // or less and at 20 or more, so the corner has raises only.
                    int strength = 24 - row - column;
                    _raiseRangeCounts[row][column] = Math.Max(0, strength - 14);
                    _callRangeCounts[row][column] = Math.Max(0, Math.Min(strength - 6, 20 - strength));
                }
            }
        }

        public bool IsDoubleDiagram
        {
            get => (bool) GetValue(IsDoubleDiagramProperty);
            set => SetValue(IsDoubleDiagramProperty, value);
        }

        public bool IsRaiseDiagram
        {
            get => (bool) GetValue(IsRaiseDiagramProperty);
            set => SetValue(IsRaiseDiagramProperty, value);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Hooks that read the view model are attached only here, once a data context can
            // arrive; size and background come from the fixed size entry.
            DataContextChanged += OnViewModelChanged;

            Width = _diagramSize.Edge;
            Height = _diagramSize.Edge;
            Background = PreflopDiagramBrushProvider.GetBackgroundBrush(_diagramSize.Id);
        }

        private void OnViewModelChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Builds first so the preview reflects the new view model, then subscribes. Union
            // drops duplicates by the items' default equality, so a color range present in both
            // lists is subscribed once.
            CrateOrUpdateChildren();
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;

            ViewModel.CallColorRanges.Items.Union(ViewModel.RaiseColorRanges.Items)
                .ForEach(SubscribeToColorRange);
            ViewModel.CallColorRanges.Items.CollectionChanged += OnCallColorRangesCollectionChanged;
            ViewModel.RaiseColorRanges.Items.CollectionChanged += OnRaiseColorRangesCollectionChanged;
        }

        /// <summary>
        /// Connects three change sources of one color range to a rebuild: its own properties, its
        /// range's properties and its picker's color.
        /// </summary>
        private void SubscribeToColorRange(ColorRangeViewModel addedColorRange)
        {
            addedColorRange.PropertyChanged += OnColorRangePropertyChanged;
            addedColorRange.Range.PropertyChanged += OnRangePropertyChanged;
            addedColorRange.ColorPicker.SelectedColorChanged += OnSelectedColorChanged;
        }

        private void CrateOrUpdateChildren()
        {
            // The current settings model is passed to each cell together with the sample counts.
            var confPreflopDiagram = ViewModel.GetModel();
            Children.Clear();
            Cells.Clear();

            // First pass: for each cell with calls and for each cell with raises, add the count
            // divided by that cell's weight, then average over those cells. Both averages go to
            // every cell.
            int raiseCellCount = 0;
            int callCellCount = 0;
            double raiseFractionSum = 0d;
            double callFractionSum = 0d;
            for (int row = 0; row < 13; row++)
            {
                for (int column = 0; column < 13; column++)
                {
                    int callCount = _callRangeCounts[row][column];
                    int raiseCount = _raiseRangeCounts[row][column];
                    if (callCount > 0)
                    {
                        callFractionSum += callCount /
                            (double) PreflopDiagramHelper.GetCellWeight(13 * column + row);
                        ++callCellCount;
                    }

                    if (raiseCount > 0)
                    {
                        raiseFractionSum += raiseCount /
                            (double) PreflopDiagramHelper.GetCellWeight(13 * column + row);
                        ++raiseCellCount;
                    }
                }
            }

            // Both divisors are positive for the fixed sample, because cell 0,0 has 10 raises and
            // strength-13 cells have 7 calls, so these averages are finite.
            double raiseFraction = raiseFractionSum / raiseCellCount;
            double callFraction = callFractionSum / callCellCount;

            for (int row = 0; row < 13; row++)
            {
                for (int column = 0; column < 13; column++)
                {
                    int callCount = _callRangeCounts[row][column];
                    int raiseCount = _raiseRangeCounts[row][column];
                    // The lists hold the indices 0 to count minus one, so their lengths equal the
                    // cell's call and raise counts.
                    var combos = new List<int>();
                    var colorHands = new List<int>();
                    for (int index = 0; index < callCount; index++)
                    {
                        combos.Add(index);
                    }

                    for (int colorIndex = 0; colorIndex < raiseCount; colorIndex++)
                    {
                        colorHands.Add(colorIndex);
                    }

                    // Cells with neither calls nor raises get no render data. The id row * 13 +
                    // column is at most 168, which fits in a byte.
                    if (callCount > 0 || raiseCount > 0)
                    {
                        Cells.Add(new PreflopDiagramCellRenderData((byte) (row * 13 + column), combos, colorHands,
                            raiseFraction, callFraction, IsRaiseDiagram,
                            default(NicknameRoom), IsDoubleDiagram, _diagramSize, confPreflopDiagram));
                    }
                }
            }

            // The data renderer is added first and the foreground rectangle last, so the rectangle
            // is drawn over it. The rectangle ignores hit tests, so input reaches the layer below.
            Children.Add(new PreflopDiagramDataRendered(Cells, _diagramSize.Edge / 13d, PreflopDiagramBrushCache, _diagramSize));
            Children.Add(new Rectangle
            {
                Fill = PreflopDiagramBrushProvider.GetForegroundBrush(_diagramSize.Id),
                IsHitTestVisible = false
            });
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CrateOrUpdateChildren();
        }

        private void OnCallColorRangesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CrateOrUpdateChildren();
            // NewItems is null when nothing was added, as on a removal or a reset; only added
            // color ranges need subscribing.
            if (e.NewItems == null)
            {
                return;
            }

            foreach (var item in e.NewItems)
            {
                SubscribeToColorRange(item.Cast<ColorRangeViewModel>());
            }
        }

        private void OnRaiseColorRangesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CrateOrUpdateChildren();
            if (e.NewItems == null)
            {
                return;
            }

            foreach (var item in e.NewItems)
            {
                SubscribeToColorRange(item.Cast<ColorRangeViewModel>());
            }
        }

        /// <summary>
        /// This handler and the two below discard their arguments and rebuild the whole preview.
        /// </summary>
        private void OnColorRangePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CrateOrUpdateChildren();
        }

        private void OnRangePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CrateOrUpdateChildren();
        }

        private void OnSelectedColorChanged(string color)
        {
            CrateOrUpdateChildren();
        }
    }
}
