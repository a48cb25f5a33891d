/*
 * Maps poker action stamps, which are strings of the letters X, B, F, C and R, to preflop or
 * postflop action-row enum values, to ActionTypes sequences and to readable text. The conversion
 * methods cut a stamp to its first three letters and look it up in one of two fixed dictionaries
 * at the bottom of the class. The static constructor fills two lists of every row value except
 * None once, before any member is used. The StartsWith extensions compare rows by their enum
 * names, so a row matches each shorter row it extends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public static class ActionRowsHelper
    {
        /// <summary>
        /// Every PostflopActionRows value except None, filled once by the static constructor.
        /// </summary>
        public static readonly List<PostflopActionRows> AvailablePostflopRowsExceptNone;
        /// <summary>
        /// Every PreflopActionRows value except None, filled once by the static constructor.
        /// </summary>
        public static readonly List<PreflopActionRows> AvailablePreflopRowsExceptNone;
        
        /// <summary>
        /// Null, empty or whitespace stamps give None rather than an error; other stamps that
        /// neither match a key nor start with X throw InvalidOperationException.
        /// </summary>
        public static PreflopActionRows ToPreflopActionRow(string actionStamp)
        {
            if (string.IsNullOrWhiteSpace(actionStamp))
                return PreflopActionRows.None;
            // Dictionary keys are at most three letters long, so longer stamps keep only their
            // first three actions, e.g. "RRRC" becomes "RRR".
            if (actionStamp.Length > 3)
                actionStamp = actionStamp.Substring(0, 3);

            if (PreflopActionRowsDictionary.TryGetValue(actionStamp, out var row))
                return row;
            
            // Preflop keys hold no X sequence beyond "X" itself, so any longer X stamp such as
            // "XC" falls back to the plain X row.
            if (actionStamp.StartsWith("X"))
                return PreflopActionRows.X;

            throw new InvalidOperationException($"Can't convert actionStamp '{actionStamp}' to PreflopActionRow");
        }

        /// <summary>
        /// Same steps as the preflop conversion but with no X fallback, since the postflop table
        /// holds check and bet sequences; a stamp such as "BB" throws.
        /// </summary>
        public static PostflopActionRows ToPostflopActionRow(string actionStamp)
        {
            if (string.IsNullOrWhiteSpace(actionStamp))
                return PostflopActionRows.None;
            if (actionStamp.Length > 3)
                actionStamp = actionStamp.Substring(0, 3);

            if (PostflopActionRowsDictionary.TryGetValue(actionStamp, out var row))
                return row;

            throw new InvalidOperationException(
                $"Can't convert actionStamp '{actionStamp}' to PostflopActionRow");
        }

        /// <summary>
        /// Yields one ActionTypes value per recognised letter, lazily, so "XCR" gives Check, Call,
        /// Raise, and any other character yields nothing.
        /// </summary>
        public static IEnumerable<ActionTypes> ActionStampToActionTypes(string actionStamp)
        {
            foreach (char c in actionStamp)
            {
                if (c == 'X')
                    yield return ActionTypes.Check;
                if (c == 'B')
                    yield return ActionTypes.Bet;
                if (c == 'F')
                    yield return ActionTypes.Fold;
                if (c == 'C')
                {
                    yield return ActionTypes.Call;
                    continue;
                }

                if (c == 'R')
                    yield return ActionTypes.Raise;
            }
        }

        /// <summary>
        /// Turns each letter into its word followed by a space, then calls CutLastChar on the
        /// result, so "XR" builds "Check Raise " first. Unrecognised characters add only a space.
        /// </summary>
        public static string ActionStampToFullActionsString(string actionStamp)
        {
            string result = null;
            foreach (char c in actionStamp)
            {
                if (c == 'X')
                    result += "Check";
                if (c == 'B')
                    result += "Bet";
                if (c == 'F')
                    result += "Fold";
                if (c == 'C')
                    result += "Call";
                if (c == 'R')
                    result += "Raise";
                result += " ";
            }

            return result.CutLastChar();
        }

        /// <summary>
        /// Compares enum names as text, so CRC starts with CR and with C, and every row starts with
        /// itself.
        /// </summary>
        public static bool StartsWith(this PreflopActionRows row, PreflopActionRows subRow) =>
            row.ToString().StartsWith(subRow.ToString());

        public static bool StartsWith(this PostflopActionRows row, PostflopActionRows subRow) =>
            row.ToString().StartsWith(subRow.ToString());

        /// <summary>
        /// Static field initializers, including both dictionaries, run before this body, so the
        /// tables are ready before either list is built.
        /// </summary>
        static ActionRowsHelper()
        {
            AvailablePostflopRowsExceptNone =
                EnumHelper.GetValues<PostflopActionRows>().NotEqual(PostflopActionRows.None).ToList();
            AvailablePreflopRowsExceptNone =
                EnumHelper.GetValues<PreflopActionRows>().NotEqual(PreflopActionRows.None).ToList();
        }

        /// <summary>
        /// Preflop rows: fold, call and raise sequences of up to three actions, plus a single
        /// check.
        /// </summary>
        private static readonly Dictionary<string, PreflopActionRows> PreflopActionRowsDictionary = new Dictionary<string, PreflopActionRows>
        {
            { "F", PreflopActionRows.F },
            { "C", PreflopActionRows.C },
            { "CF", PreflopActionRows.CF },
            { "CC", PreflopActionRows.CC },
            { "CR", PreflopActionRows.CR },
            { "CCF", PreflopActionRows.CCF },
            { "CCC", PreflopActionRows.CCC },
            { "CCR", PreflopActionRows.CCR },
            { "CRF", PreflopActionRows.CRF },
            { "CRC", PreflopActionRows.CRC },
            { "CRR", PreflopActionRows.CRR },
            { "R", PreflopActionRows.R },
            { "RF", PreflopActionRows.RF },
            { "RC", PreflopActionRows.RC },
            { "RR", PreflopActionRows.RR },
            { "RCF", PreflopActionRows.RCF },
            { "RCC", PreflopActionRows.RCC },
            { "RCR", PreflopActionRows.RCR },
            { "RRF", PreflopActionRows.RRF },
            { "RRC", PreflopActionRows.RRC },
            { "RRR", PreflopActionRows.RRR },
            { "X", PreflopActionRows.X },
        };

        /// <summary>
        /// Postflop rows: the same fold, call and raise sequences as preflop, plus sequences that
        /// open with a check (X) or a bet (B).
        /// </summary>
        private static readonly Dictionary<string, PostflopActionRows> PostflopActionRowsDictionary = new Dictionary<string, PostflopActionRows>
        {
            { "F", PostflopActionRows.F },
            { "C", PostflopActionRows.C },
            { "CF", PostflopActionRows.CF },
            { "CC", PostflopActionRows.CC },
            { "CR", PostflopActionRows.CR },
            { "CCF", PostflopActionRows.CCF },
            { "CCC", PostflopActionRows.CCC },
            { "CCR", PostflopActionRows.CCR },
            { "CRF", PostflopActionRows.CRF },
            { "CRC", PostflopActionRows.CRC },
            { "CRR", PostflopActionRows.CRR },
            { "R", PostflopActionRows.R },
            { "RF", PostflopActionRows.RF },
            { "RC", PostflopActionRows.RC },
            { "RR", PostflopActionRows.RR },
            { "RCF", PostflopActionRows.RCF },
            { "RCC", PostflopActionRows.RCC },
            { "RCR", PostflopActionRows.RCR },
            { "RRF", PostflopActionRows.RRF },
            { "RRC", PostflopActionRows.RRC },
            { "RRR", PostflopActionRows.RRR },
            { "X", PostflopActionRows.X },
            { "XF", PostflopActionRows.XF },
            { "XC", PostflopActionRows.XC },
            { "XR", PostflopActionRows.XR },
            { "XCF", PostflopActionRows.XCF },
            { "XCC", PostflopActionRows.XCC },
            { "XCR", PostflopActionRows.XCR },
            { "XRF", PostflopActionRows.XRF },
            { "XRC", PostflopActionRows.XRC },
            { "XRR", PostflopActionRows.XRR },
            { "B", PostflopActionRows.B },
            { "BF", PostflopActionRows.BF },
            { "BC", PostflopActionRows.BC },
            { "BR", PostflopActionRows.BR },
            { "BCF", PostflopActionRows.BCF },
            { "BCC", PostflopActionRows.BCC },
            { "BCR", PostflopActionRows.BCR },
            { "BRF", PostflopActionRows.BRF },
            { "BRC", PostflopActionRows.BRC },
            { "BRR", PostflopActionRows.BRR },
        };
    }
}
