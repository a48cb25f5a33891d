/*
 * Migrates saved filters from an older protobuf model to the current Filter model and writes them
 * back to disk. ConvertFilters reads every ".filter" file through RefactoredObjectConverter using
 * the old model's serializer. It passes each old filter to ConvertFilter and saves the result in a
 * folder chosen from the editor's ".f" marker files, which it then deletes together with their
 * folder. ConvertFilter fans out to per-part converters: street and action options, ranges whose
 * -1 or MaxValue upper bound becomes infinity, enums mapped by name with explicit cases for
 * renamed or split members, and bet sizing options copied by a protobuf round trip. The
 * hand-strength expression string becomes a HandStrengthCard tree: AddScopesForOr first brackets
 * the operands of every '|', then ConvertExpressionToCard walks the text, recursing into groups,
 * folding negations into the preceding operator and looking up numeric ids in the old cell
 * dictionary.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Range = ZenreVex.Range;

namespace ConvertFrom2_0Lib
{
    public static class FilterConverter
    {
        /// <summary>
        /// Marker paths are collected before ConvertAll runs, because the callback deletes each
        /// marker it matches and the FilterList folder itself is removed only after every filter
        /// has been handled.
        /// </summary>
        public static void ConvertFilters()
        {
            // Stays empty when the FilterList folder is absent, so every filter is then saved in
            // the root filter folder.
            List<string> filterTreeMarkers = new List<string>();

            // Both the marker folder and the old filter folder are built from the current working
            // directory with backslash separators.
            string dirPathMarkedFilters = Environment.CurrentDirectory + "\\Config\\Editor\\FilterList";
            if (Directory.Exists(dirPathMarkedFilters))
            {
                filterTreeMarkers = Directory.GetFiles(dirPathMarkedFilters, "*.f", SearchOption.AllDirectories).ToList();
            }

            // The callback runs once for each old filter read with the old protobuf model passed
            // as the last argument, while each converted filter is written by a separate
            // SaveLoadObjectProto built without that model.
            RefactoredObjectConverter.ConvertAll<ConvertFrom2_0Lib.Old.Filter>(Environment.CurrentDirectory + "\\Config\\Filters\\", ".filter", oldFilter =>
            {
                Filter newFilter = ConvertFilter(oldFilter);

                // The base target folder comes from the path provider for Filter; a matched marker
                // may extend it with a sub-folder.
                string dirToSave = ZenreVex.Model.PathsProvider.GetAbsoluteDir<Filter>();

                // Picks the first marker whose file name is the filter name followed by ".f". If
                // none matches, the filter goes straight into the root filter folder.
                string fileNameAdditionalPart = filterTreeMarkers.FirstOrDefault(x => Path.GetFileName(x) == oldFilter.Name + ".f");
                if (fileNameAdditionalPart != null)
                {
                    // The marker file is deleted as soon as it is matched, before its path is
                    // reduced to a sub-folder.
                    File.Delete(fileNameAdditionalPart);
                    // For a marker at ...\FilterList\Sub\X.f and a filter named X, taking out the
                    // root and "X.f" leaves "\Sub\", and RemoveLast then drops the trailing
                    // separator, giving "\Sub".
                    fileNameAdditionalPart = fileNameAdditionalPart.Remove(Environment.CurrentDirectory + "\\Config\\Editor\\FilterList").Remove(oldFilter.Name + ".f").Remove("%");
                    fileNameAdditionalPart = fileNameAdditionalPart.RemoveLast(1);
                    // A marker lying directly in FilterList reduces to "\" and then to an empty
                    // string, so the filter stays in the root folder.
                    if (fileNameAdditionalPart.Length > 0)
                    {
                        dirToSave += fileNameAdditionalPart;
                    }
                }
                // The folder is created first so the save below does not fail on a sub-folder that
                // does not exist yet.
                DirectoryHelper.CreateIfNotExists(dirToSave);
                new SaveLoadObjectProto().SaveObject(dirToSave + Path.DirectorySeparatorChar + newFilter.GetFileName(), newFilter);

            }, false, new SaveLoadObjectProto(Old.ProtobufOldModel.Model));

            // Runs after all filters are converted and also clears any marker files that matched
            // no filter.
            DirectoryHelper.DeleteIfExists(Environment.CurrentDirectory + "\\Config\\Editor\\FilterList");
        }

        /// <summary>
        /// Builds a new filter from an old one by copying the identity fields and delegating each
        /// part to the converters below.
        /// </summary>
        public static Filter ConvertFilter(Old.Filter oldFilter)
        {
            Filter newFilter = new Filter();
            newFilter.Id = oldFilter.Id;
            newFilter.Name = oldFilter.Name;
            newFilter.IsBase = oldFilter.IsBase;

            newFilter.Streets = oldFilter.Streets.Select(x => ConvertStreetFilterOptions(x)).ToList();
            // When the old filter used default groups, an empty list is stored instead of the old
            // ids; board groups and bet sizing follow the same rule.
            newFilter.GroupsIds = oldFilter.IsPostflopDiagramGroupsDefault ? new List<int>() : oldFilter.GroupsIds;
            newFilter.HandStregth = ConvertHandStrengthFilter(oldFilter.HandStregth);
            // Keys are mapped by member name; ToDictionary throws if two old keys convert to the
            // same new key.
            newFilter.HandOptions = oldFilter.HandOptions.ToDictionary(kv => ConvertHandOptionParameter(kv.Key), kv => kv.Value);
            newFilter.BoardGroupsIds = oldFilter.IsBoardGroupsDefault ? new List<int>() : oldFilter.BoardGroupsIds;
            newFilter.BetSizing = oldFilter.IsBetSizingGroupsDefault ? new ConfigBetSizing() : ConvertConfigBetSizing(oldFilter.BetSizing);
            // The old flag is phrased as a negative, so its value is inverted.
            newFilter.BuildSecondDiagram = !oldFilter.BuildStatRules.DoNotBuildSecondDiagram;
            
            return newFilter;
        }

        /// <summary>
        /// Matches by member name, ignoring case; Enum.Parse throws an ArgumentException when the
        /// old name has no counterpart.
        /// </summary>
        public static HandOptionParameters ConvertHandOptionParameter(Old.HandOptionParameters oldPar)
        {
            return (HandOptionParameters)Enum.Parse(typeof(HandOptionParameters), oldPar.ToString(), true);
        }
        /// <summary>
        /// Copies the rules by serializing them with the old protobuf model and deserializing them
        /// back into the same old type.
        /// </summary>
        public static Old.BuildStatRules ConvertBuildStatRules(Old.BuildStatRules oldRules)
        {
            return ProtoHelper.Deserialize<Old.BuildStatRules>(ProtoHelper.SerializeToString(oldRules, Old.ProtobufOldModel.Model));
        }
        /// <summary>
        /// Each bet sizing option is serialized with the old model and deserialized as the new
        /// BetSizingOption, so only values whose protobuf fields line up between the two types
        /// carry over.
        /// </summary>
        public static ConfigBetSizing ConvertConfigBetSizing(Old.ConfigBetSizing oldConfigBetSizing)
        {
            return new ConfigBetSizing()
            {
                DoNotCalculateBetSizingStats = oldConfigBetSizing.DoNotCalculateBetSizingStats,
                BetSizingOptions = oldConfigBetSizing.BetSizingOptions.Select(x => ProtoHelper.Deserialize<BetSizingOption>(ProtoHelper.SerializeToString(x, Old.ProtobufOldModel.Model))).ToList()
            };
        }

        /// <summary>
        /// The hero flag becomes IsPlayersAction, positions and the left-villains flag are copied,
        /// and each stat range is converted separately.
        /// </summary>
        public static ActionInFilter ConvertActionInFilter(Old.ActionInFilter oldAction)
        {
            ActionInFilter newAction = new ActionInFilter() { Type = oldAction.Type, IsPlayersAction = oldAction.IsHerosAction, Pars = new Dictionary<ActionParameters, double>(), Positions = oldAction.Positions, StatRanges = oldAction.StatRanges.Select(ConvertFilterStatRange).ToList(), IsStatRangesAppliedToLeftVillains = oldAction.IsStatRangesAppliedToLeftVillains };
            foreach (var par in oldAction.Pars)
            {
                // An old parameter value of -1 (within 1e-06) becomes positive infinity, so a -1
                // limit turns into an unbounded one. Dictionary.Add throws if two old parameters
                // convert to the same new one.
                newAction.Pars.Add(ConvertActionParameter(par.Key), par.Value.IsAlmostEqual(-1d, 1e-06) ? double.PositiveInfinity : par.Value);
            }
            return newAction;
        }

        public static FilterStatRange ConvertFilterStatRange(Old.FilterStatRange oldFilterStatRange)
        {
            // Copies the filter id and the minimum opportunity count; the range goes through the
            // open-ended upper bound rule of ConvertRange.
            return new FilterStatRange() { FilterId = oldFilterStatRange.FilterId, Range = ConvertRange(oldFilterStatRange.Range), MinOpportuniesCount = oldFilterStatRange.MinOpportuniesCount };
        }

        /// <summary>
        /// Looks for a new member with the identical name first (case-sensitive) and falls back to
        /// the renamed members listed below.
        /// </summary>
        public static ActionParameters ConvertActionParameter(Old.ActionParameters par)
        {
            if (Enum.TryParse<ActionParameters>(par.ToString(), out ActionParameters newActionParameter))
            {
                return newActionParameter;
            }

            switch (par)
            {
                case Old.ActionParameters.IsFirstOnStreet: return ActionParameters.IsFirst;
                case Old.ActionParameters.IsLastOnStreet: return ActionParameters.IsLast;
                case Old.ActionParameters.IsLastInRoundOnStreet: return ActionParameters.IsLastInRound;
                case Old.ActionParameters.IsFirstHerosActionOnStreet: return ActionParameters.IsFirstPlayersAction;
                case Old.ActionParameters.IsLastHerosActionOnStreet: return ActionParameters.IsLastPlayersAction;
                // An old parameter with neither a same-named member nor a case here stops the
                // whole conversion with an exception.
                default: throw new NotImplementedException("Should convert " + par.ToString());
            }
        }

        /// <summary>
        /// Each old action list becomes one ActionRow, keeping the row order; street details may
        /// come back null.
        /// </summary>
        public static StreetFilterOptions ConvertStreetFilterOptions(Old.StreetFilterOptions oldStreetOptions)
        {
            StreetFilterOptions streetOptions = new StreetFilterOptions() { Street = oldStreetOptions.Street, StreetDetails = ConvertStreetDetails(oldStreetOptions.StreetDetails), ActionRows = new List<ActionRow>() };
            foreach (var oldActionRow in oldStreetOptions.Actions)
            {
                ActionRow actionRow = new ActionRow();
                streetOptions.ActionRows.Add(actionRow);
                actionRow.Actions = oldActionRow.List.Select(ConvertActionInFilter).ToList();
            }
            return streetOptions;
        }

        public static StreetDetails ConvertStreetDetails(Old.StreetDetails oldStreetDetails)
        {
            // Returns null rather than an empty object when the old details are missing or marked
            // as default.
            if (oldStreetDetails == null || oldStreetDetails.IsDefault)
            {
                return null;
            }
            else
            {
                // Player and pot bounds are first packed into old ranges so that ConvertRange
                // applies its open-ended rule to both.
                return new StreetDetails() { InitialPlayersCountRange = ConvertRange(new Old.Range(oldStreetDetails.PlayersLeft, oldStreetDetails.PlayersRight)), InitialPotRange = ConvertRange(new Old.Range(oldStreetDetails.InitialPotLeft, oldStreetDetails.InitialPotRight)) };
            }
        }

        /// <summary>
        /// Extension method on the old range. An upper bound of -1 or double.MaxValue, each within
        /// 1e-06, marks an open range and becomes positive infinity: old (3, -1) gives (3, ∞),
        /// while (3, 10) stays (3, 10). The left bound is copied as it is.
        /// </summary>
        public static Range ConvertRange(this Old.Range oldRange)
        {
            return new Range(oldRange.Left, oldRange.Right.IsAlmostEqual(-1d, 1e-06) || oldRange.Right.IsAlmostEqual(double.MaxValue, 1e-06) ? double.PositiveInfinity : oldRange.Right);
        }

        public static HandStrengthFilter ConvertHandStrengthFilter(Old.HandStrengthFilter oldHs)
        {
            // IsFullPreflopRange is true when every entry is true, which includes an empty or a
            // missing range.
            // An empty or whitespace expression yields an empty card.
            HandStrengthFilter newHsf = new HandStrengthFilter() { PreflopRange = oldHs.PreflopRange, IsFullPreflopRange = oldHs.PreflopRange?.All(x => x == true) != false, Card = !string.IsNullOrWhiteSpace(oldHs.SystemStr) ? ConvertExpressionToCard(oldHs.SystemStr, oldHs.DicId_HandStrengthCell) : new HandStrengthCard() };
            // A top-level card whose only item is a sub-card is replaced by that sub-card. For
            // "(1&2)" the outer card holds just the card for 1&2, which then becomes the result.
            if (newHsf.Card != null && newHsf.Card.Items.Count == 1 && newHsf.Card.Items.First() is HandStrengthCard)
            {
                newHsf.Card = newHsf.Card.Items[0] as HandStrengthCard;
            }
            return newHsf;
        }
        #region HandStrengthCardConvert
        /// <summary>
        /// Parses an old expression of numeric cell ids joined by '&amp;', '|', '!' and parentheses
        /// into a card whose Items hold operands and operators in text order. For example
        /// "1&amp;2|3" is first turned into "(1&amp;2)|(3)" and then yields [card(1&amp;2), Or,
        /// cell 3].
        /// </summary>
        public static HandStrengthCard ConvertExpressionToCard(string expression, Dictionary<int, Old.HandStrengthFilterCell> dicCells)
        {
            // Spaces are removed so every character is either a symbol or a digit, which the
            // per-character loop and its index arithmetic rely on.
            if (expression.Contains(" "))
            {
                expression = expression.Replace(" ", "");
            }
            // Bracketing both operands of each '|' turns AND runs into sub-cards, so OR binds more
            // loosely than AND.
            expression = AddScopesForOr(expression);

            HandStrengthCard card = new HandStrengthCard();
            for (int i = 0; i < expression.Length; i++)
            {
                string x = expression[i].ToString();
                if (x == "(")
                {
                    string exp = GetExpressionInScopes(expression, i);
                    // Skips the inner text and lands on the closing ')', which the loop increment
                    // then steps past.
                    i += exp.Length + 1;

                    // A group that still contains a binary operator becomes a nested card, parsed
                    // recursively.
                    if (IsExpressionConvertableToCard(exp))
                    {
                        card.Items.Add(ConvertExpressionToCard(exp, dicCells));

                    }
                    else if (IsEpressionNotAndSingleCell(exp))
                    {
                        // A group holding only a negated cell, such as "(!5)", is folded into the
                        // preceding operator: And becomes AndNot, Or becomes OrNot, and a
                        // preceding Not is removed so that the two negations cancel. With no
                        // operator before it, a standalone Not is added.
                        if (card.Items.LastOrDefault() is HandStrengthCardOperator)
                        {
                            HandStrengthCardOperator op = card.Items.Last().Cast<HandStrengthCardOperator>();
                            if (op.Operator == HandStrengthOperators.And)
                            {
                                op.Operator = HandStrengthOperators.AndNot;
                            }
                            else if (op.Operator == HandStrengthOperators.Or)
                            {
                                op.Operator = HandStrengthOperators.OrNot;
                            }
                            else if (op.Operator == HandStrengthOperators.Not)
                            {
                                card.Items.Remove(op);
                            }
                        }
                        else
                        {
                            card.Items.Add(new HandStrengthCardOperator() { Operator = HandStrengthOperators.Not });
                        }

                        // The '!' is stripped here because the negation is now carried by the
                        // operator.
                        card.Items.Add(ConvertExpressionToCell(exp.Remove("!"), dicCells));
                    }
                    else
                    {
                        // A group with no operator and no negation, such as "(3)", is a single
                        // cell.
                        card.Items.Add(ConvertExpressionToCell(exp, dicCells));
                    }
                }
                else if (x == "&")
                {
                    card.Items.Add(new HandStrengthCardOperator() { Operator = HandStrengthOperators.And });

                }
                else if (x == "!")
                {
                    card.Items.Add(new HandStrengthCardOperator() { Operator = HandStrengthOperators.Not });
                }
                else if (x == "|")
                {
                    card.Items.Add(new HandStrengthCardOperator() { Operator = HandStrengthOperators.Or });
                }
                else
                {
                    // Any other character starts a cell id. For "12&3" at index 0, ReadInt returns
                    // 12 and i moves to 1, so the loop increment reaches the '&'.
                    int id = ReadInt(expression, i);
                    i += id.ToString().Length - 1;

                    // The dictionary lookup throws a KeyNotFoundException when the expression
                    // names an id that the old filter does not define.
                    card.Items.Add(ConvertHandStrengthCell(dicCells[id]));
                }
            }

            return card;
        }

        /// <summary>
        /// Uses the first number in the text and ignores characters before it, so "!5" and "5" give
        /// the same cell.
        /// </summary>
        public static HandStrengthCardCell ConvertExpressionToCell(string expression, Dictionary<int, Old.HandStrengthFilterCell> dicCells)
        {
            int id = ReadInt(expression, 0);

            return ConvertHandStrengthCell(dicCells[id]);
        }
        /// <summary>
        /// Skips leading non-digits, collects digits up to the next non-digit, and parses them:
        /// ReadInt("!(12&amp;3)", 0) returns 12. If no digit follows the index, int.Parse receives
        /// null and throws; a run too long for an int throws an OverflowException.
        /// </summary>
        public static int ReadInt(string systemStr, int index)
        {
            string allowedSymbols = "0123456789";

            string strNumber = null;
            bool hasBeenStarted = false;

            for (int i = index; i < systemStr.Length; i++)
            {
                if (allowedSymbols.Contains(systemStr[i]))
                {
                    strNumber += systemStr[i].ToString();
                    hasBeenStarted = true;
                }
                else if (hasBeenStarted)
                {
                    break;
                }
            }

            return int.Parse(strNumber);
        }
        /// <summary>
        /// Returns the text between the '(' at openScopeIndex and its matching ')', with c counting
        /// nested opens: for "(1&amp;(2|3))&amp;4" at index 0 it returns "1&amp;(2|3)". An empty
        /// group yields null, and an unclosed one yields everything after the '('.
        /// </summary>
        public static string GetExpressionInScopes(string systemStr, int openScopeIndex)
        {
            int c = 0;
            string str = null;
            for (int i = openScopeIndex + 1; i < systemStr.Length; i++)
            {
                if (systemStr[i] == '(')
                {
                    c++;
                }
                else if (systemStr[i] == ')')
                {
                    if (c == 0)
                    {
                        return str;
                    }
                    else
                    {
                        c--;
                    }
                }
                str += systemStr[i].ToString();
            }
            return str;
        }

        /// <summary>
        /// Wraps both operands of every '|' in parentheses. Tracing "1&amp;2|3": at the '|' the
        /// string becomes "1&amp;2)|(3"; the forward scan reaches the end and appends ")", and the
        /// backward scan reaches index 0 and inserts "(", giving "(1&amp;2)|(3)".
        /// </summary>
        public static string AddScopesForOr(string systemStr)
        {
            string str = systemStr;

            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '|')
                {
                    // The '(' is inserted after '|' before the ')' is inserted before it, so the
                    // earlier insert does not shift index i.
                    str = str.Insert(i + 1, "(");
                    str = str.Insert(i, ")");

                    bool isNested = false;
                    // Scans right, starting at the first character after the new '(', for the ')'
                    // that ends the right operand; a ')' that follows a '(' seen in this scan
                    // closes that inner group instead.
                    for (int j = i + 3; j < str.Length; j++)
                    {
                        if (str[j] == '(')
                        {
                            isNested = true;
                        }
                        else if (str[j] == ')')
                        {
                            if (!isNested)
                            {
                                str = str.Insert(j, ")");
                                break;
                            }
                            else
                            {
                                isNested = false;
                            }
                        }

                        // If the scan reaches the last character without finding a closing point,
                        // the operand is closed at the end of the string.
                        if (j == str.Length - 1)
                        {
                            str = str.Insert(j + 1, ")");
                            break;
                        }
                    }

                    bool isNested1 = false;
                    // Mirrors the forward scan: walks left for the '(' that opens the left
                    // operand, or inserts one at the start of the string.
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (str[j] == ')')
                        {
                            isNested1 = true;
                        }
                        else if (str[j] == '(')
                        {
                            if (!isNested1)
                            {
                                str = str.Insert(j, "(");
                                break;
                            }
                            else
                            {
                                isNested1 = false;
                            }
                        }

                        if (j == 0)
                        {
                            str = str.Insert(j, "(");
                            break;
                        }
                    }

                    // After the left insert the '|' sits at i + 2, so this jump plus the loop
                    // increment moves past it and the same '|' is never handled twice.
                    i += 2;
                }
            }

            return str;
        }
        /// <summary>
        /// True when the text still holds a binary operator and therefore needs its own card.
        /// </summary>
        public static bool IsExpressionConvertableToCard(string expression)
        {
            return expression.Contains("|") || expression.Contains("&");
        }
        /// <summary>
        /// True for text with a '!' but no binary operator, such as "!5".
        /// </summary>
        public static bool IsEpressionNotAndSingleCell(string expression)
        {
            return !expression.Contains("|") && !expression.Contains("&") && expression.Contains("!");
        }

        /// <summary>
        /// Board masks are converted for all three streets. The single old hand value mask goes
        /// only to the street named by HandValueStreet, and it stays unset on every street when
        /// that value is null or names some other street.
        /// </summary>
        public static HandStrengthCardCell ConvertHandStrengthCell(Old.HandStrengthFilterCell oldCell)
        {
            HandStrengthCardCell newCell = new HandStrengthCardCell() { FlopBoardMask = ConvertToNewHandStrength(oldCell.FlopBoardMask), TurnBoardMask = ConvertToNewHandStrength(oldCell.TurnBoardMask), RiverBoardMask = ConvertToNewHandStrength(oldCell.RiverBoardMask) };
            if (oldCell.HandValueStreet != null)
            {
                switch (oldCell.HandValueStreet.Value)
                {
                    case Streets.Flop: newCell.FlopHandValueMask = ConvertToNewHandStrength(oldCell.HandValueMask); break;
                    case Streets.Turn: newCell.TurnHandValueMask = ConvertToNewHandStrength(oldCell.HandValueMask); break;
                    case Streets.River: newCell.RiverHandValueMask = ConvertToNewHandStrength(oldCell.HandValueMask); break;
                }
            }

            return newCell;
        }

        /// <summary>
        /// Maps each set flag by name. Old TwoPairOrTrips has no same-named member and is split
        /// into TwoPairHalf and TripsHalf; any other unmatched flag throws.
        /// </summary>
        static HandValues ConvertToNewHandStrength(Old.HandValues oldValue)
        {
            HandValues newValue = 0L;
            foreach (Old.HandValues flag in EnumHelper.GetFlags(oldValue))
            {
                if (Enum.TryParse(flag.ToString(), out HandValues parsed))
                {
                    newValue |= parsed;
                    continue;
                }
                else if (flag == Old.HandValues.TwoPairOrTrips)
                {
                    newValue |= HandValues.TwoPairHalf;
                    newValue |= HandValues.TripsHalf;
                    continue;
                }
                else
                {
                    throw new NotImplementedException("Should convert " + flag);
                }
                newValue |= HandValues.Underdog;
            }
            return newValue;
        }

        /// <summary>
        /// Flop flags follow the same scheme: old ranges of ranks are spread over one flag per
        /// rank, so old HighCardT8 sets FirstCardT, FirstCard9 and FirstCard8, and the SecondCard
        /// and ThirdCard ranges map to their own positions in the same way.
        /// </summary>
        internal static FlopBoard ConvertToNewHandStrength(Old.FlopBoard oldValue)
        {
            FlopBoard newValue = 0L;

            foreach (Old.FlopBoard flag in EnumHelper.GetFlags(oldValue))
            {
                if (Enum.TryParse(flag.ToString(), out FlopBoard parsed))
                {
                    newValue |= parsed;
                }
                else if (flag == Old.FlopBoard.HighCard98)
                {
                    newValue |= FlopBoard.FirstCard9;
                    newValue |= FlopBoard.FirstCard8;
                }
                else if (flag == Old.FlopBoard.HighCardT8)
                {
                    newValue |= FlopBoard.FirstCardT;
                    newValue |= FlopBoard.FirstCard9;
                    newValue |= FlopBoard.FirstCard8;
                    continue;
                }
                else if (flag == Old.FlopBoard.HighCardQJ)
                {
                    newValue |= FlopBoard.FirstCardQ;
                    newValue |= FlopBoard.FirstCardJ;
                    continue;
                }
                else if (flag == Old.FlopBoard.SecondCard98)
                {
                    newValue |= FlopBoard.SecondCard9;
                    newValue |= FlopBoard.SecondCard8;
                    continue;
                }
                else if (flag == Old.FlopBoard.SecondCardT8)
                {
                    newValue |= FlopBoard.SecondCardT;
                    newValue |= FlopBoard.SecondCard9;
                    newValue |= FlopBoard.SecondCard8;
                    continue;
                }
                else if (flag == Old.FlopBoard.SecondCardQJ)
                {
                    newValue |= FlopBoard.SecondCardQ;
                    newValue |= FlopBoard.SecondCardJ;
                    continue;
                }
                else if (flag == Old.FlopBoard.ThirdCardT8)
                {
                    newValue |= FlopBoard.ThirdCardT;
                    newValue |= FlopBoard.ThirdCard9;
                    newValue |= FlopBoard.ThirdCard8;
                    continue;
                }
                else if (flag == Old.FlopBoard.ThirdCardQJ)
                {
                    newValue |= FlopBoard.ThirdCardQ;
                    newValue |= FlopBoard.ThirdCardJ;
                    continue;
                }
                else
                {
                    throw new NotImplementedException("Should convert " + flag);
                }
            }

            return newValue;
        }

        /// <summary>
        /// Turn flags map by name first; old TLower becomes T, TDefinitly8 and TDefinitly7, and old
        /// KJ becomes K, Q and J. Any other unmatched flag throws.
        /// </summary>
        static TurnBoard ConvertToNewHandStrength(Old.TurnBoard oldValue)
        {
            TurnBoard newValue = 0L;

            foreach (Old.TurnBoard flag in EnumHelper.GetFlags(oldValue))
            {
                if (Enum.TryParse(flag.ToString(), out TurnBoard parsed))
                {
                    newValue |= parsed;
                    continue;
                }
                else if (flag == Old.TurnBoard.TLower)
                {
                    newValue |= TurnBoard.T;
                    newValue |= TurnBoard.TDefinitly8;
                    newValue |= TurnBoard.TDefinitly7;
                    continue;
                }
                else if (flag == Old.TurnBoard.KJ)
                {
                    newValue |= TurnBoard.Q;
                    newValue |= TurnBoard.J;
                    newValue |= TurnBoard.K;
                    continue;
                }
                else if (flag == Old.TurnBoard.A)
                {
                    newValue |= TurnBoard.A;
                    continue;
                }
                else
                {
                    throw new NotImplementedException("Should convert " + flag);
                }
                newValue |= TurnBoard.Flush;
            }

            return newValue;
        }

        /// <summary>
        /// River flags follow the same pattern; old TLower expands into TDangerSCB, TvDangerousSCB,
        /// TDefinitely743 and TDefinitely986, and old KJ into K, Q and J.
        /// </summary>
        static RiverBoard ConvertToNewHandStrength(Old.RiverBoard oldValue)
        {
            RiverBoard newValue = 0L;
            foreach (Old.RiverBoard flag in EnumHelper.GetFlags(oldValue))
            {
                if (Enum.TryParse(flag.ToString(), out RiverBoard parsed))
                {
                    newValue |= parsed;
                }
                else if (flag == Old.RiverBoard.TLower)
                {
                    newValue |= RiverBoard.TDangerSCB;
                    newValue |= RiverBoard.TvDangerousSCB;
                    newValue |= RiverBoard.TDefinitely743;
                    newValue |= RiverBoard.TDefinitely986;
                    continue;
                }
                else if (flag == Old.RiverBoard.KJ)
                {
                    newValue |= RiverBoard.K;
                    newValue |= RiverBoard.Q;
                    newValue |= RiverBoard.J;
                    continue;
                }
                else if (flag == Old.RiverBoard.A)
                {
                    newValue |= RiverBoard.A;
                    continue;
                }
                else
                {
                    throw new NotImplementedException("Should convert " + flag);
                }
            }

            return newValue;
        }
        #endregion
    }
}
