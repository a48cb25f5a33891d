using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How a single hand is drawn: colours, font sizes, amounts and the layout of actions, pot and
    /// group.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config, AutoView, ViewModel(typeof(ConfigHandViewViewModel))]
    public class ConfigHandView : SingleFileObject<ConfigHandView>
    {
        private static ConfigHandView _instance;

        /// <summary>
        /// Colours are hex text, #RRGGBB or #AARRGGBB with alpha first. The ProtoMember numbers are
        /// the saved keys and must not be changed or reused.
        /// </summary>
        [ProtoMember(1)] public string BackgroundColor = "#FFFFFFFF";
        [ProtoMember(2)] public string PotColor = "#31c95a";
        [ProtoMember(3)] public string InfoColor = "#7f7f7f";
        [ProtoMember(4)] public string GroupColor = "#323232";
        [ProtoMember(5)] public string HeartsColor = "#ff1616";
        [ProtoMember(6)] public string SpadesColor = "#FF000000";
        [ProtoMember(7)] public string DiamondsColor = "#FF1E5AD2";
        [ProtoMember(8)] public string ClubsColor = "#FF1E8C1E";
        [ProtoMember(9)] public string UtgColor = "#323232";
        [ProtoMember(10)] public string Utg1Color = "#323232";
        [ProtoMember(11)] public string Utg2Color = "#323232";
        [ProtoMember(12)] public string MpColor = "#323232";
        [ProtoMember(13)] public string Mp1Color = "#323232";
        [ProtoMember(14)] public string Mp2Color = "#323232";
        [ProtoMember(15)] public string COColor = "#323232";
        [ProtoMember(16)] public string BtnColor = "#323232";
        [ProtoMember(17)] public string SBColor = "#323232";
        [ProtoMember(18)] public string BBColor = "#323232";
        [ProtoMember(19)] public string StraddleColor = "#323232";
        [ProtoMember(20)] public string CardsAbbreviationForeground = "#FFFFFFFF";
        /// <summary>
        /// Required so a saved 0 is written and does not load back as the initial size.
        /// </summary>
        [ProtoMember(21, IsRequired = true)] public double ActionFontSize = 12;
        [ProtoMember(22, IsRequired = true)] public double HerosActionFontSize = 12;
        [ProtoMember(23, IsRequired = true)] public double PotFontSize = 12;
        [ProtoMember(24, IsRequired = true)] public double GroupFontSize = 12;
        [ProtoMember(25, IsRequired = true)] public double InfoFontSize = 11;
        [ProtoMember(26, IsRequired = true)] public double StacksizeFontSize = 11;
        [ProtoMember(27, IsRequired = true)] public double CardsWidth = 24;
        [ProtoMember(28)] public bool ShowBlindsLevelBeforeCards;
        /// <summary>
        /// A flag that defaults to true needs IsRequired, or a saved false is dropped and loads
        /// back as true. Flags that default to false do not need it.
        /// </summary>
        [ProtoMember(29, IsRequired = true)] public bool AmountInBB = true;
        [ProtoMember(30)] public bool AmountInDollars;
        [ProtoMember(31)] public bool ToNotShowAmount;
        [ProtoMember(32)] public bool IsAllActionInOneRow;
        [ProtoMember(33)] public bool IsEveryActionInOneRow;
        [ProtoMember(34, IsRequired = true)] public bool IsOneActionRoundInOneRow = true;
        [ProtoMember(35, IsRequired = true)] public bool IsHerosActionBold = true;
        [ProtoMember(36)] public bool IsPotAboveBoardCards;
        [ProtoMember(37, IsRequired = true)] public bool IsPotInScopes = true;
        [ProtoMember(38)] public bool IsPotUnderBoardCards;
        [ProtoMember(39)] public bool IsGroupAboveBoardCards;
        [ProtoMember(40)] public bool IsGroupUnderBoardCards;
        [ProtoMember(41, IsRequired = true)] public bool ShowAnte = true;
        [ProtoMember(42)] public bool ShowEffStacksize;
        [ProtoMember(43)] public bool AutoReplay;

        /// <summary>
        /// Loaded from its file on first access and reused after.
        /// </summary>
        public static ConfigHandView I => _instance ?? (_instance = new ConfigHandView().Load());
    }
}
