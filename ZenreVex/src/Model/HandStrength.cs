using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// The hand-strength part of a filter: the preflop range and a card of board and hand-value
    /// conditions.
    /// </summary>
    [ProtoContract]
    public class HandStrengthFilter
    {
        [ProtoMember(1)]
        public bool[] PreflopRange;
        [ProtoMember(2, IsRequired = true)]
        public bool IsFullPreflopRange = true;
        [ProtoMember(3)]
        public HandStrengthCard Card = new HandStrengthCard();

        /// <summary>
        /// Whether the filter lets every hand through: the full preflop range and no card.
        /// </summary>
        public bool IsDefault() => IsFullPreflopRange && (Card?.Items == null || Card.Items.Count == 0);
    }

    /// <summary>
    /// A logical expression of cells, operators and nested cards, read left to right.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCard : ProtoObject
    {
        [ProtoMember(1)]
        public List<ProtoObject> Items = new List<ProtoObject>();
    }

    [ProtoContract]
    public class HandStrengthCardOperator : ProtoObject
    {
        [ProtoMember(1)]
        public HandStrengthOperators Operator;
    }

    /// <summary>
    /// One condition on the board and hand value per street; a zero mask accepts anything.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCardCell : ProtoObject
    {
        [ProtoMember(1)]
        public FlopBoard FlopBoardMask;
        [ProtoMember(2)]
        public TurnBoard TurnBoardMask;
        [ProtoMember(3)]
        public RiverBoard RiverBoardMask;
        [ProtoMember(4)]
        public HandValues FlopHandValueMask;
        [ProtoMember(5)]
        public HandValues TurnHandValueMask;
        [ProtoMember(6)]
        public HandValues RiverHandValueMask;

        public bool RequiresBoardHit => FlopBoardMask != 0 || TurnBoardMask != 0 || RiverBoardMask != 0;
    }

    /// <summary>
    /// The board and hand-value masks of one player's hand per street.
    /// </summary>
    public class HandHsMask
    {
        public FlopBoard FlopBoardMask;
        public TurnBoard TurnBoardMask;
        public RiverBoard RiverBoardMask;
        public HandValues FlopHandValueMask;
        public HandValues TurnHandValueMask;
        public HandValues RiverHandValueMask;
    }

    /// <summary>
    /// Whether a hand hits a condition (Case) and whether it could (Opp).
    /// </summary>
    public class CaseOpp
    {
        public bool Case;
        public bool Opp;
    }

    /// <summary>
    /// A hand-strength card flattened to a boolean expression ("c0_ &amp;&amp; !(c1_ || c2_)") whose
    /// keys name its cells.
    /// </summary>
    public class HandStrengthProxy
    {
        public readonly string Exression;
        public readonly Dictionary<string, HandStrengthCardCell> Cells = new Dictionary<string, HandStrengthCardCell>();

        public HandStrengthProxy(HandStrengthCard card)
        {
            Exression = card == null ? string.Empty : ToExpression(card);
        }

        public bool IsSingleCellExpression => Cells.Count == 1 && Exression == Cells.Keys.First();

        private string ToExpression(HandStrengthCard card)
        {
            var result = string.Empty;
            foreach (var item in card.Items)
            {
                if (item is HandStrengthCardOperator op)
                    result += op.Operator switch
                    {
                        HandStrengthOperators.And => " && ",
                        HandStrengthOperators.Or => " || ",
                        HandStrengthOperators.AndNot => " && !",
                        HandStrengthOperators.OrNot => " || !",
                        _ => "!"
                    };
                else if (item is HandStrengthCardCell cell)
                {
                    var key = "c" + Cells.Count + "_";
                    Cells.Add(key, cell);
                    result += key;
                }
                else if (item is HandStrengthCard inner && inner.Items.Count > 0)
                    result += "(" + ToExpression(inner) + ")";
            }
            return result;
        }
    }
}
