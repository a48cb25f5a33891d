/*
 * Backs the mass-clone dialog by copying a MassCloneDialogResult into bindable properties and
 * writing the edited values back. SetModel fills the properties and substitutes default ranges for
 * missing ones. GetModel copies the values onto a passed-in result, and each setter raises
 * PropertyChanged so bound controls update. Validation through IDataErrorInfo applies only in
 * custom-filter mode, where it asks for a naming rule and a filter template. Two commands create
 * or clear that template through the shared filter editor service.
 */
using Common;
using System.Collections.Generic;
using System.ComponentModel;
using ZenreVex.Model;
using System.Windows.Input;
using ZenreVex.Properties;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogViewModel : ViewModelBase<MassCloneDialogResult>, IDataErrorInfo
    {
        /// <summary>
        /// Parameter mode is on until SetModel overwrites it from the model.
        /// </summary>
        private bool _cloneByParameters = true;
        private PositionsDialogViewModel _playerPosition;
        private PositionsDialogViewModel _villainPosition;
        private Common.RangeViewModel _effStackRange;
        private Common.RangeViewModel _playersCount;
        /// <summary>
        /// Two separate flags back the bb and M choices; SetModel keeps them opposite, and only the
        /// bb flag is written back to the result.
        /// </summary>
        private bool _isStacksizeInBB, _isStacksizeInM;
        private bool _isStacksizeAmongVpiped;
        private bool _applyDisplayConditions;

        private bool _cloneByCustomFilter;
        private Filter _customFilter;

        private string _suffix;
        private string _prefix;      
        private string _subsringToReplace;
        private string _replaceStringValue;

        public List<int> FiltersToClone { get; set; }

        public MassCloneDialogViewModel(List<int> filtersToClone, MassCloneDialogResult initialDialogResult)
            :base(initialDialogResult, true, null)
        {
            FiltersToClone = filtersToClone;

            // Opens the filter editor on a fresh Filter; a null return leaves the current template
            // in place.
            CreateCustomFilterCommand = new RelayCommand(() =>
            {
                Filter filter = Workflow.Get<Common.IMultiEntityEditorService<Filter>>().ShowEditorDialog(new Filter());

                if (filter != null)
                {
                    CustomFilter = filter;
                }
            });

            RemoveCustomFilterCommand = new RelayCommand(() => 
            {
                CustomFilter = null;
            },
            () => CustomFilter != null);
        }

        /// <summary>
        /// Replaces every child view model with a new one built from the model rather than updating
        /// the existing objects.
        /// </summary>
        public override void SetModel(MassCloneDialogResult model)
        {
            CloneByParameters = model.CloneByParameters;
            PlayerPosition = new PositionsDialogViewModel(model.PlayerPosition);
            VillainPosition = new PositionsDialogViewModel(model.VillainPosition);
            // Missing ranges become zero-to-infinity for the stack and 2 to 10 for players.
            // GetNewFilterName treats these same ranges as adding nothing to the name.
            EffStackRange = new Common.RangeViewModel(model.EffStackOnFirstActionRange ?? Range.ZeroToInf);
            PlayersCount = new Common.RangeViewModel(model.PlayersCount ?? new Range(2, 10)).DisableRightInfinity();
            IsStacksizeInBB = model.IsStacksizeInBB;
            // Derived as the negation of the stored bb flag, because the result keeps only that
            // flag.
            IsStacksizeInM = !model.IsStacksizeInBB;
            IsStacksizeAmongVpiped = model.IsEffStackAmongVpiped;
            ApplyDisplayConditions = model.ApplyDisplayConditions;
            CloneByCustomFilter = model.CloneByCustomFilter;
            CustomFilter = model.CustomFilter;
            Suffix = model.Suffix;
            Prefix = model.Prefix;
            SubstringToReplace = model.SubstringToReplace;
            ReplaceStringValue = model.ReplaceStringValue;
        }

        /// <summary>
        /// Writes onto the passed model and returns that same instance. The child view models are
        /// created only in SetModel, so SetModel must run first, or these GetModel calls hit null.
        /// </summary>
        public override MassCloneDialogResult GetModel(MassCloneDialogResult model)
        {
            model.CloneByParameters = CloneByParameters;
            model.PlayerPosition = PlayerPosition.GetModel();
            model.VillainPosition = VillainPosition.GetModel();
            model.EffStackOnFirstActionRange = EffStackRange.GetModel();
            model.PlayersCount = PlayersCount.GetModel();
            model.IsStacksizeInBB = IsStacksizeInBB;
            model.IsEffStackAmongVpiped = IsStacksizeAmongVpiped;
            model.ApplyDisplayConditions = ApplyDisplayConditions;
            model.CloneByCustomFilter = CloneByCustomFilter;
            model.CustomFilter = CustomFilter;
            model.Prefix = Prefix;
            model.Suffix = Suffix;
            model.SubstringToReplace = SubstringToReplace;
            model.ReplaceStringValue = ReplaceStringValue;
            return model;
        }

        public bool CloneByParameters
        {
            get { return _cloneByParameters; }
            // Each setter raises PropertyChanged on every assignment, even when the value is
            // unchanged.
            set { _cloneByParameters = value; RaisePropertyChanged("CloneByParameters"); }
        }

        public PositionsDialogViewModel PlayerPosition
        {
            get { return _playerPosition; }
            set { _playerPosition = value; RaisePropertyChanged("PlayerPosition"); }
        }

        public PositionsDialogViewModel VillainPosition
        {
            get { return _villainPosition; }
            set { _villainPosition = value; RaisePropertyChanged("VillainPosition"); }
        }

        public Common.RangeViewModel EffStackRange
        {
            get { return _effStackRange; }
            set { _effStackRange = value; RaisePropertyChanged("EffStackRange"); }
        }

        public Common.RangeViewModel PlayersCount
        {
            get { return _playersCount; }
            set { _playersCount = value; RaisePropertyChanged("PlayersCount"); }
        }

        public bool IsStacksizeInBB
        {
            get { return _isStacksizeInBB; }
            set { _isStacksizeInBB = value; RaisePropertyChanged("IsStacksizeInBB"); }
        }

        public bool IsStacksizeInM
        {
            get { return _isStacksizeInM; }
            set { _isStacksizeInM = value; RaisePropertyChanged("IsStacksizeInM"); }
        }

        public bool IsStacksizeAmongVpiped
        {
            get { return _isStacksizeAmongVpiped; }
            set { _isStacksizeAmongVpiped = value; RaisePropertyChanged("IsStacksizeAmongVpiped"); }
        }

        public bool ApplyDisplayConditions
        {
            get { return _applyDisplayConditions; }
            set { _applyDisplayConditions = value; RaisePropertyChanged("ApplyDisplayConditions"); }
        }

        public bool CloneByCustomFilter
        {
            get { return _cloneByCustomFilter; }
            set { _cloneByCustomFilter = value; RaisePropertyChanged("CloneByCustomFilter"); }
        }

        public Filter CustomFilter
        {
            get { return _customFilter; }
            set { _customFilter = value; RaisePropertyChanged("CustomFilter"); }
        }

        public string Suffix
        {
            get { return _suffix; }
            set { _suffix = value; RaisePropertyChanged("Suffix"); }
        }

        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; RaisePropertyChanged("Prefix"); }
        }

        public string SubstringToReplace
        {
            get { return _subsringToReplace; }
            set { _subsringToReplace = value; RaisePropertyChanged("SubstringToReplace"); }
        }

        public string ReplaceStringValue
        {
            get { return _replaceStringValue; }
            set { _replaceStringValue = value; RaisePropertyChanged("ReplaceStringValue"); }
        }

        /// <summary>
        /// The IDataErrorInfo indexer ignores columnName, so every validated binding shows the same
        /// message. In custom-filter mode, a blank prefix, a blank suffix and an incomplete
        /// replacement pair together yield WrongNamingRules. Otherwise a missing template yields
        /// SelectFilterTemplate, and parameter mode always passes.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (CloneByCustomFilter)
                {
                    if (string.IsNullOrWhiteSpace(Prefix))
                    {
                        if (string.IsNullOrWhiteSpace(Suffix))
                        {
                            // Example: prefix and suffix blank, SubstringToReplace "a" and
                            // ReplaceStringValue blank give WrongNamingRules, even when a template
                            // is set.
                            if (string.IsNullOrWhiteSpace(SubstringToReplace) || string.IsNullOrWhiteSpace(ReplaceStringValue))
                            {
                                return Properties.PopupHudEditor.WrongNamingRules;
                            }
                        }
                    }

                    if (CustomFilter == null)
                    {
                        return Properties.PopupHudEditor.SelectFilterTemplate;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Object-level error with the same checks as the indexer; the naming rule is tested before
        /// the template, so a dialog that lacks both reports the naming message.
        /// </summary>
        public string Error
        {
            get 
            {
                if (CloneByCustomFilter)
                {
                    if (string.IsNullOrWhiteSpace(Prefix) && 
                        string.IsNullOrWhiteSpace(Suffix))
                    {
                        // This is the condition under which MassCloneDialogResult.GetNewFilterName
                        // throws in custom-filter mode.
                        if (string.IsNullOrWhiteSpace(SubstringToReplace) || string.IsNullOrWhiteSpace(ReplaceStringValue))
                        {
                            return Properties.PopupHudEditor.WrongNamingRules;
                        }
                    }

                    if (CustomFilter == null)
                    {
                        return Properties.PopupHudEditor.SelectFilterTemplate;
                    }
                }

                return null;
            }
        }

        public ICommand CreateCustomFilterCommand { get; set; }
        public ICommand RemoveCustomFilterCommand { get; set; }
    }
}
