/*
 * Builds a StatChanges description through chained calls, where every method or property writes
 * into the shared Changes field and returns the same builder. Positions are set directly, through
 * preset properties, or read from textual cells to the left of Cursor. Filter edits are not
 * applied here; they are chained onto Changes.ActionOnFilter in call order and only act on a
 * Filter when a caller invokes that delegate. Because steps run in the order they were queued, an
 * action added earlier in the chain exists by the time a later step such as IP looks for it.
 * Reading any of the preset properties changes state just as a method call does.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;

namespace ZenreVex.Packages
{
    public class StatChangesBuilder
    {
        /// <summary>
        /// Collects the positions, parameter, bet sizing, name and composed filter delegate written
        /// by the chain.
        /// </summary>
        public StatChanges Changes;
        /// <summary>
        /// Table position read by the *FromLeftSide methods and moved by MoveTo.
        /// </summary>
        public StatsTableCursor Cursor;


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder MoveTo(StatsTableCell cell)
        {
            // Rejects a null cell here, with the parameter name, before the cursor is moved.
            if (cell == null)
            {
                throw new ArgumentNullException(nameof(cell));
            }
            Cursor.To(cell);
            return this;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder PlayerPositionFromLeftSide()
        {
            Positions position = default(Positions);
            // TryReadPositions writes the captured position for each textual cell it tries, and
            // FirstOrDefault stops at the first cell that parses, so on a match position holds
            // that cell's value.
            var cell = Cursor.GetLeftCells().FirstOrDefault(x => x.IsTextual && PackageCellDataReader.TryReadPositions(x.TextContent.Text, out position));
            // When no cell parses, position may still hold output from a failed attempt, so the
            // earlier PlayerPositions is kept rather than overwritten.
            if (cell == null) return this;
            Changes.PlayerPositions = position;
            return this;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder VillainPositionFromLeftSide()
        {
            Positions position = default(Positions);
            // Same left-side scan as PlayerPositionFromLeftSide; only the target field differs.
            var cell = Cursor.GetLeftCells().FirstOrDefault(x => x.IsTextual && PackageCellDataReader.TryReadPositions(x.TextContent.Text, out position));
            if (cell == null) return this;
            Changes.VillainPositions = position;
            return this;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder VillainPosition(Positions pos)
        {
            Changes.VillainPositions = pos;
            return this;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder PlayerPosition(Positions pos)
        {
            Changes.PlayerPositions = pos;
            return this;
        }

        /// <summary>
        /// Sets both seats in one read, overwriting any earlier player and villain positions.
        /// </summary>
        public StatChangesBuilder MP1vsMP2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlayerPosition(Positions.MP1).VillainPosition(Positions.MP2); }
        }
        
        /// <summary>
        /// Composed from the single-seat presets, so reading it runs PlayerOnBB and then
        /// VillainOnSB.
        /// </summary>
        public StatChangesBuilder BBvsSB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlayerOnBB.VillainOnSB; }
        }
        
        public StatChangesBuilder BlindsVsBTN
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlayerOnBlinds.VillainOnBTN; }
        }
        
        public StatChangesBuilder PlayerOnBTN
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlayerPosition(Positions.BTN); }
        }

        public StatChangesBuilder PlayerOnSB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlayerPosition(Positions.SB); }
        }

        public StatChangesBuilder PlayerOnBB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlayerPosition(Positions.BB); }
        }

        /// <summary>
        /// Stores one combined flag value; for example, Straddle | SB | BB is written as a single
        /// PlayerPositions value rather than three separate settings.
        /// </summary>
        public StatChangesBuilder PlayerOnBlinds
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlayerPosition(Positions.Straddle | Positions.SB | Positions.BB); }
        }

        public StatChangesBuilder PlayerOnEP
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlayerPosition(Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2); }
        }
        
        public StatChangesBuilder PlayerOnCO
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlayerPosition(Positions.CO); }
        }


        public StatChangesBuilder VillainOnBB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return VillainPosition(Positions.BB); }
        }
        
        public StatChangesBuilder VillainOnBTN
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return VillainPosition(Positions.BTN); }
        }

        public StatChangesBuilder VillainOnBtnCo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return VillainPosition(Positions.CO | Positions.BTN); }
        }

        public StatChangesBuilder VillainOnSB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return VillainPosition(Positions.SB); }
        }
        
        /// <summary>
        /// Unlike PlayerOnBlinds, this combination leaves out Straddle.
        /// </summary>
        public StatChangesBuilder VillainOnBlinds
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return VillainPosition(Positions.SB | Positions.BB); }
        }
        
        public StatChangesBuilder VillainOnEP
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return VillainPosition(Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2); }
        }


        /// <summary>
        /// Changes the request to get the average rate where the player's position is IP to every subsequent villain action.
        /// </summary>
        public StatChangesBuilder IP
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Last() is evaluated when the delegate runs, so it targets whichever player
                // action is last at that point, which includes actions queued earlier in the
                // chain. Parameter then overwrites any earlier parameter text.
                return this
                    .ChangeFilter(filter => filter.GetAllPlayerActions().Last().SetPar(ActionParameters.IsInPositionToEveryone, true))
                    .Parameter("IP");
            }
        }


        /// <summary>
        /// Changes the request to get the average rate where the player's position is OOP to every subsequent villain action.
        /// </summary>
        public StatChangesBuilder OOP
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Calling both IP and OOP sets both flags on the same action, while Parameter
                // keeps only the text written last.
                return this
                    .ChangeFilter(filter => filter.GetAllPlayerActions().Last().SetPar(ActionParameters.IsOutOfPositionToEveryone, true))
                    .Parameter("OOP");
            }
        }


        public StatChangesBuilder PlayerRaises
        {
            // The Player* and Villain* action properties differ only in the isPlayersAction flag
            // passed to AddAction.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Raise, true); }
        }


        public StatChangesBuilder PlayerCalls
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Call, true); }
        }


        public StatChangesBuilder PlayerChecks
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Check, true); }
        }


        public StatChangesBuilder PlayerFolds
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Fold, true); }
        }

        public StatChangesBuilder PlayerBets
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Bet, true); }
        }


        public StatChangesBuilder VillainRaises
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Raise, false); }
        }


        public StatChangesBuilder VillainCalls
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Call, false); }
        }


        public StatChangesBuilder VillainChecks
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Check, false); }
        }


        public StatChangesBuilder VillainFolds
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Fold, false); }
        }
        
        public StatChangesBuilder VillainBets
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return AddAction(ActionTypes.Bet, false); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder AddAction(ActionTypes actionType, bool isPlayersAction)
        {
            // Every run creates a fresh ActionInFilter per row, so rows never share one instance;
            // for example, three rows receive three separate objects.
            Action<ActionRow> act = (row) =>
            {
                row.Actions.Add(new ActionInFilter(actionType, isPlayersAction, null));
            };
            // The street data is looked up when the filter delegate runs, not when AddAction is
            // called, so it reflects edits queued before this one.
            ChangeFilter(x =>
                x.GetLastActionsStreetData().ActionRows.ForEach(act));
            return this;
        }

        /// <summary>
        /// Composes edits in call order. For example, ChangeFilter(a) followed by ChangeFilter(b)
        /// leaves a delegate equivalent to x =&gt; { a(x); b(x); }.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder ChangeFilter(Action<Filter> action)
        {
            if (Changes.ActionOnFilter == null)
            {
                // The first edit is stored as is, with no wrapper.
                Changes.ActionOnFilter = action;
            }
            else
            {
                // The previous delegate is copied into a local so the new lambda captures that
                // value; capturing the field itself would make the lambda call itself endlessly
                // once the field is reassigned.
                var actionBuf = Changes.ActionOnFilter;
                Changes.ActionOnFilter = (x) =>
                {
                    actionBuf(x);
                    action(x);
                };
            }
            return this;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder Parameter(string par)
        {
            // Overwrites any earlier value, so the last call in the chain wins.
            Changes.Parameter = par;
            return this;
        }

        /// <summary>
        /// Uses the pot-relative parameter pair; the other overloads use the big-blind pair.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder BetSizingToPot(double left, double? right, Func<Filter, System.Collections.Generic.IEnumerable<ActionInFilter>> getActions)
            => BetSizing(left, right, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight, getActions);

        /// <summary>
        /// Wraps the single selected action into a one-item sequence so the shared overload can
        /// handle it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder BetSizing(double left, double? right, Func<Filter, ActionInFilter> getAction)
            => BetSizing(
                left,
                right,
                ActionParameters.AmountInBBLeft,
                ActionParameters.AmountInBBRight,
                (x) => getAction(x).ToIEnumerableWithSingleItem());


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder BetSizing(
            double left,
            double? right,
            Func<Filter, System.Collections.Generic.IEnumerable<ActionInFilter>> getActions)
            => BetSizing(
                left,
                right,
                ActionParameters.AmountInBBLeft,
                ActionParameters.AmountInBBRight,
                getActions);


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder BetSizing(
            double left,
            double? right,
            ActionParameters leftPar,
            ActionParameters rightPar,
            Func<Filter, System.Collections.Generic.IEnumerable<ActionInFilter>> getActions)
        {
            // At run time the lower bound is always set on every selected action, and the upper
            // bound only when right has a value. For example, left 2.5 with right null gives
            // AmountInBBLeft 2.5 and no right parameter, which leaves an open-ended range.
            ChangeFilter(filter =>
            {
                getActions(filter).ForEach(x =>
                 {
                     x.SetPar(leftPar, left);
                     if (right != null) x.SetPar(rightPar, right.Value);
                 });
            });
            // These summary values are written immediately, while the filter parameters wait for
            // the delegate. After repeated calls the filter holds every queued edit, but these
            // fields keep only the last pair.
            Changes.BetSizingLeft = left;
            Changes.BetSizingRight = right;
            return this;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatChangesBuilder Name(string statName)
        {
            // Overwrites any earlier name.
            Changes.Name = statName;
            return this;
        }
    }
}
