/*
 * Turns one filter-based stat cell into a WPF TextBlock. Update works out the display strings,
 * opacities, visibility flags and colors from the cell model, the stat data and the view context,
 * and stores them in fields. UpdateRootView and GetRootView then build text or Runs from those
 * fields. Update must run before the view methods, AssignPopup and the change handlers, because
 * only Update sets _model, _data and _context. AssignPopup attaches hover or click popups
 * according to configuration, and the two change handlers recompute colors or the whole state and
 * then set RequiresUpdate.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.LogicalTree.Helpers;
using ZenreVex.Mutations;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A logical cell element whose displayed state lives in the public fields below, so the root
    /// view can be rebuilt without recomputing it.
    /// </summary>
    public class FilterCellContentViewLogical : FrameworkElementLogical, IAssignPopupHelper
    {
        /// <summary>
        /// These four ids are only passed on to the StatNoteMarkerVisibilityController created in
        /// UpdateRootView.
        /// </summary>
        private readonly int _orderId;
        private readonly int _rowId;
        private readonly int _starsFlagOrder;
        private readonly int _cbOrder;
        /// <summary>
        /// May be null; a null filter makes Update show "--" and stops the filter description popup
        /// from being offered.
        /// </summary>
        private readonly Filter _filter;

        /// <summary>
        /// The public fields from here are written by Update and read by UpdateRootView and
        /// ToString.
        /// </summary>
        public FontOptions Font;
        public FontOptions VsHeroFont;
        public string StatValueString;
        public bool ShowOpportunities;
        public int Opportunities;
        public FontOptions OpportunitiesFontOptions;
        public bool ShowVsHeroStatValue;
        public bool SubstituteByVsHero;
        public bool ShowVsHeroOpportunities;
        public string StatValueStringVsHero;
        public int OpportunitiesVsHero;

        private StatCellContent _model;
        private StatisticsViewData _data;
        private StatisticsViewContext _context;
        /// <summary>
        /// Full opacity by default; Update lowers it to the small-sample opacity when data is
        /// missing, locked or has few opportunities.
        /// </summary>
        private double Opacity = 1;
        private double VsHeroOpacity = 1;
        /// <summary>
        /// Set by Update and read by AssignPopup, where it blocks the default popups while the
        /// restriction hides the value.
        /// </summary>
        private bool _isBoardDependancyRestrictionApplied;

        public FilterCellContentViewLogical(Filter filter, int orderId, int rowId, int starsFlagOrder, int cbOrder)
        {
            _filter = filter;
            _orderId = orderId;
            _rowId = rowId;
            _starsFlagOrder = starsFlagOrder;
            _cbOrder = cbOrder;
        }

        /// <summary>
        /// Caches its inputs, then fills the display fields in order: fonts and alignment, the main
        /// and vs-hero values, and finally the colors, which can override the font foregrounds.
        /// </summary>
        public void Update(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            _model = statCellContent;
            _data = data;
            _context = context;

            // VsHeroFont starts from Font and differs only by its underline until the color ranges
            // below recolor each one.
            Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();
            VsHeroFont = Font.Clone();
            VsHeroFont.IsUnderlined = true;
            VerticalAlignment = statCellContent.VerticalAlignment;
            HorizontalAlignment = statCellContent.HorizontalAlignment;

            //do not show stat value when board dependancy is restricted
            _isBoardDependancyRestrictionApplied = _context.IsRestrictionsApplied && _filter != null && (_filter.DependsOnBoard() || _filter.DependsOnHoleCardsPs());

            // When the restriction applies, statData is forced to null so the placeholder branch
            // below runs even if data exists.
            var statData = _isBoardDependancyRestrictionApplied ? null : data.GameTypeStatData?.GetStatData(statCellContent.EntityId);

            // Three cases show "--": no stat data, no filter, or a locked filter whose pack is not
            // purchased; the opportunity and vs-hero fields are then left as they were.
            if (statData == null || _filter == null || (_filter.IsLocked && !context.IsPackPurchased(_filter.PackId)))
            {
                StatValueString = "--";
                Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
            }
            else
            {
                if (statData.Opportunities < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
                    Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;

                var stat = StatValueHelper.GetStatValue(statData.Cases, statData.Opportunities);

                StatValueString = StatValueHelper.AddPrecedingZeroIfNeeded(stat.ValueString, context);

                Opportunities = stat.Opps;
                // Opportunities are shown only for small samples: if MaxOppsToShowOpps were 20, 15
                // opps would show and 25 would not; in the HUD the HUD config must also allow
                // them.
                ShowOpportunities = stat.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps &&
                                    (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
                OpportunitiesFontOptions = new FontOptions
                {
                    FontSize = ConfigDataViewGeneral.I.OppsFontSize,
                    Foreground = ConfigDataViewGeneral.I.OppsForegroundBrush,
                };

                var vsHeroStat = StatValueHelper.GetStatValue(statData.VsHeroCases, statData.VsHeroOpps);

                // The vs-hero value is appended in parentheses only when it exists, the cell
                // allows it, the HUD or popup setting enables it and its opportunities reach that
                // setting's minimum.
                ShowVsHeroStatValue = vsHeroStat.Value.HasValue && !statCellContent.DoNotShowVsHeroStatInScopes &&
                                      (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) &&
                                      vsHeroStat.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToShowAutoVsHero : ConfigPopupDataView.I.MinOppsToShowAutoVsHero);

                OpportunitiesVsHero = vsHeroStat.Opps;

                if (OpportunitiesVsHero < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
                    VsHeroOpacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;

                // Substitution replaces the main value entirely with the vs-hero value; it is
                // never used in the hero's own statistics mode and has its own
                // minimum-opportunities threshold.
                SubstituteByVsHero = !context.IsHerosStatisticsMode && vsHeroStat.Value.HasValue && !statCellContent.DoNotSubstituteByVsHeroStat &&
                                     (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) &&
                                     vsHeroStat.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero : ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero);

                ShowVsHeroOpportunities = vsHeroStat.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps &&
                                          (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);

                StatValueStringVsHero = StatValueHelper.AddPrecedingZeroIfNeeded(vsHeroStat.ValueString, context);
            }

            // Color ranges apply only when at least one is defined; with dependency id 0 the cell
            // is colored by its own values, otherwise by another stat's value.
            if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0)
            {
                if (statCellContent.ColorRangesDependancyId == 0)
                {
                    // Under restrictions only the first two ranges are used; a null result from
                    // GetColor keeps the existing foreground.
                    Font.Foreground = ColorRangesHelper.GetColor(
                                          context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges,
                                          statData?.StatValue?.Value) ??
                                      Font.Foreground;

                    // The vs-hero font is colored by the vs-hero value, so the two parts of the
                    // cell can differ in color.
                    VsHeroFont.Foreground = ColorRangesHelper.GetColor(
                                                context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges,
                                                statData?.VsHeroStatValue?.Value) ??
                                            VsHeroFont.Foreground;
                }
                else if (!context.IsRestrictionsApplied)
                {
                    // Coloring from a dependency stat is skipped entirely under restrictions, so
                    // both fonts keep their earlier foreground.
                    Font.Foreground = ColorRangesHelper.GetColor(
                                          context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges,
                                          data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ??
                                      Font.Foreground;

                    VsHeroFont.Foreground = ColorRangesHelper.GetColor(
                                                context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges,
                                                data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ??
                                            VsHeroFont.Foreground;
                }
            }
        }

        /// <summary>
        /// Clears the old inlines and then uses one of three layouts: vs-hero substitution, plain
        /// text, or a sequence of Runs.
        /// </summary>
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            var textBlock = (TextBlock)rootView;
            textBlock.Inlines.Clear();

            if (!_context.IsRangeResearchReport)
            {
                // The note marker controller is attached to every cell except in range research
                // reports.
                StatNoteMarkerVisibilityController.SetStatNoteMarkerVisibilityController(
                    textBlock,
                    new StatNoteMarkerVisibilityController(
                        textBlock,
                        _data,
                        _model.EntityId,
                        _orderId,
                        _rowId,
                        _starsFlagOrder,
                        _cbOrder));
            }

            // Substitution layout: a space and the vs-hero value, followed by its opportunity
            // count if that is shown.
            if (SubstituteByVsHero)
            {
                textBlock.Inlines.Add(new Run(" " + StatValueStringVsHero).WithFontOptions(VsHeroFont).WithForegroundOpacity(VsHeroOpacity));
                if (ShowVsHeroOpportunities)
                    textBlock.Inlines.Add(
                        new Run(OpportunitiesVsHero.ToString())
                            .WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(VsHeroOpacity));
            }
            else
            {
                // Plain layout sets Text directly; the foreground is read back as a string, with
                // the default color as fallback, and turned into a brush at the cell opacity.
                if (!ShowOpportunities && !ShowVsHeroStatValue)
                {
                    textBlock.Text = StatValueString;
                    textBlock.WithFontOptions(Font);
                    textBlock.Foreground = (textBlock.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush(Opacity);
                }
                else
                {
                    // Mixed layout; with opportunities in scopes and all parts on, this gives e.g.
                    // "45", "(12)", "(", "50", "(8)", ")".
                    textBlock.Inlines.Add(new Run(StatValueString).WithFontOptions(Font).WithForegroundOpacity(Opacity));
                    if (ShowOpportunities)
                        textBlock.Inlines.Add(
                            new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : "") + Opportunities +
                                    (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : ""))
                                .WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(Opacity));
                    if (ShowVsHeroStatValue)
                    {
                        textBlock.Inlines.Add(new Run("(").WithFontOptions(Font).WithForegroundOpacity(VsHeroOpacity));
                        textBlock.Inlines.Add(new Run(StatValueStringVsHero).WithFontOptions(VsHeroFont).WithForegroundOpacity(VsHeroOpacity));

                        if (ShowVsHeroOpportunities)
                            textBlock.Inlines.Add(
                                new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : "") + OpportunitiesVsHero +
                                        (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : ""))
                                    .WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(VsHeroOpacity));

                        textBlock.Inlines.Add(new Run(")").WithFontOptions(Font).WithForegroundOpacity(VsHeroOpacity));
                    }
                }
            }
            return textBlock;
        }

        /// <summary>
        /// Builds a fresh TextBlock, fills it through UpdateRootView, then applies the shared
        /// element properties through SetProperties.
        /// </summary>
        public override FrameworkElement GetRootView()
        {
            var rootView = new TextBlock();
            UpdateRootView(rootView);

            // A line height equal to the font size with BlockLineHeight keeps each line exactly
            // that tall, whatever the run fonts are.
            rootView.LineHeight = Font.FontSize;
            rootView.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;

            return SetProperties(rootView);
        }

        /// <summary>
        /// Chooses between a hover popup for an assigned popup, a default hover popup, and a click
        /// popup for an assigned popup when click mode is configured.
        /// </summary>
        public void AssignPopup(FrameworkElement element)
        {
            if (_model.IsPopupAssigned && _model.AssignedPopupId != 0 && !ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
                new PopupTreeController(element, () =>
                {
                    // The HUD check runs inside the factory, so changing DisablePopups takes
                    // effect the next time a popup would open.
                    if (_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                        return null;

                    return StatsTableCellPopupHelper.GetAssignedPopupWindow(
                        _model.AssignedPopupId,
                        _data,
                        _context.Clone().Do(x =>
                        {
                            x.IsHud = false;
                            x.IsAssignedPopup = true;
                        }));
                }, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
            else if (!_isBoardDependancyRestrictionApplied &&
                     (_model.AssignedPopupId == 0 || !ConfigStatsPopupGeneral.I.HideDefaultPopupIfAssigned))
            {
                //controller for standard popup & ondemand and ondemand
                if (Opportunities != 0)
                    new PopupTreeController(element, () =>
                    {
                        if (_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                            return null;

                        return StatsTableCellPopupHelper.GetFilterStatPopupWindow(
                            _model,
                            _data.Clone().WithStatData(_data.GameTypeStatData.GetStatData(_model.EntityId)),
                            _context.Clone(x =>
                            {
                                x.IsHud = false;
                            }));
                    }, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
                else if (_filter != null)
                    new PopupTreeController(element, () =>
                    {
                        if (_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                            return null;

                        var window = PopupWindow
                            .Create(_filter.GetDescriptionView(true))
                            .ToMoveWindowByLeftMouse()
                            .ToMoveByRightMouse()
                            .ToCloseOnRightClick();

                        return window;

                    }, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
            }

            // Click mode for assigned popups is checked separately from the hover branches above.
            if (_model.IsPopupAssigned && _model.AssignedPopupId != 0 && ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
                StatsTableCellPopupHelper.AssignPopupOnClick(element, _model.AssignedPopupId, _data, _context.Clone(
                    x =>
                    {
                        x.IsHud = false;
                    }, x =>
                    {
                        x.IsAssignedPopup = true;
                    }));
        }

        /// <summary>
        /// Recolors both fonts from the dependency stat using the full range list with no
        /// restriction trimming, and marks the cell for update only when a color is applied.
        /// </summary>
        public void OnColoraDependancyFilterDataChanged()
        {
            string foregroundColor = ColorRangesHelper.GetColor(_model.ColorRanges, _data.GameTypeStatData?.GetStatData(_model.ColorRangesDependancyId)?.StatValueDouble());

            // A null color leaves the fonts alone; otherwise both fonts are set if either of them
            // differs from the new color.
            if (foregroundColor != null && (foregroundColor != Font.Foreground || foregroundColor != VsHeroFont?.Foreground))
            {
                Font.Foreground = foregroundColor;
                if (VsHeroFont != null)
                    VsHeroFont.Foreground = foregroundColor;

                RequiresUpdate = true;
            }
        }

        /// <summary>
        /// Reruns Update with the cached model and context; when _data has no StatData, a clone
        /// holding this cell's stat data is passed instead.
        /// </summary>
        public void OnFilterDataChanged()
        {
            Update(_model, _data.StatData != null ? _data : _data.Clone().WithStatData(_data.GameTypeStatData.GetStatData(_model.EntityId)), _context);
            RequiresUpdate = true;
        }

        /// <summary>
        /// Debug text, e.g. "45 50h[name]", or "50h[name]" when substituted; "h" marks the vs-hero
        /// value.
        /// </summary>
        public override string ToString()
        {
            string statValueString = SubstituteByVsHero ? StatValueStringVsHero + "h" : StatValueString + " " + (ShowVsHeroStatValue ? StatValueStringVsHero + "h" : null);
            return statValueString + "[" + (_filter != null ? _filter.Name : "null") + "]";
        }
    }
}
