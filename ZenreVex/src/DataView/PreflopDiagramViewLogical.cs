/*
 * Builds a player's 13x13 preflop hand diagram from per-cell lists of hand ids, split into call
 * and raise hands, and shows either the drawn grid or, when restrictions apply, a text list of
 * range groups with hand counts. RecalcCells must run first, in the constructor, because it fills
 * both Cells and PreflopRangeGroupDatas, which GetRootView, the hover handlers and the copy
 * commands read. Hovering a cell or group opens a hand-list popup that is linked into
 * PopupTreeHelper's parent/child tree, and the static mouse-leave handlers use those links to
 * decide which popups to close. The context menu exports Cells to the clipboard in several
 * formats.
 */
using Common;
using Common.Helpers;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.DataView.Services;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;
using ZenreVex.Properties;
using MaterialDalronexDesign;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.DataView
{
    public class PreflopDiagramViewLogical : GridLogical
    {
        /// <summary>
        /// Options supply FilterId, used for both stat lookup and filter lookup, and SizeId, which
        /// selects the diagram size and background brush.
        /// </summary>
        readonly PreflopDiagramOptions preflopDiagramOptions;
        readonly StatisticsViewData stateInfoData;
        readonly StatisticsViewContext viewContext;
        readonly bool forceVpipPfrCalculation;
        readonly int vpip;
        /// <summary>
        /// Tri-state: true means the filter ends on a raise, so only raise hands are shown; false
        /// means only call hands; null means unknown, and raise and call hands are merged. It is
        /// filled lazily by RecalcCells and then reused by the hover and export code.
        /// </summary>
        bool? isLastActionRaise;
        readonly PreflopRangeHoldem preflopRange;
        PreflopDiagramSize diagramSize;

        /// <summary>
        /// One render entry per preflop hand number that has data; cleared and rebuilt together
        /// with the range-group data.
        /// </summary>
        List<PreflopDiagramCellRenderData> Cells;
        /// <summary>
        /// Static, so every diagram instance draws with the same brush cache.
        /// </summary>
        public static BrushCache PreflopDiagramBrushCache;
        /// <summary>
        /// Keyed by configured range group and only filled when the view context applies
        /// restrictions; GetRestrictedView lists its values.
        /// </summary>
        public Dictionary<PreflopRangeGroup, PreflopRangeGroupData> PreflopRangeGroupDatas = new Dictionary<PreflopRangeGroup, PreflopRangeGroupData>();

        static readonly Brush LightGrey = "#7f7f7f".ToBrush();

        static PreflopDiagramViewLogical()
        {
            PreflopDiagramBrushCache = new BrushCache();
        }

        public PreflopDiagramViewLogical(PreflopDiagramOptions preflopDiagramOptions, StatisticsViewData stateInfoData, StatisticsViewContext viewContext)
        {
            this.preflopDiagramOptions = preflopDiagramOptions;
            this.stateInfoData = stateInfoData;
            this.viewContext = viewContext;
            diagramSize = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(preflopDiagramOptions.SizeId);
            Cells = new List<PreflopDiagramCellRenderData>();
            RecalcCells();
        }

        /// <summary>
        /// Rebuilds the cells when the hand id of the last entry in the stored preflop cell data
        /// already appears in a current cell's call or raise list. A missing id or an id of 0
        /// leaves everything unchanged. It sets RequiresUpdate before clearing so the caller
        /// redraws.
        /// </summary>
        void ResetIfOldInfoIsForThisPlayer()
        {
            var infoHandId = stateInfoData.GameTypeStatData?.GetStatData(this.preflopDiagramOptions.FilterId)?.PreflopDiagramData?.PreflopCellDatas?.LastOrDefault().HandId;

            if (infoHandId.HasValue && infoHandId.Value != 0)
            {
                var lastHandId = infoHandId.Value;

                var containLastHand = this.Cells.Any(x => x.CallHands.Contains(lastHandId) || x.RaiseHands.Contains(lastHandId));
                if (containLastHand)
                {
                    this.RequiresUpdate = true;
                    this.Cells.Clear();
                    RecalcCells();
                }
            }
        }

        void RecalcCells()
        {
            // The proxy call takes two flags that are on only outside range research reports. The
            // exclude-if-faced-raise option comes from the research or popup setting, depending on
            // the report type, and is always off in hero statistics mode.
            var preflopDiagramData = this.stateInfoData.GameTypeStatData?.GetStatData(this.preflopDiagramOptions.FilterId)?.GetPreflopDiagramData()?.GetDataProxy(
                this.forceVpipPfrCalculation,
                this.vpip,
                !this.viewContext.IsRangeResearchReport,
                this.preflopRange?.Range,
                (this.viewContext.IsRangeResearchReport ?
                    ConfigPreflopDiagram.I.ExcludeIfFacedRaiseOrBetInRangeResearch
                    : ConfigPreflopDiagram.I.ExcludeIfFacedRaiseOrBetInHudPopups) &&
                    !this.viewContext.IsHerosStatisticsMode,
                !this.viewContext.IsRangeResearchReport);

            // Without diagram data no cell is added, so the view draws an empty grid and the
            // export commands stay disabled.
            if (preflopDiagramData == null)
                return;

            // The stored filter for FilterId wins; only a custom-filter range research report
            // falls back to its own custom filter.
            var filter = MultyEntityExtensions.GetEntity<Filter>(this.preflopDiagramOptions.FilterId)
                         ?? (this.viewContext.IsRangeResearchReport && this.viewContext.RangeReseachReport.IsCustomFilterReport
                              ? this.viewContext.RangeReseachReport.CustomFilter
                              : null);

            if (filter == null)
                return;

            var attachedFilterHasPreflopData = CanFilterProduceCustomDiagramData(this.viewContext, this.preflopDiagramOptions, filter);

            // Evaluated only while still null, so a known answer is kept across rebuilds, but a
            // null answer is asked for again on each rebuild.
            if (this.isLastActionRaise == null)
                this.isLastActionRaise = filter.IsLastPlayersActionRaise();

            // Mode 1: the filter builds a second diagram, so each cell keeps separate raise and
            // call lists with their own averages.
            if (attachedFilterHasPreflopData)
            {
                double callAverageRecalc = GetAverageVPIP(preflopDiagramData.CallHands);
                double raiseAverageRecalc = GetAverageVPIP(preflopDiagramData.RaiseHands);

                // Visits every hand number present in either dictionary once, whether it has
                // calls, raises or both.
                foreach (var handNumber in preflopDiagramData.CallHands.Select(x => x.Key).Union(preflopDiagramData.RaiseHands.Select(x => x.Key)).Distinct())
                {
                    var raiseHands = preflopDiagramData.GetHands(true, handNumber);
                    var callHands = preflopDiagramData.GetHands(false, handNumber);
                    Cells.Add(new PreflopDiagramCellRenderData(handNumber,
                                                                raiseHands,
                                                                callHands,
                                                                callAverageRecalc,
                                                                raiseAverageRecalc,
                                                                this.isLastActionRaise,
                                                                this.stateInfoData.Player,
                                                                true,
                                                                this.diagramSize,
                                                                null));

                    // A cell's hands count toward its range group only when the list chosen by the
                    // last action, or the union of both when that is unknown, is non-empty.
                    if (this.viewContext.IsRestrictionsApplied)
                    {
                        List<int> handsUnion = this.isLastActionRaise.HasValue
                                                ? this.isLastActionRaise.Value
                                                    ? raiseHands
                                                    : callHands
                                                : raiseHands.Union(callHands).ToList();

                        if (handsUnion.Count > 0)
                        {
                            GetPreflopRangeGroupData(handNumber).AddPreflopHand(handNumber, handsUnion);
                        }
                    }
                }

                return;
            }

            // Mode 2: the last action is known, so only the matching dictionary is drawn and the
            // other side gets an empty list and a zero average.
            if (this.isLastActionRaise.HasValue)
            {
                if (this.isLastActionRaise.Value)
                {
                    double raiseAverage = GetAverageVPIP(preflopDiagramData.RaiseHands);
                    foreach (var hand in preflopDiagramData.RaiseHands)
                    {
                        Cells.Add(new PreflopDiagramCellRenderData(hand.Key,
                                                                    hand.Value,
                                                                    new List<int>(),
                                                                    0,
                                                                    raiseAverage,
                                                                    this.isLastActionRaise,
                                                                    this.stateInfoData.Player,
                                                                    false,
                                                                    this.diagramSize,
                                                                    null));
                        if (this.viewContext.IsRestrictionsApplied)
                        {
                            if (hand.Value.Count > 0)
                            {
                                this.GetPreflopRangeGroupData(hand.Key).AddPreflopHand(hand.Key, hand.Value);
                            }
                        }
                    }
                }
                else
                {
                    var callAverageOnlyCall = GetAverageVPIP(preflopDiagramData.CallHands);
                    foreach (var hand in preflopDiagramData.CallHands)
                    {
                        Cells.Add(new PreflopDiagramCellRenderData(hand.Key,
                            new List<int>(),
                            hand.Value,
                            callAverageOnlyCall,
                            0,
                            this.isLastActionRaise,
                            this.stateInfoData.Player,
                            false,
                            this.diagramSize,
                            null));

                        if (this.viewContext.IsRestrictionsApplied)
                        {
                            if (hand.Value.Count > 0)
                            {
                                this.GetPreflopRangeGroupData(hand.Key).AddPreflopHand(hand.Key, hand.Value);
                            }
                        }
                    }
                }
                return;
            }

            // Mode 3: the last action is unknown, so both sides are merged into one list per cell,
            // passed in the raise slot.
            double callAverage = GetAverageVPIP(preflopDiagramData.CallHands);
            double raiseAverageAll = GetAverageVPIP(preflopDiagramData.RaiseHands);
            // Weights each side's average by its number of cells. For example, a call average of
            // 0.5 over 10 cells and a raise average of 0.2 over 30 cells give (5 + 6) / 40 =
            // 0.275. With both dictionaries empty this is NaN in double arithmetic, but the loop
            // then adds no cell.
            double allAverage = (callAverage * preflopDiagramData.CallHands.Count + raiseAverageAll * preflopDiagramData.RaiseHands.Count) / (preflopDiagramData.CallHands.Count + preflopDiagramData.RaiseHands.Count);

            // foreach by all possible hand numbers
            foreach (var handNumber in preflopDiagramData.CallHands.Select(x => x.Key).Union(preflopDiagramData.RaiseHands.Select(x => x.Key)).Distinct())
            {
                var raiseHands = preflopDiagramData.GetHands(true, handNumber);
                var callHands = preflopDiagramData.GetHands(false, handNumber);
                // Union removes a hand id that is listed as both raise and call, so each hand
                // counts once in the merged cell.
                var allHands = raiseHands.Union(callHands).ToList();

                Cells.Add(new PreflopDiagramCellRenderData(handNumber,
                                                            allHands,
                                                            new List<int>(),
                                                            0,
                                                            allAverage,
                                                            this.isLastActionRaise,
                                                            this.stateInfoData.Player,
                                                            true,
                                                            this.diagramSize,
                                                            null));

                if (this.viewContext.IsRestrictionsApplied)
                {
                    if (allHands.Count > 0)
                    {
                        this.GetPreflopRangeGroupData(handNumber).AddPreflopHand(handNumber, allHands);
                    }
                }
            }
        }

        /// <summary>
        /// Divides each cell's hand count by that cell's weight and averages the ratios over the
        /// number of cells, not over hands. Two cells with ratios 0.5 and 0.25 give 0.375. An empty
        /// dictionary gives NaN.
        /// </summary>
        double GetAverageVPIP(Dictionary<byte, List<int>> hands)
        {
            return hands.Sum(x => (double)x.Value.Count / (double)PreflopDiagramHelper.GetCellWeight(x.Key)) / hands.Count;
        }

        /// <summary>
        /// Returns false as soon as a configuration switch disables the alternative range for the
        /// current context (HUD, main or assigned popups, stat info views), or the stat-info views
        /// are set to show it separately, or the filter does not build a second diagram. Only when
        /// none of these apply does RecalcCells use the split raise/call mode.
        /// </summary>
        bool CanFilterProduceCustomDiagramData(StatisticsViewContext viewContext, PreflopDiagramOptions preflopDiagramOptions, Filter filter)
        {
            if (viewContext.IsHud && ConfigPreflopDiagram.I.DisplayAlternativeRangeInHUD == false)
                return false;

            if (ConfigPreflopDiagram.I.DisplayAlternativeRangeInPopups == false
                && (viewContext.IsMainPopup || viewContext.IsAssignedPopup))
                return false;

            if (ConfigPreflopDiagram.I.DisplayAlternativeRangeInStatInfo == false
                && (viewContext.IsStatsPopup || viewContext.IsRangeResearchSingleStatReport))
                return false;

            if (ConfigPreflopDiagram.I.SeparateAlternativeRangeInStatInfo
                && (viewContext.IsStatsPopup || viewContext.IsRangeResearchSingleStatReport))
                return false;

            if (filter != null && filter.BuildSecondDiagram == false)
                return false;

            return true;
        }

        /// <summary>
        /// Ignores the existing view and builds a fresh one from the current cells.
        /// </summary>
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return GetRootView();
        }

        public override FrameworkElement GetRootView()
        {
            SimpleGrid root;

            // In restricted mode no grid is drawn; the range-group text view replaces it.
            if (this.viewContext.IsRestrictionsApplied)
            {
                return GetRestrictedView();
            }

            root = new SimpleGrid();
            root.Width = this.diagramSize.Edge;
            root.Height = this.diagramSize.Edge;

            root.Background = PreflopDiagramBrushProvider.GetBackgroundBrush(preflopDiagramOptions.SizeId);

            // The drawn element is the grid's first child; each cell edge is a thirteenth of the
            // diagram edge, one per rank.
            var renderedImage = new PreflopDiagramDataRendered(this.Cells, this.diagramSize.Edge / 13, PreflopDiagramBrushCache, diagramSize);

            // Hover events are raised per drawn cell, so one handler on the whole image serves all
            // 169 cells.
            DrawnElementMouseEvents.SetEnabled(renderedImage, true);
            DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(renderedImage, OnMouseHoverCell);
            renderedImage.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
            root.Children.Add(renderedImage);
            root.ContextMenu = GetContextMenu(renderedImage);

            // Overlay is drawn above the cells but lets clicks and hovers pass through to the
            // image beneath.
            var foreground = new Rectangle()
            {
                Fill = PreflopDiagramBrushProvider.GetForegroundBrush(this.diagramSize.Id),
                IsHitTestVisible = false
            };

            if (diagramSize.ShowCardMarkers)
            {
                // The negative margin extends the overlay up and left, presumably over the card
                // markers drawn outside the cell area.
                foreground.Margin = new Thickness(-10, -10, 0, 0);
            }

            root.Children.Add(foreground);

            // Square corners: the root grid itself is the returned view, which the
            // child-management methods below expect.
            if (this.diagramSize.CornerRadius.IsAlmostZero())
            {
                RootView = root;
                return root;
            }

            // Rounded corners: the layout becomes outer grid, then a clipping border, then the
            // diagram grid. AddChild, GetChildrenViews and RemoveChild follow this same path.
            var borderWithRounding = new ClippingBorder();
            borderWithRounding.CornerRadius = new CornerRadius(this.diagramSize.CornerRadius);
            borderWithRounding.Child = root;

            return new SimpleGrid
            {
                Children =
                {
                    borderWithRounding
                }
            };
        }

        /// <summary>
        /// Lists range groups in the order they appear in the configured group list, preceded by a
        /// hoverable total of known hands.
        /// </summary>
        public FrameworkElement GetRestrictedView()
        {
            TextBlock tb = GetTextBlock();

            var restrictedList = new List<PreflopRangeGroupData>(this.PreflopRangeGroupDatas.Values);

            var result = restrictedList.SortBy(x => ConfigPreflopDiagram.PreflopRangeGroups.IndexOf(x.Group));
            // With no groups, only the empty styled text block is returned.
            if (result.Count <= 0)
            {
                return tb.PackedIntoWrapPanel();
            }

            var totalInline = new Run("Total ")
            {
                Foreground = LightGrey
            };

            tb.Inlines.Add(totalInline);
            // The total sums HandsCount over all groups. This run has no Tag, which the hover
            // handler reads as the all-hands case.
            var allSum = new Run(string.Format("{0}", result.Sum(x => x.HandsCount)));
            tb.Inlines.Add(allSum);
            var otherInline = new Run(" hands are known:")
            {
                Foreground = LightGrey
            };

            tb.Inlines.Add(otherInline);

            MouseHovering.SetEnable(allSum, true);
            MouseHovering.AddMouseHoverHandler(allSum, OnMouseHoverCellRestricted);
            MouseHovering.SetDelayMs(allSum, ConfigStatsPopupGeneral.HoverDelay(viewContext.IsHud));
            // Hover makes a run bold; leaving undoes it and hands off to the shared popup-tree
            // leave logic.
            allSum.MouseLeave += (s, e) =>
            {
                allSum.FontWeight = FontWeights.Normal;
                PopupTreeHelper.OnMousLeaveRootElement(s, e);
            };

            tb.Inlines.Add(new LineBreak());

            for (int i = 0; i < result.Count; i++)
            {
                // The Tag carries the group data so the hover handler can list that group's hands
                // and range.
                var clickableRun = new Run(result[i].Group.Name)
                {
                    Tag = result[i]
                };

                MouseHovering.SetEnable(clickableRun, true);
                MouseHovering.AddMouseHoverHandler(clickableRun, OnMouseHoverCellRestricted);
                MouseHovering.SetDelayMs(clickableRun, ConfigStatsPopupGeneral.HoverDelay(viewContext.IsHud));
                clickableRun.MouseLeave += (s, e) =>
                {
                    clickableRun.FontWeight = FontWeights.Normal;
                    PopupTreeHelper.OnMousLeaveRootElement(s, e);
                };

                tb.Inlines.Add(clickableRun);

                // A line break goes between group names but not after the last one.
                if (i != result.Count - 1)
                {
                    tb.Inlines.Add(new LineBreak());
                }
            }

            // Leaving the whole text block clears bold from every run, in case a run's own leave
            // event was missed.
            tb.MouseLeave += (s, e) => tb.Inlines.OfType<Run>().ForEach(x => x.FontWeight = FontWeights.Normal);

            return tb.PackedIntoWrapPanel();
        }

        /// <summary>
        /// Adds to the diagram grid, which is the root itself for square corners or the grid inside
        /// the clipping border otherwise.
        /// </summary>
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            if (diagramSize.CornerRadius.IsAlmostZero())
            {
                rootView.Cast<SimpleGrid>().Children.Add(child);
                return;
            }

            rootView
                .Cast<SimpleGrid>()
                .Children[0]
                .Cast<Border>()
                .Child
                .Cast<SimpleGrid>()
                .Children.Add(child);
        }

        /// <summary>
        /// Yields only the first child of the diagram grid, which GetRootView makes the rendered
        /// cell image.
        /// </summary>
        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            if (diagramSize.CornerRadius.IsAlmostZero())
            {
                yield return rootView.Cast<SimpleGrid>().Children[0].Cast<FrameworkElement>();
                yield break;
            }

            yield return rootView.Cast<SimpleGrid>().Children[0].Cast<Border>().Child
                .Cast<SimpleGrid>().Children[0].Cast<FrameworkElement>();
        }

        /// <summary>
        /// Removes view from root
        /// </summary>
        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            // Uses the same square-or-rounded path as AddChild.
            if (diagramSize.CornerRadius.IsAlmostZero())
            {
                rootView.Cast<SimpleGrid>().Children.Remove(child);
                return;
            }

            rootView
                .Cast<SimpleGrid>()
                .Children[0]
                .Cast<Border>()
                .Child
                .Cast<SimpleGrid>()
                .Children.Remove(child);
        }

        void OnMouseHoverCell(object sender, DrawnElementEventArgs e)
        {
            var cell = (UIElement)sender;

            // Returns early with no popup when this is a HUD and HUD popups are disabled in
            // configuration.
            if (this.viewContext.IsHud && ConfigHudGeneral.I.DisablePopups)
                return;

            var diagramDrawnElement = (PreflopDiagramCellDrawnElement)e.DrawnElement;

            // Closes popups opened from earlier cells first, so only one cell's hand list is open
            // at a time.
            PopupTreeHelper.CloseAllChildPopupsOfParentWindow(cell);

            var popup = ConfigurePopup(PopupWindow.CreateHandsListPopup(HandListView.Create(HandIdViewProps.FromHandIds(diagramDrawnElement.HandsIds,
                x => x.Player(viewContext.IsHerosStatisticsMode ? viewContext.HeroPlayer.Nickname : stateInfoData.Nickname)
                .NoteGroups(viewContext.NoteGroups)
                .DetectPlayerBasedOnFilter(viewContext.IsRangeResearchReport)
                .DetectPlayerIfHeHitedFilterOpps(viewContext.IsRangeResearchReport)
                .DetectedByFilterPlayerHitedAction(diagramDrawnElement.IsRaiseCell.HasValue ? diagramDrawnElement.IsRaiseCell.Value ? ActionTypes.Raise : ActionTypes.Call : ((ActionTypes?)null))
                .DetectedByFilterPlayerPocketHandCellNmb(diagramDrawnElement.CellNmb)
                .Filter(preflopDiagramOptions.FilterId)
                .CustomFilter(viewContext.RangeResearchReportCustomFilter))
                ).RestrictHeight()));

            // These links let the mouse-leave handler find the popup's tree, owning element and
            // drawn cell. The popup is also registered on the parent window so window-level
            // closing reaches it.
            PopupTreeHelper.SetGuid(cell, popup);
            PopupTreeHelper.SetParentElement(popup, cell);
            PopupTreeHelper.SetChildPopupWindow(cell, popup);
            PopupTreeHelper.SetParentDrawnElement(popup, e.DrawnElement);

            var w = cell.FindParentWindow();
            if (w != null)
            {
                PopupTreeHelper.SetChildPopupWindow(w, popup);
            }

            popup.Show();

            // The delayed handler passes null event args, so the leave logic falls back to
            // Mouse.GetPosition.
            MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popup, (s, args) => OnPopupWidnowMouseLeave(s, null));
        }

        /// <summary>
        /// Chooses what to close once the mouse has left a cell popup. With nothing under the mouse
        /// the whole tree closes. Back over the owning diagram, the popup stays only if the same
        /// drawn cell is hit; otherwise that diagram's child popups close. Over another window,
        /// that window's child popups close, and with no window the tree closes. Exceptions are
        /// logged and swallowed so a failed hit test does not break mouse handling.
        /// </summary>
        public static void OnPopupWidnowMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                var popup = (PopupWindow)sender;
                var guid = PopupTreeHelper.GetGuid(popup);
                var elementUnder = HitTestHelper.GetElementUnderMouse();
                object drawnElement;

                if (elementUnder == null)
                {
                    PopupTreeHelper.ClosePopupsTree(guid);

                    return;
                }
                else if (elementUnder.Equals(PopupTreeHelper.GetParentElement(popup)))
                {
                    var mouseOverElement = elementUnder as IDrawnElementsHitTester;
                    var mousePosition = e != null ? e.GetPosition(elementUnder) : Mouse.GetPosition(elementUnder);
                    drawnElement = mouseOverElement?.GetHitedDrawnElement(mousePosition);
                    if (drawnElement == null || drawnElement != PopupTreeHelper.GetParentDrawnElement(popup))
                    {
                        PopupTreeHelper.CloseAllChildPopupsOfParentWindow(elementUnder);

                        return;
                    }
                    else
                    {
                        return;
                    }
                }

                var w = elementUnder.FindParentWindow();
                if (w == null)
                {
                    PopupTreeHelper.ClosePopupsTree(guid);

                    return;
                }

                PopupTreeHelper.CloseAllChildPopups(w);
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("in OnPopupWidnowMouseLeave", ex);
            }
        }

        /// <summary>
        /// Restricted-view counterpart of the leave handler. It uses the element directly under the
        /// mouse and does not hit-test drawn cells, because each group run is its own element.
        /// Returning to the owning run keeps the popup open.
        /// </summary>
        public static void OnPopupWindowMouseLeaveRestricted(object sender, MouseEventArgs e)
        {
            PopupWindow popup;

            popup = (PopupWindow)sender;
            var guid = PopupTreeHelper.GetGuid(popup);
            var elementUnder = (DependencyObject)Mouse.DirectlyOver;

            if (elementUnder == null)
            {
                PopupTreeHelper.ClosePopupsTree(guid);
                return;
            }

            if (!elementUnder.Equals(PopupTreeHelper.GetParentElement(popup)))
            {
                var w = elementUnder.FindParentWindow();
                if (w == null)
                {
                    PopupTreeHelper.ClosePopupsTree(guid);
                    return;
                }

                PopupTreeHelper.CloseAllChildPopups(w);
            }
        }

        /// <summary>
        /// Shared popup behaviour: height fits the working area, left drag moves, right click or
        /// moving pins it, and left click closes it.
        /// </summary>
        PopupWindow ConfigurePopup(PopupWindow p)
        {
            p
                .ReduceHeightToFitWorkingArea()
                .ToMoveWindowByLeftMouse(true)
                .ToPinOnRightClick()
                .ToPinOnMoved(true)
                .ToCloseOnLeftClick(true, null);

            return p;
        }

        /// <summary>
        /// Styled text block for the restricted view. Its foreground comes from the postflop
        /// diagram configuration.
        /// </summary>
        TextBlock GetTextBlock(string text = null)
        {
            return new TextBlock
            {
                FontSize = 14,
                Foreground = ConfigPostflopDiagram.RestrictedDiagramTextForegound,
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Text = text
            };
        }
        /// <summary>
        /// Builds a hand-list popup for a hovered range group or for the total. The group case uses
        /// the group's hand ids and shows its intersection range string above the list.
        /// </summary>
        public void OnMouseHoverCellRestricted(object sender, RoutedEventArgs e)
        {
            var run = (Run)sender;
            run.FontWeight = FontWeights.Bold;
            PopupTreeHelper.CloseAllChildPopupsOfParentWindow(run);

            var restrictedGroup = (PreflopRangeGroupData)run.Tag;

            IEnumerable<int> handIds;

            if (restrictedGroup != null)
            {
                handIds = restrictedGroup.HandIds;
            }
            else
            {
                // For the total, the ids follow the last-action flag: raise lists, call lists, or,
                // when unknown, every cell's raise and call list flattened.
                handIds = this.isLastActionRaise.HasValue
                           ? this.isLastActionRaise.Value
                                   ? this.Cells.SelectMany(x => x.RaiseHands)
                                   : this.Cells.SelectMany(x => x.CallHands)
                           : this.Cells.Select(x => x.RaiseHands)
                                .NotNull()
                                .Union(this.Cells.Select(x => x.CallHands).NotNull()).SelectMany(x => x);
            }

            // Caps the popup at the first 30 hand ids.
            handIds = handIds.Take(30);

            var popup = ConfigurePopup(new PopupWindow(5, 5)
            {
                Content = new Grid().AddRow(GridUnitType.Auto, 1)
                                   .AddRow(GridUnitType.Star, 1)
                                   .Add(GetTextBlock(restrictedGroup?.IntersectionRange?.ToRangeString()),
                                        column: 0, row: 0, leftMargin: 0, columnSpan: 1, rowSpan: 1)
                                    .Add(HandListView.Create(HandIdViewProps.FromHandIds(handIds, GetHandIdViewPropsBuilder))
                                        .RestrictHeight(), 0, 1)
                                 .WithMargin(0, 8, 0, 0),
                EnableRootScrollViewer = false
            });

            // A Tag that is not group data means the total run was hovered, hence the generic
            // title.
            popup.Title = (run.Tag as PreflopRangeGroupData)?.Group.Name ?? "all hands";

            PopupTreeHelper.SetGuid(run, popup);
            PopupTreeHelper.SetParentElement(popup, run);
            PopupTreeHelper.SetChildPopupWindow(run, popup);

            var w = run.FindParentWindow();
            if (w != null)
            {
                PopupTreeHelper.SetChildPopupWindow(w, popup);
            }

            popup.Show();

            MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popup, (s, args) => OnPopupWindowMouseLeaveRestricted(s, null));
        }

        /// <summary>
        /// Returns the data for the hand's range group, creating and storing it on first use so
        /// later hands of the same group add to one entry.
        /// </summary>
        PreflopRangeGroupData GetPreflopRangeGroupData(byte preflopHandNumber)
        {
            PreflopRangeGroupData result;

            var group = GetPreflopRangeGroup(preflopHandNumber);

            if (!this.PreflopRangeGroupDatas.TryGetValue(group, out result))
            {
                this.PreflopRangeGroupDatas.Add(group, result = new PreflopRangeGroupData(group));
            }

            return result;
        }

        /// <summary>
        /// Takes the first configured group that covers the hand, so configuration order decides
        /// overlaps. A hand no group covers throws, which aborts RecalcCells when restrictions are
        /// applied.
        /// </summary>
        PreflopRangeGroup GetPreflopRangeGroup(byte preflopHandNumber)
        {
            var group = ConfigPreflopDiagram.PreflopRangeGroups.FirstOrDefault(x => x.HitsHand(preflopHandNumber));

            if (group == null)
            {
                throw new InvalidOperationException($"Can't find preflop group for preflopHandNumber={preflopHandNumber}");
            }

            return group;
        }

        /// <summary>
        /// Each command is enabled only while at least one rendered cell has data to export.
        /// </summary>
        ContextMenu GetContextMenu(PreflopDiagramDataRendered diagramRendered)
        {
            return new ContextMenu()
            {
                Items =
                {
                    new MenuItem
                    {
                        Header = MainWindow.CopyOneColorOneWeight,
                        Command = new RelayCommand(
                            CopyOneColorOneWeightExecuteFormatted,
                            () => diagramRendered.Cells.Any(x => x.HasDataToExport))
                    },
                    new MenuItem
                    {
                        Header = MainWindow.CopyOneColorOneWeightCrev,
                        Command = new RelayCommand(
                            CopyOneColorOneWeightExecuteCardrunnersEV,
                            () => diagramRendered.Cells.Any(x => x.HasDataToExport))
                    },
                    new MenuItem
                    {
                        Header = MainWindow.CopyOneCellOneWeight,
                        Command = new RelayCommand(
                            CopyOneCellOneWeightExecuteFormatted,
                            () => diagramRendered.Cells.Any(x => x.HasDataToExport))
                    },
                    new MenuItem
                    {
                        Header = MainWindow.CopyJustNumbers,
                        Command = new RelayCommand(
                            CopyNumbersExecute,
                            () => diagramRendered.Cells.Any(x => x.HasDataToExport))
                    },
                }
            };
        }

        /// <summary>
        /// Exports the current Cells as plain numbers straight to the clipboard.
        /// </summary>
        public void CopyNumbersExecute()
        {
            ClipboardHelper.Copy(PreflopDiagramExportHelper.ExportNumbers(Cells).ToString());
        }

        /// <summary>
        /// A null export result leaves the clipboard unchanged. Failures are logged and shown to
        /// the user in a dialog rather than thrown.
        /// </summary>
        public void CopyOneCellOneWeightExecute(ExportPreflopRangeFormats format)
        {
            try
            {
                var str = PreflopDiagramExportHelper.ExportOneCellOneWeight(Cells, format);
                if (str != null)
                    ClipboardHelper.Copy(str.ToString());
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("in PreflopDiagramViewLogical.CopyOneCellOneWeightExecute", ex);
                Workflow.Get<IMessageDialogService>().ShowOkDialog(string.Format("Error: {0}", ex.Message));
            }
        }

        public void CopyOneColorOneWeightExecute(ExportPreflopRangeFormats format)
        {
            try
            {
                // A null flag is passed as true because the merged mode stores every hand in the
                // raise slot; only a known call-ending filter exports the call side.
                var str = PreflopDiagramExportHelper.ExportOneColorOneWeight(Cells, this.isLastActionRaise == null || this.isLastActionRaise.Value, format);
                if (str != null)
                    ClipboardHelper.Copy(str.ToString());
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("in PreflopDiagramViewLogical.CopyOneColorOneWeightExecute", ex);
                Workflow.Get<IMessageDialogService>().ShowOkDialog(string.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Configures the restricted-view hand lists for the player whose stats are shown, with the
        /// filter and research-report detection settings.
        /// </summary>
        HandIdViewPropsBuilder GetHandIdViewPropsBuilder(HandIdViewPropsBuilder viewPropsBuilder)
        {
            return viewPropsBuilder
               .Player(this.stateInfoData.Player.Nickname)
               .DetectPlayerBasedOnFilter(this.viewContext.IsRangeResearchReport)
               .DetectPlayerIfHeHitedFilterOpps(this.viewContext.IsRangeResearchReport)
               .Filter(this.preflopDiagramOptions.FilterId)
               .CustomFilter(this.viewContext.RangeResearchReportCustomFilter);
        }

        /// <summary>
        /// Menu entry for the one-colour export in the SimplePostflop format.
        /// </summary>
        private void CopyOneColorOneWeightExecuteFormatted()
        {
            CopyOneColorOneWeightExecute(ExportPreflopRangeFormats.SimplePostflop);
        }

        /// <summary>
        /// Menu entry for the one-colour export in the CardrunnersEV format.
        /// </summary>
        private void CopyOneColorOneWeightExecuteCardrunnersEV()
        {
            CopyOneColorOneWeightExecute(ExportPreflopRangeFormats.CardrunnersEV);
        }

        /// <summary>
        /// Menu entry for the one-cell-one-weight export in the SimplePostflop format.
        /// </summary>
        private void CopyOneCellOneWeightExecuteFormatted()
        {
            CopyOneCellOneWeightExecute(ExportPreflopRangeFormats.SimplePostflop);
        }
    }
}
