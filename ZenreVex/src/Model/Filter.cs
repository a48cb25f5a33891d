using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A saved filter of hands: actions per street, hand options, hand strength, postflop and board
    /// groups and bet sizing.
    /// </summary>
    [ProtoContract]
    public partial class Filter : MultiEntity
    {
        [ProtoMember(1)]
        public List<StreetFilterOptions> Streets = new List<StreetFilterOptions>();
        [ProtoMember(2)]
        public bool IsStreetsOR;
        [ProtoMember(3)]
        public List<int> GroupsIds = new List<int>();
        [ProtoMember(4)]
        public HandStrengthFilter HandStregth = new HandStrengthFilter();
        [ProtoMember(5)]
        public Dictionary<HandOptionParameters, double> HandOptions = new Dictionary<HandOptionParameters, double>();
        [ProtoMember(6)]
        public List<int> BoardGroupsIds = new List<int>();
        [ProtoMember(7)]
        public ConfigBetSizing BetSizing = new ConfigBetSizing();
        [ProtoMember(8)]
        public bool BuildSecondDiagram;
        [ProtoMember(9)]
        public bool IsAutoDescriptionHidden;

        public StreetFilterOptions GetStreetOptions(Streets street)
        {
            return Streets.FirstOrDefault(x => x.Street == street);
        }

        public StreetFilterOptions GetOrCreateStreetOptions(Streets street)
        {
            var options = GetStreetOptions(street);
            if (options == null)
                Streets.Add(options = new StreetFilterOptions { Street = street });
            return options;
        }

        public bool IsHandOptionsDefault() => HandOptions == null || HandOptions.Count == 0;

        public List<int> GetPostflopGroupsIds()
        {
            return GroupsIds ?? new List<int>();
        }

        public IEnumerable<ActionInFilter> GetAllActions(Streets street)
        {
            return GetStreetOptions(street)?.ActionRows.SelectMany(x => x.Actions) ?? Enumerable.Empty<ActionInFilter>();
        }

        /// <summary>
        /// The first action of every row that has one matching the predicate, street by street.
        /// </summary>
        public IEnumerable<ActionInFilter> GetFirstActions(Func<ActionInFilter, bool> predicate)
        {
            return Streets.SelectMany(s => s.ActionRows).Select(r => r.Actions.FirstOrDefault(predicate));
        }
    }

    /// <summary>
    /// The actions a filter requires on one street: rows in the order they happen, each row a set
    /// of alternative actions.
    /// </summary>
    [ProtoContract]
    public class StreetFilterOptions
    {
        [ProtoMember(1)]
        public Streets Street;
        [ProtoMember(2)]
        public List<ActionRow> ActionRows = new List<ActionRow>();
        [ProtoMember(3)]
        public StreetDetails StreetDetails;

        public bool IsDefault()
        {
            return ActionRows.All(x => x.Actions.Count == 0) && (StreetDetails?.IsDefault() ?? true);
        }
    }

    /// <summary>
    /// One step of a street: any of its actions matches.
    /// </summary>
    [ProtoContract]
    public class ActionRow
    {
        [ProtoMember(1)]
        public List<ActionInFilter> Actions = new List<ActionInFilter>();
    }

    /// <summary>
    /// Conditions on the state of a street when it starts.
    /// </summary>
    [ProtoContract]
    public class StreetDetails
    {
        [ProtoMember(1)]
        public Range InitialPlayersCountRange;
        [ProtoMember(2)]
        public Range InitialPotRange;

        /// <summary>
        /// True when neither range restricts: players 2 to 10, pot zero to infinity, or unset.
        /// </summary>
        public bool IsDefault()
        {
            return (InitialPlayersCountRange?.IsFrom2To10 ?? true) && (InitialPotRange?.IsZeroToInf ?? true);
        }
    }

    /// <summary>
    /// Condition on a stat of the acting player: the value of the filter FilterId must fall in
    /// Range after at least MinOpportuniesCount opportunities.
    /// </summary>
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public int FilterId;
        [ProtoMember(2)]
        public Range Range = Range.ZeroTo100;
        [ProtoMember(3)]
        public int MinOpportuniesCount;

        public string GetDescription()
        {
            return Range.GetDescription(FilterId.GetFilter()?.Name, 2) + (MinOpportuniesCount > 0 ? $" ({MinOpportuniesCount}+)" : null);
        }
    }

    /// <summary>
    /// A named group of filters.
    /// </summary>
    [ProtoContract]
    public class FilterGroup : MultiEntity
    {
        [ProtoMember(1)]
        public string Abbreviation;
        [ProtoMember(2)]
        public string Color;
        [ProtoMember(3)]
        public int FilterId;
        [ProtoMember(4)]
        public bool IsWeak;
    }

    /// <summary>
    /// One bet sizing: the action type and street, its amount and the acting stack, each measured
    /// in the unit one of ToPot, InBB, InM, ToPrevAction names.
    /// </summary>
    [ProtoContract]
    public class BetSizingOption
    {
        [ProtoMember(1)]
        public ActionTypes ActionType;
        [ProtoMember(2)]
        public HandStage HandStage;
        [ProtoMember(3)]
        public Range AmountRange = Range.ZeroToInf;
        [ProtoMember(4)]
        public Range StacksizeToXRange = Range.ZeroToInf;
        [ProtoMember(5)]
        public bool ToPot;
        [ProtoMember(6)]
        public bool InBB;
        [ProtoMember(7)]
        public bool InM;
        [ProtoMember(8)]
        public bool ToPrevAction;
        [ProtoMember(9)]
        public bool IsAllin;
        [ProtoMember(10)]
        public bool NotAllin;
    }
}
