/*
 * Holds the options chosen in the mass-clone dialog and derives a name for each cloned filter.
 * GetNewFilterName works in one of two modes. Custom-filter mode rewrites the source name with a
 * prefix, a replacement and a suffix. Parameter mode appends a description of the chosen
 * positions, stack range and player count. The Add and Replace properties treat null or
 * whitespace-only text as not set.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogResult
    {
        public bool CloneByParameters;
        public Positions PlayerPosition;
        public Positions VillainPosition;
        public Range EffStackOnFirstActionRange;
        public bool IsEffStackAmongVpiped;
        public Range PlayersCount;
        public bool IsStacksizeInBB;
        public bool ApplyDisplayConditions;

        public bool CloneByCustomFilter;
        public Filter CustomFilter;   

        public string Suffix;
        public string Prefix;
        public string SubstringToReplace;
        public string ReplaceStringValue;

        public bool OverwriteExistingFiltersWithSameName;

        public bool AddPrefix => !string.IsNullOrWhiteSpace(Prefix);
        public bool AddSuffix => !string.IsNullOrWhiteSpace(Suffix);
        /// <summary>
        /// Replacement needs both the search text and the new text; if either is blank, replacement
        /// is off.
        /// </summary>
        public bool ReplaceString => !string.IsNullOrWhiteSpace(SubstringToReplace) &&
                                     !string.IsNullOrWhiteSpace(ReplaceStringValue);

        public string GetNewFilterName(string name)
        {
            if (CloneByCustomFilter)
            {
                // At least one naming rule must be active, the same condition under which the view
                // model's Error reports WrongNamingRules.
                if (AddPrefix || AddSuffix || ReplaceString)
                {
                    // Null parts render as empty text. Example: Prefix "New ", no suffix, and
                    // replacing "BTN" with "CO" turn "BTN open" into "New CO open".
                    return $"{(AddPrefix ? Prefix : null)}" +
                           $"{(ReplaceString ? name.Replace(SubstringToReplace, ReplaceStringValue) : name)}" +
                           $"{(AddSuffix ? Suffix : null)}";
                }
                else
                {
                    // Custom-filter mode is checked first, so it wins when both mode flags are
                    // true.
                    throw new System.InvalidOperationException("Trying to get NewNameFunc when MassCloneDialogViewModel has validation errors");
                }
            }
            else if (CloneByParameters)
            {
                // prefix starts null, and += on null treats it as empty; name + null returns name
                // unchanged, so with no active parameter the clone keeps the source name.
                string prefix = null;
                // A position is written only when it is neither None nor exactly the union of the
                // eleven positions listed here; the villain check below uses the same rule.
                if (PlayerPosition != Positions.None && PlayerPosition != (
                    Positions.Straddle |
                    Positions.UTG |
                    Positions.UTG1 |
                    Positions.UTG2 |
                    Positions.MP |
                    Positions.MP1 |
                    Positions.MP2 |
                    Positions.CO |
                    Positions.BTN |
                    Positions.SB |
                    Positions.BB))
                {
                    prefix = $" {PlayerPosition.ToStringRepresentation()}";
                }
                if (VillainPosition != Positions.None && VillainPosition != (
                        Positions.Straddle |
                        Positions.UTG |
                        Positions.UTG1 |
                        Positions.UTG2 |
                        Positions.MP |
                        Positions.MP1 |
                        Positions.MP2 |
                        Positions.CO |
                        Positions.BTN |
                        Positions.SB |
                        Positions.BB))
                {
                    prefix += $" vs {VillainPosition.ToStringRepresentation()}";
                }
                // Each part carries its own leading separator, giving name + " <player> vs
                // <villain>, stack <range>bb, players <range>". Default ranges (zero to infinity,
                // 2 to 10 players) add nothing, and these are the defaults the view model
                // substitutes for missing ranges.
                if (!EffStackOnFirstActionRange.IsZeroToInf)
                {
                    prefix += $", stack {EffStackOnFirstActionRange.ToStringRounded()}{(IsStacksizeInBB ? "bb" : "M")}";
                }
                if (!PlayersCount.IsFrom2To10)
                {
                    prefix += $", players {PlayersCount.ToStringRounded()}";
                }

                return name + prefix;
            }
            else
            {
                throw new System.InvalidOperationException($"Mass clone dialog result both {nameof(CloneByParameters)} and {nameof(CloneByCustomFilter)} are false");
            }
        }
    }
}
