using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for the conditions on a street's start: players count and initial pot (in big
    /// blinds). IsDefaultChanged fires when IsDefault changes.
    /// </summary>
    public class StreetDetailsViewModel : ViewModelBase<StreetDetails>
    {
        public StreetDetailsViewModel(StreetDetails model, object parent) : base(model, true, parent)
        {
        }

        public event Action IsDefaultChanged;

        public RangeViewModel InitialPlayersCountRange { get; private set; }

        public RangeViewModel InitialPotRange { get; private set; }

        private bool _isDefault;

        public bool IsDefault
        {
            get { return _isDefault; }
            private set
            {
                if (_isDefault == value) return;
                _isDefault = value;
                RaisePropertyChanged("IsDefault");
                IsDefaultChanged?.Invoke();
            }
        }

        public override void SetModel(StreetDetails model)
        {
            // A missing players range loads as 2 to 10, which is also its outer bound. Its upper
            // end can't be open.
            InitialPlayersCountRange = new RangeViewModel(model.InitialPlayersCountRange ?? new Range(2, 10), new Range(2, 10), this) { IsRightInfinityPossible = false };
            // A missing pot range loads as zero to infinity.
            InitialPotRange = new RangeViewModel(model.InitialPotRange ?? Range.ZeroToInf, Range.ZeroToInf, this);
            // Any change in either range recomputes IsDefault.
            InitialPlayersCountRange.PropertyChanged += (s, e) => UpdateIsDefault();
            InitialPotRange.PropertyChanged += (s, e) => UpdateIsDefault();
            // IsDefault starts false, so the event fires here only when the loaded ranges are
            // default.
            UpdateIsDefault();
        }

        public override StreetDetails GetModel(StreetDetails model)
        {
            model.InitialPlayersCountRange = InitialPlayersCountRange.GetModel();
            model.InitialPotRange = InitialPotRange.GetModel();
            return model;
        }

        private void UpdateIsDefault()
        {
            // Tests a fresh model built from the current ranges, so nothing is written into
            // another model.
            IsDefault = GetModel(new StreetDetails()).IsDefault();
        }
    }
}
