/*
 * Defines the game types screen control and a view model that edits one GameType. SetModel copies
 * the model's flags and ranges into bindable properties, the view edits them, and GetModel writes
 * them back onto a GameType. The four betting-structure flags act like a radio group, and so do
 * cash and tourney: setting one true clears the others. Setting one false leaves the rest alone,
 * so all of them may be false.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// The game types screen: the user's game types (GameTypesListViewModel), each with its filter.
    /// </summary>
    public partial class ConfigGameTypeView : System.Windows.Controls.UserControl
    {
        public ConfigGameTypeView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Edits one GameType through bindable properties; the base constructor receives the model, the
    /// setModel flag and the parent exactly as passed in.
    /// </summary>
    public class GameTypeViewModel : ViewModelBase<GameType>
    {
        /// <summary>
        /// Backing fields: writing through the properties instead keeps both the one-true-at-a-time
        /// rules and the change notifications.
        /// </summary>
        bool isNoLimit;
        bool isLimit;
        bool isPotLimit;
        bool isCash;
        bool isTourney;
        bool hasStraddle;
        bool isZoom;
        bool isCap;

        RangeViewModel playersInHandRange;
        RangeViewModel tableSizeRange;
        RangeViewModel bbAmountRange;
        bool isNoLimitOrPotLimit;

        public GameTypeViewModel(GameType model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }
            
            
        /// <summary>
        /// Goes through the setters, so the exclusivity rules apply in this order. If the model has
        /// IsNoLimit and IsPotLimit both true, IsPotLimit is set later and clears IsNoLimit. A true
        /// IsNoLimitOrPotLimit clears all three, and a true IsTourney clears IsCash.
        /// </summary>
        public override void SetModel(GameType model)
        {
            IsNoLimit = model.IsNoLimit;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimitOrPotLimit = model.IsNoLimitOrPotLimit;
            IsCash = model.IsCash;
            IsTourney = model.IsTourney;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;
            HasStraddle = model.HasStraddlePoster;
            // Each call makes a fresh RangeViewModel, replacing any earlier one along with its
            // unsaved edits.
            PlayersInHandRange = new RangeViewModel(model.PlayersInHandRange, null, null);
            // IsRightInfinityPossible is switched off here and for TableSizeRange, while
            // BBAmountRange keeps the RangeViewModel default.
            PlayersInHandRange.IsRightInfinityPossible = false;
            TableSizeRange = new RangeViewModel(model.TableSizeRange, null, null);
            TableSizeRange.IsRightInfinityPossible = false;
            BBAmountRange = new RangeViewModel(model.BBAmountRange, null, null);
        }

        /// <summary>
        /// Writes every property onto the given GameType and returns that same instance. The range
        /// properties must be non-null, so SetModel has to have run first.
        /// </summary>
        public override GameType GetModel(GameType model)
        {
            model.IsNoLimit = IsNoLimit;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsCash = IsCash;
            model.IsTourney = IsTourney;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;
            model.PlayersInHandRange = PlayersInHandRange.GetModel();
            model.TableSizeRange = TableSizeRange.GetModel();
            model.BBAmountRange = BBAmountRange.GetModel();
            model.IsNoLimitOrPotLimit = IsNoLimitOrPotLimit;
            model.HasStraddlePoster = HasStraddle;
            return model;
        }
        /// <summary>
        /// Setting true clears IsLimit, IsPotLimit and IsNoLimitOrPotLimit. Those setters only
        /// clear others on true, so no loop arises. Setting false changes nothing else.
        /// </summary>
        public bool IsNoLimit
        {
            get { return isNoLimit; }
            set 
            {
                isNoLimit=value;
                if (value)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
                RaisePropertyChanged("IsNoLimit");
            }
        }

        public bool IsLimit
        {
            get { return isLimit; }
            set 
            { 
                isLimit = value;
                if (value)
                {
                    IsPotLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
                RaisePropertyChanged("IsLimit"); 
            }
        }

        public bool IsPotLimit
        {
            get { return isPotLimit; }
            set
            {
                isPotLimit = value;
                if (value)
                {
                    IsLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
                RaisePropertyChanged("IsPotLimit");
            }
        }

        /// <summary>
        /// Cash and tourney exclude each other only on true; both may be false.
        /// </summary>
        public bool IsCash
        {
            get { return isCash; }
            set 
            {
                isCash = value;
                if (value) IsTourney = false;
                RaisePropertyChanged("IsCash"); 
            }
        }
        public bool IsTourney
        {
            get { return isTourney; }
            set {
                isTourney = value;
                if (value) IsCash = false;
                RaisePropertyChanged("IsTourney"); 
            }
        }


        /// <summary>
        /// Maps to HasStraddlePoster on the model.
        /// </summary>
        public bool HasStraddle
        {
            get { return hasStraddle; }
            set { hasStraddle = value; RaisePropertyChanged("HasStraddle"); }
        }

        public bool IsZoom
        {
            get { return isZoom; }
            set { isZoom = value; RaisePropertyChanged("IsZoom"); }
        }

        public bool IsCap
        {
            get { return isCap; }
            set { isCap = value; RaisePropertyChanged("IsCap"); }
        }

        public RangeViewModel PlayersInHandRange
        {
            get { return playersInHandRange; }
            set { playersInHandRange = value; RaisePropertyChanged("PlayersInHandRange"); }
        }

        public RangeViewModel TableSizeRange
        {
            get { return tableSizeRange; }
            set { tableSizeRange = value; RaisePropertyChanged("TableSizeRange"); }
        }

        public RangeViewModel BBAmountRange
        {
            get { return bbAmountRange; }
            set { bbAmountRange = value; RaisePropertyChanged("BBAmountRange"); }
        }

        /// <summary>
        /// A fourth, separate choice, not derived from IsNoLimit or IsPotLimit: setting it true
        /// clears both of them and IsLimit.
        /// </summary>
        public bool IsNoLimitOrPotLimit
        {
            get { return isNoLimitOrPotLimit; }
            set 
            { 
                isNoLimitOrPotLimit = value; 
                if (value)
                {
                    IsPotLimit = false;
                    IsNoLimit = false;
                    IsLimit = false;
                }
                RaisePropertyChanged("IsNoLimitOrPotLimit");
            }
        }
    }
}
