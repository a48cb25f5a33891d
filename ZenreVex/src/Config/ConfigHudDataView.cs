/*
 * Defines the HUD data-view settings as a protobuf-serializable object with a lazily loaded shared
 * instance, plus a view model that mirrors those settings as properties that raise change
 * notifications. ConfigHudDataView.I loads the settings on first access and caches them for later
 * calls. The view model's SetModel copies model fields into its properties, and GetModel writes
 * them back into the instance it is given.
 */
using ProtoBuf;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [global::Common.Config, global::Common.AutoViewAttribute, global::Common.ViewModel(typeof(ConfigHudDataViewViewModel))]
    public class ConfigHudDataView : global::Common.SingleFileObject<ConfigHudDataView>
    {
        private static ConfigHudDataView instance;
        /// <summary>
        /// Protobuf tag numbers, not declaration order or field names, identify each value in saved
        /// data. The numbers here are 1, 4, 5, 6 and 7, so changing or reusing one makes previously
        /// saved values load into the wrong field or be skipped.
        /// </summary>
        [ProtoMember(1)]
        public bool ShowOpportunities;
        [ProtoMember(6)]
        public bool ShowAutoVsHero;
        /// <summary>
        /// IsRequired makes protobuf-net write this int even when it is 0, a value it would
        /// otherwise omit, so 0 is stored explicitly.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public int MinOppsToShowAutoVsHero;
        [ProtoMember(5, IsRequired = true)]
        public int MinOppsToSubstituteByAutoVsHero;

        [ProtoMember(7)]
        public bool AddLeadingZeroToSingleDigitStats;

        /// <summary>
        /// Returns the cached instance if one exists. Otherwise it builds a new ConfigHudDataView,
        /// calls Load on it and caches whatever Load returns, so only the first access does the
        /// load. Every caller then shares that one object and sees changes made through it.
        /// </summary>
        public static ConfigHudDataView I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ConfigHudDataView.instance != null ? ConfigHudDataView.instance : (ConfigHudDataView.instance = new ConfigHudDataView().Load());
            }
        }
    }

    public class ConfigHudDataViewViewModel : ConfigViewModelBase<ConfigHudDataView>
    {
        private bool showOpportunities;
        private int verticalOffsetBetweenStats;
        private int horizontalOffsetBetweenStats;
        private int minOppsToShowAutoVsHero;
        private int minOppsToSubstituteByAutoVsHero;
        private bool showAutoVsHero;
        private bool addLeadingZeroToSingleDigitStats;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigHudDataViewViewModel(ConfigHudDataView model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Copies the five serialized fields from the model into properties, and each assignment
        /// raises its own change notification through the setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ConfigHudDataView model)
        {
            ShowOpportunities = model.ShowOpportunities;
            MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
            MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
            ShowAutoVsHero = model.ShowAutoVsHero;
            AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
        }

        /// <summary>
        /// Writes the same five values back into the supplied model and returns that instance
        /// rather than a copy, so the argument itself is modified.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ConfigHudDataView GetModel(ConfigHudDataView model)
        {
            model.ShowOpportunities = ShowOpportunities;
            model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
            model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
            model.ShowAutoVsHero = ShowAutoVsHero;
            model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;

            return model;
        }

        public bool ShowOpportunities
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.showOpportunities; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.showOpportunities = value;
                this.RaisePropertyChanged("ShowOpportunities");
            }
        }

        /// <summary>
        /// The setter raises a notification on every assignment, whether or not the value changed,
        /// and accepts any int, including negative offsets.
        /// </summary>
        public int VerticalOffsetBetweenStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.verticalOffsetBetweenStats; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.verticalOffsetBetweenStats = value;
                this.RaisePropertyChanged("VerticalOffsetBetweenStats");
            }
        }

        public int HorizontalOffsetBetweenStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.horizontalOffsetBetweenStats; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.horizontalOffsetBetweenStats = value;
                this.RaisePropertyChanged("HorizontalOffsetBetweenStats");
            }
        }

        public int MinOppsToShowAutoVsHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.minOppsToShowAutoVsHero; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.minOppsToShowAutoVsHero = value;
                this.RaisePropertyChanged("MinOppsToShowAutoVsHero");
            }
        }

        public int MinOppsToSubstituteByAutoVsHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.minOppsToSubstituteByAutoVsHero; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.minOppsToSubstituteByAutoVsHero = value;
                this.RaisePropertyChanged("MinOppsToSubstituteByAutoVsHero");
            }
        }

        public bool ShowAutoVsHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.showAutoVsHero; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.showAutoVsHero = value;
                this.RaisePropertyChanged("ShowAutoVsHero");
            }
        }

        public bool AddLeadingZeroToSingleDigitStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.addLeadingZeroToSingleDigitStats; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.addLeadingZeroToSingleDigitStats = value;
                this.RaisePropertyChanged("AddLeadingZeroToSingleDigitStats");
            }
        }
    }
}
