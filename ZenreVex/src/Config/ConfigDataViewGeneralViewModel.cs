/*
 * Exposes the general data-view settings of a ConfigDataViewGeneral object as properties that
 * raise change notifications, copying values in through SetModel and back out through GetModel.
 * Each setter stores the value and then raises a notification named after the property, so
 * listeners hear about every change made by SetModel or by direct assignment. The foreground
 * colour is held as a ColorPickerViewModel built from the model's colour, and only that picker's
 * selected colour is written back. Constructor arguments go unchanged to ConfigViewModelBase.
 */
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
    public class ConfigDataViewGeneralViewModel : ConfigViewModelBase<ConfigDataViewGeneral>
    {
        private double maxValueToDisplayOneDecimal;
        private bool displayDecimalOnlyForNonStandartStats;
        private bool display99InsteadOf100;
        private double oppsFontSize;
        private Common.ColorPickerViewModel oppsForegroundBrush;
        private int maxOppsToShowOpps;
        private double statOpacityInCaseOfSmallSample;
        private int maxOppsToEnableStatOpacity;
        private bool isOpportunitiesInScopes;

        /// <summary>
        /// Passes the model, the setModel flag and the parent object straight to
        /// ConfigViewModelBase; this class adds no setup of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigDataViewGeneralViewModel(ConfigDataViewGeneral model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Copies the model's values into the properties one at a time. Each assignment goes
        /// through a setter, and the setters never compare old and new values, so one notification
        /// is raised per property even when nothing changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ConfigDataViewGeneral model)
        {
            MaxValueToDisplayOneDecimal = model.MaxValueToDisplayOneDecimal;
            Display99InsteadOf100 = model.Display99InsteadOf100;
            OppsFontSize = model.OppsFontSize;
            // A new ColorPickerViewModel wraps the stored colour, so the previous picker instance
            // is replaced rather than updated, and the OppsForegroundBrush notification signals
            // that the instance itself changed.
            OppsForegroundBrush = new Common.ColorPickerViewModel(model.OppsForegroundBrush);
            MaxOppsToShowOpps = model.MaxOppsToShowOpps;
            StatOpacityInCaseOfSmallSample = model.StatOpacityInCaseOfSmallSample;
            IsOpportunitiesInScopes = model.IsOpportunitiesInScopes;
            MaxOppsToEnableStatOpacity = model.MaxOppsToEnableStatOpacity;
        }

        /// <summary>
        /// Writes the current property values into the caller's model and returns that same
        /// instance, so no new object is created and the argument is changed in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ConfigDataViewGeneral GetModel(ConfigDataViewGeneral model)
        {
            model.MaxValueToDisplayOneDecimal = MaxValueToDisplayOneDecimal;
            model.Display99InsteadOf100 = Display99InsteadOf100;
            model.OppsFontSize = OppsFontSize;
            // Reads SelectedColor from the picker, so OppsForegroundBrush must be non-null here;
            // if SetModel has not run and the property was never assigned, this line throws
            // NullReferenceException.
            model.OppsForegroundBrush = OppsForegroundBrush.SelectedColor;
            model.MaxOppsToShowOpps = MaxOppsToShowOpps;
            model.StatOpacityInCaseOfSmallSample = StatOpacityInCaseOfSmallSample;
            model.MaxOppsToEnableStatOpacity = MaxOppsToEnableStatOpacity;
            model.IsOpportunitiesInScopes = IsOpportunitiesInScopes;

            return model;
        }

        /// <summary>
        /// Every setter in this class stores the value first and raises the notification
        /// afterwards, so a handler that reads the property during the notification sees the new
        /// value. No range checking is done, so negative or out-of-range numbers pass through
        /// unchanged.
        /// </summary>
        public double MaxValueToDisplayOneDecimal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.maxValueToDisplayOneDecimal; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.maxValueToDisplayOneDecimal = value;
                this.RaisePropertyChanged("MaxValueToDisplayOneDecimal");
            }
        }

        public bool DisplayDecimalOnlyForNonStandartStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.displayDecimalOnlyForNonStandartStats; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.displayDecimalOnlyForNonStandartStats = value;
                this.RaisePropertyChanged("DisplayDecimalOnlyForNonStandartStats");
            }
        }

        public bool Display99InsteadOf100
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.display99InsteadOf100; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.display99InsteadOf100 = value;
                this.RaisePropertyChanged("Display99InsteadOf100");
            }
        }

        public double OppsFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.oppsFontSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.oppsFontSize = value;
                this.RaisePropertyChanged("OppsFontSize");
            }
        }

        public Common.ColorPickerViewModel OppsForegroundBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.oppsForegroundBrush; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.oppsForegroundBrush = value;
                this.RaisePropertyChanged("OppsForegroundBrush");
            }
        }

        public int MaxOppsToShowOpps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.maxOppsToShowOpps; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.maxOppsToShowOpps = value;
                this.RaisePropertyChanged("MaxOppsToShowOpps");
            }
        }

        public double StatOpacityInCaseOfSmallSample
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.statOpacityInCaseOfSmallSample; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.statOpacityInCaseOfSmallSample = value;
                this.RaisePropertyChanged("StatOpacityInCaseOfSmallSample");
            }
        }

        public int MaxOppsToEnableStatOpacity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.maxOppsToEnableStatOpacity; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.maxOppsToEnableStatOpacity = value;
                this.RaisePropertyChanged("MaxOppsToEnableStatOpacity");
            }
        }

        public bool IsOpportunitiesInScopes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isOpportunitiesInScopes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isOpportunitiesInScopes = value;
                this.RaisePropertyChanged("IsOpportunitiesInScopes");
            }
        }
    }
}
