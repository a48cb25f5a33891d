/*
 * Holds the editable preflop diagram settings for the configuration screen and converts between
 * them and the ConfigPreflopDiagram model. SetModel copies the model's flags into properties and
 * wraps the raise and call color range lists and the action profit ranges in list view models.
 * GetModel writes the current values back into a given model and returns it. Every property setter
 * raises PropertyChanged, even when the value is unchanged, and the preview view rebuilds on those
 * notifications.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    public class ConfigPreflopDiagramViewModel : ConfigViewModelBase<ConfigPreflopDiagram>
    {
        private bool _displayAlternativeRangeInHUD;
        private bool _displayAlternativeRangeInPopups;
        private bool _displayAlternativeRangeInStatInfo;
        private bool _separateAlternativeRangeInStatInfo;
        private ListViewModel<ColorRange, ColorRangeViewModel> _raiseColorRanges;
        private ListViewModel<ColorRange, ColorRangeViewModel> _callColorRanges;
        /// <summary>
        /// Preview-only state: neither SetModel nor GetModel reads or writes it, so it is not
        /// stored in the model.
        /// </summary>
        private bool _isPreviewInDoubleMode;
        private PreflopRangeGroupsListViewModel _actionProfitRanges;
        private bool _excludeIfFacedRaiseOrBetInRangeResearch;
        private bool _excludeIfFacedRaiseOrBetInHudPopups;

        /// <summary>
        /// Assigns through the properties, so each step raises its own PropertyChanged. A listener
        /// such as the preview therefore rebuilds once per property during a single SetModel call.
        /// </summary>
        public override void SetModel(ConfigPreflopDiagram model)
        {
            DisplayAlternativeRangeInHUD = model.DisplayAlternativeRangeInHUD;
            DisplayAlternativeRangeInPopups = model.DisplayAlternativeRangeInPopups;
            DisplayAlternativeRangeInStatInfo = model.DisplayAlternativeRangeInStatInfo;
            SeparateAlternativeRangeInStatInfo = model.SeparateAlternativeRangeInStatInfo;
            // Each color range list gets its own new UndoRedoManager, so the two lists do not
            // share undo history, and that history starts empty on every SetModel call.
            RaiseColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(
                model.RaiseColorRanges, new UndoRedoManager(), null);
            CallColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(
                model.CallColorRanges, new UndoRedoManager(), null);
            ActionProfitRanges = new PreflopRangeGroupsListViewModel(model.ActionProfitRanges);
            // These two flags are copied after the color ranges, so listeners reacting to their
            // notifications already see the new lists in place.
            ExcludeIfFacedRaiseOrBetInHudPopups = model.ExcludeIfFacedRaiseOrBetInHudPopups;
            ExcludeIfFacedRaiseOrBetInRangeResearch = model.ExcludeIfFacedRaiseOrBetInRangeResearch;
        }

        /// <summary>
        /// Fills the caller's model in place and returns that same instance. The list view models
        /// convert themselves back through their own GetModel. The write order differs from
        /// SetModel, but each field is independent.
        /// </summary>
        public override ConfigPreflopDiagram GetModel(ConfigPreflopDiagram model)
        {
            model.DisplayAlternativeRangeInHUD = DisplayAlternativeRangeInHUD;
            model.DisplayAlternativeRangeInPopups = DisplayAlternativeRangeInPopups;
            model.DisplayAlternativeRangeInStatInfo = DisplayAlternativeRangeInStatInfo;
            model.SeparateAlternativeRangeInStatInfo = SeparateAlternativeRangeInStatInfo;
            model.RaiseColorRanges = RaiseColorRanges.GetModel();
            model.CallColorRanges = CallColorRanges.GetModel();
            model.ActionProfitRanges = ActionProfitRanges.GetModel();
            model.ExcludeIfFacedRaiseOrBetInRangeResearch = ExcludeIfFacedRaiseOrBetInRangeResearch;
            model.ExcludeIfFacedRaiseOrBetInHudPopups = ExcludeIfFacedRaiseOrBetInHudPopups;
            return model;
        }

        /// <summary>
        /// Like every setter below, this stores the value and then notifies by name, with no
        /// equality check or validation.
        /// </summary>
        public bool DisplayAlternativeRangeInHUD
        {
            get => _displayAlternativeRangeInHUD;
            set
            {
                _displayAlternativeRangeInHUD = value;
                RaisePropertyChanged(nameof(DisplayAlternativeRangeInHUD));
            }
        }

        public bool DisplayAlternativeRangeInPopups
        {
            get => _displayAlternativeRangeInPopups;
            set
            {
                _displayAlternativeRangeInPopups = value;
                RaisePropertyChanged(nameof(DisplayAlternativeRangeInPopups));
            }
        }

        public bool DisplayAlternativeRangeInStatInfo
        {
            get => _displayAlternativeRangeInStatInfo;
            set
            {
                _displayAlternativeRangeInStatInfo = value;
                RaisePropertyChanged(nameof(DisplayAlternativeRangeInStatInfo));
            }
        }

        public bool SeparateAlternativeRangeInStatInfo
        {
            get => _separateAlternativeRangeInStatInfo;
            set
            {
                _separateAlternativeRangeInStatInfo = value;
                RaisePropertyChanged(nameof(SeparateAlternativeRangeInStatInfo));
            }
        }

        /// <summary>
        /// The setter stores the reference as given. Code that subscribed to the previous list's
        /// Items keeps those subscriptions on the old list.
        /// </summary>
        public ListViewModel<ColorRange, ColorRangeViewModel> RaiseColorRanges
        {
            get => _raiseColorRanges;
            set
            {
                _raiseColorRanges = value;
                RaisePropertyChanged(nameof(RaiseColorRanges));
            }
        }

        public ListViewModel<ColorRange, ColorRangeViewModel> CallColorRanges
        {
            get => _callColorRanges;
            set
            {
                _callColorRanges = value;
                RaisePropertyChanged(nameof(CallColorRanges));
            }
        }

        public bool IsPreviewInDoubleMode
        {
            get => _isPreviewInDoubleMode;
            set
            {
                _isPreviewInDoubleMode = value;
                RaisePropertyChanged(nameof(IsPreviewInDoubleMode));
            }
        }

        /// <summary>
        /// Built from model.ActionProfitRanges in SetModel and turned back into model data through
        /// its GetModel.
        /// </summary>
        public PreflopRangeGroupsListViewModel ActionProfitRanges
        {
            get => _actionProfitRanges;
            set
            {
                _actionProfitRanges = value;
                RaisePropertyChanged(nameof(ActionProfitRanges));
            }
        }

        public bool ExcludeIfFacedRaiseOrBetInRangeResearch
        {
            get => _excludeIfFacedRaiseOrBetInRangeResearch;
            set
            {
                _excludeIfFacedRaiseOrBetInRangeResearch = value;
                RaisePropertyChanged(nameof(ExcludeIfFacedRaiseOrBetInRangeResearch));
            }
        }

        public bool ExcludeIfFacedRaiseOrBetInHudPopups
        {
            get => _excludeIfFacedRaiseOrBetInHudPopups;
            set
            {
                _excludeIfFacedRaiseOrBetInHudPopups = value;
                RaisePropertyChanged(nameof(ExcludeIfFacedRaiseOrBetInHudPopups));
            }
        }
    }
}
