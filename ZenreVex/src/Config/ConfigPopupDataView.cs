/*
 * Defines the popup data-view settings as a protobuf-serializable object with a lazily loaded
 * shared instance, plus a view model that exposes the same four settings as properties that raise
 * change notifications. SetModel copies model fields into the properties, and GetModel writes them
 * back into the instance it is given.
 */
using ProtoBuf;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [global::Common.Config, global::Common.AutoViewAttribute, global::Common.ViewModel(typeof(ConfigPopupDataViewViewModel))]
    public class ConfigPopupDataView : global::Common.SingleFileObject<ConfigPopupDataView>
    {
        private static ConfigPopupDataView instance;

        /// <summary>
        /// Tags 1 to 4 identify these fields in saved data. The first three are marked IsRequired,
        /// so protobuf-net writes them even when they are false or 0, while tag 4 is written only
        /// when it is true.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool ShowAutoVsHero;
        [ProtoMember(2, IsRequired = true)]
        public int MinOppsToShowAutoVsHero;
        [ProtoMember(3, IsRequired = true)]
        public int MinOppsToSubstituteByAutoVsHero;
        [ProtoMember(4)]
        public bool AddLeadingZeroToSingleDigitStats;

        /// <summary>
        /// Loads the settings on the first read by calling Load on a new instance and caching what
        /// Load returns. Later reads return that cached object, so all callers share the same
        /// settings.
        /// </summary>
        public static ConfigPopupDataView I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ConfigPopupDataView.instance != null ? ConfigPopupDataView.instance : (ConfigPopupDataView.instance = new ConfigPopupDataView().Load());
            }
        }
    }

    public class ConfigPopupDataViewViewModel : ConfigViewModelBase<ConfigPopupDataView>
    {
        private bool showAutoVsHero;
        private int minOppsToShowAutoVsHero;
        private int minOppsToSubstituteByAutoVsHero;
        private bool addLeadingZeroToSingleDigitStats;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigPopupDataViewViewModel(ConfigPopupDataView model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Each assignment goes through a setter that raises its notification unconditionally, so
        /// refreshing from an unchanged model still notifies all four properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ConfigPopupDataView model)
        {
            ShowAutoVsHero = model.ShowAutoVsHero;
            MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
            MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
            AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ConfigPopupDataView GetModel(ConfigPopupDataView model)
        {
            model.ShowAutoVsHero = ShowAutoVsHero;
            model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
            model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
            model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;
            return model;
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
