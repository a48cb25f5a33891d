/*
 * Clones stat table cells, stat page items and other filter-carrying objects, giving each clone
 * its own copy of the referenced filter, adjusted by the mass-clone dialog result. CloneCells
 * moves the cloned cells into a new table and sends every filter reference through CloneFilter.
 * CloneFilter either applies position, stack and player-count criteria (CloneByCriteria) or
 * overlays a template filter (CloneByCustomFilter, ImposeActionOnFilter). Each helper instance
 * keeps an old-to-new filter id list, so a filter shared by several cells is cloned once, and
 * reusing the instance reuses earlier clones. SetDisplayOptions writes the same criteria onto
 * display options when the dialog asks for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneHelper
    {
        /// <summary>
        /// Means "any position": a dialog position equal to this, or zero, leaves positions in the
        /// clone unchanged.
        /// </summary>
        private const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// Pairs of (source filter id, cloned filter id), filled by CloneFilter and kept for the
        /// life of the helper; lookups take the first match.
        /// </summary>
        private List<Tuple<int, int>> filterIdsCloneOldToNew;
        private Repository<Filter> filterRep;

        public MassCloneHelper()
        {
            filterIdsCloneOldToNew = new List<Tuple<int, int>>();
            filterRep = Workflow.Get<Repository<Filter>>();
        }

        /// <summary>
        /// Клонирует выбранные ячейки в таблице.
        /// </summary>
        public void CloneSelectedCellsInserted(StatsTableViewModel vm, MassCloneDialogResult dialogResult)
        {
            // CloneCells returns cells moved so the selection's bounding box starts at row 0,
            // column 0; the lines below shift them back into place under the selection.
            StatsTable statsTableNew = CloneCells(vm.SelectedCells.Select(x => x.GetModel()).ToList(), dialogResult);
            // The first row below the lowest selected cell: cells at row 1 span 2 and row 2 span 1
            // both give 3. Max needs a non-empty selection.
            int addingRowsCount = vm.SelectedCells.Max(x => x.Row + x.RowSpan);

            // Calls AddRow once per row of the cloned block, always at the same index.
            for (int i = 0; i < statsTableNew.RowCount; i++)
            {
                vm.AddRow(addingRowsCount);
            }

            // The block is placed horizontally to start at the leftmost selected column.
            int addingColumns = vm.SelectedCells.Min(x => x.Column);

            foreach (var cell in statsTableNew.Cells)
            {
                // A cloned cell at row 0, column 1, with addingRowsCount 3 and addingColumns 2, is
                // placed at row 3, column 3.
                cell.Row += addingRowsCount;
                cell.Column += addingColumns;
                vm.ReplaceCell(new StatsTableCellViewModel(vm, cell, vm.UndoRedoManager, false));
            }
        }

        public StatPageItemViewModel CloneSelectedCellsSeparate(StatPageItemViewModel vm, MassCloneDialogResult dialogResult)
        {
            if (vm == null)
                throw new ArgumentNullException("vm");
            if (dialogResult == null)
                throw new ArgumentNullException("dialogResult");
            // Passes false so display options go once onto the new page item below, not onto every
            // cell.
            StatsTable statsTableNew = CloneCells(vm.Content.Cast<StatsTableViewModel>().SelectedCells.Select(x => x.GetModel()).ToList(), dialogResult, false);

            StatPageItem newPageItem = vm.GetModel().CloneByProto();
            newPageItem.Content = statsTableNew;
            // Keeps the cloned size but moves the new item to the origin.
            newPageItem.Bounds = new Rect(0, 0, newPageItem.Bounds.Width, newPageItem.Bounds.Height);
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
            {
                SetDisplayOptions(newPageItem.GetOrCreateDisplayOptions(), dialogResult);
            }

            return StatPageItemViewModelFactory.GetViewModel(newPageItem, vm.UndoRedoManager, vm.Parent);
        }

        /// <summary>
        /// Клонирка провайдера с фильтром
        /// </summary>
        public T Clone<T>(T obj, MassCloneDialogResult dialogRes) where T : IFilterContainer
        {
            if (dialogRes == null)
                throw new ArgumentNullException("dialogRes");
            T newObj = obj.CloneByProto();
            // If the FilterId resolves to no filter, the clone keeps the original FilterId.
            var filter = newObj.FilterId.GetEntity<Filter>();
            if (filter != null)
            {
                newObj.FilterId = CloneFilter(filter, dialogRes).Id;
            }
            return newObj;
        }

        public StatsTable CloneCells(List<StatsTableCell> cellsToClone, MassCloneDialogResult dialogRes, bool applyDisplayOptions = true)
        {
            if (dialogRes == null)
                throw new ArgumentNullException("dialogRes");

            // Builds the selection's bounding box, where the max bounds are exclusive (start plus
            // span). Cells at column 2 span 1 and column 4 span 2 give minColumn 2 and maxColumn
            // 6, so the table is 4 columns wide.
            int minColumn = int.MaxValue;
            int maxColumn = 0;
            int minRow = int.MaxValue;
            int maxRow = 0;

            foreach (StatsTableCell cellViewModel in cellsToClone)
            {
                if (cellViewModel.Column < minColumn)
                {
                    minColumn = cellViewModel.Column;
                }

                if (cellViewModel.Column + cellViewModel.ColumnSpan > maxColumn)
                {
                    maxColumn = cellViewModel.Column + cellViewModel.ColumnSpan;
                }

                if (cellViewModel.Row < minRow)
                {
                    minRow = cellViewModel.Row;
                }

                if (cellViewModel.Row + cellViewModel.RowSpan > maxRow)
                {
                    maxRow = cellViewModel.Row + cellViewModel.RowSpan;
                }
            }

            StatsTable statsTableNew = new StatsTable(maxColumn - minColumn, maxRow - minRow);

            foreach (StatsTableCell modelClone in cellsToClone)
            {
                // A cell that throws is logged and skipped, so the returned table can lack cells
                // without the whole clone failing.
                try
                {
                    StatsTableCell cellNew = modelClone.CloneByProto();
                    // Takes the id from the clone's IFilterContainer content first, otherwise from
                    // the original's IMultiEntityContainer content.
                    int? filterId = (cellNew.Content as IFilterContainer)?.FilterId
                                    ?? (modelClone.Content as IMultiEntityContainer)?.EntityId;

                    if (filterId != null)
                    {
                        var filter = filterId.Value.GetEntity<Filter>();
                        if (filter != null)
                        {
                            int cloneFilterId = CloneFilter(filter, dialogRes).Id;

                            if (cellNew.Content is IFilterContainer)
                            {
                                ((IFilterContainer)cellNew.Content).FilterId = cloneFilterId;
                            }
                            else if (cellNew.Content is IMultiEntityContainer<Filter>)
                            {
                                ((IMultiEntityContainer<Filter>)cellNew.Content).EntityId = cloneFilterId;
                            }
                        }
                    }

                    // Moves the cell relative to the bounding box origin computed above.
                    cellNew.Row -= minRow;
                    cellNew.Column -= minColumn;
                    statsTableNew.ReplaceCell(cellNew);
                    // Display options are written only when the caller allows it and the dialog
                    // sets both flags.
                    if (applyDisplayOptions && 
                        dialogRes.ApplyDisplayConditions && 
                        dialogRes.CloneByParameters)
                    {
                        SetDisplayOptions(cellNew.GetOrCreateDisplayOptions(), dialogRes);
                    }
                }
                catch (Exception exc)
                {
                    LogSessions.Editor.LogExceptionUnique("in MassCloneHelper.CloneCells", exc);
                }
            }
            return statsTableNew;
        }

        public DisplayOptions SetDisplayOptions(DisplayOptions displayOptions, MassCloneDialogResult dialogRes)
        {
            // Each criterion is copied only if it narrows the default: a non-zero position that is
            // not AllPositions, a stack range other than 0 to infinity, a player count other than
            // 2 to 10. The same object passed in is returned.
            if (dialogRes.PlayerPosition > 0 && dialogRes.PlayerPosition != AllPositions)
            {
                displayOptions.Position = dialogRes.PlayerPosition;
            }

            if (dialogRes.VillainPosition > 0 && dialogRes.VillainPosition != AllPositions)
            {
                displayOptions.HerosPosition = dialogRes.VillainPosition;
            }

            if (!dialogRes.EffStackOnFirstActionRange.IsZeroToInf)
            {
                // The among-VPIP flag decides which pair of stack fields is written; the other
                // pair is left as it was.
                if (dialogRes.IsEffStackAmongVpiped)
                {
                    displayOptions.EffStackOnFirstActionAmongVpipedRange = dialogRes.EffStackOnFirstActionRange.Clone();
                    displayOptions.IsEffStackOnFirstActionAmongVpipedInBB = dialogRes.IsStacksizeInBB;
                }
                else
                {
                    displayOptions.EffStackOnFirstActionRange = dialogRes.EffStackOnFirstActionRange.Clone();
                    displayOptions.IsEffStackOnFirstActionInBB = dialogRes.IsStacksizeInBB;
                }
            }

            if (!dialogRes.PlayersCount.IsFrom2To10)
            {
                displayOptions.InitialPlayersRange = dialogRes.PlayersCount.Clone();
            }

            return displayOptions;
        }

        public Filter CloneFilter(Filter filter, MassCloneDialogResult dialogRes)
        {
            if (filter == null)
                throw new ArgumentNullException("filter");

            // Zero means this source filter has not been cloned yet by this helper.
            int cloneId = filterIdsCloneOldToNew.FirstOrDefault(x => x.Item1 == filter.Id)?.Item2 ?? 0;

            if (cloneId == 0)
            {
                // The new name comes from the dialog for both paths; the custom path ignores the
                // dialog's position, stack and count criteria.
                Filter clon = dialogRes.CloneByCustomFilter ? CloneByCustomFilter(filter, dialogRes.CustomFilter, dialogRes.GetNewFilterName(filter.Name)) : CloneByCriteria(filter, dialogRes.PlayerPosition, dialogRes.VillainPosition, dialogRes.EffStackOnFirstActionRange, dialogRes.IsStacksizeInBB, dialogRes.IsEffStackAmongVpiped, dialogRes.PlayersCount, dialogRes.GetNewFilterName(filter.Name));
                filterIdsCloneOldToNew.Add(new Tuple<int, int>(filter.Id, clon.Id));
                clon.SaveEntity<Filter>();

                if (dialogRes.OverwriteExistingFiltersWithSameName)
                {
                    // Every other filter with the clone's name is overwritten with the clone
                    // through the repository. Only the first one gets the id mapping: after it, no
                    // entry points at clon.Id any more, so toRemove is null.
                    foreach (var f in filterRep.ListObjects.Where(x => x.Name == clon.Name && x != clon).ToList())
                    {
                        var toRemove = filterIdsCloneOldToNew.FirstOrDefault(x => x.Item2 == clon.Id);

                        if (toRemove != null)
                        {
                            filterIdsCloneOldToNew.Remove(toRemove);
                            // Later lookups of the same source filter then return the overwritten
                            // existing filter rather than the new clone.
                            filterIdsCloneOldToNew.Add(new Tuple<int, int>(toRemove.Item1, f.Id));
                        }

                        filterRep.Overwrite(clon, f);
                    }
                }
                return clon;
            }

            // A filter cloned earlier is resolved from its stored id instead of being cloned
            // again.
            return cloneId.GetFilter();
        }

        public Filter CloneByCriteria(Filter filterToClone, Positions playerPosition, Positions villainPosition, Range playerEffStacksize, bool isEffStackInBB, bool isEffStackAmongVpiped, Range playersCount, string newFilterName)
        {
            if (filterToClone == null)
                throw new ArgumentNullException("filterToClone");

            Filter clon = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone, false);

            if (playerPosition > 0 && playerPosition != AllPositions)
            {
                // The hero position is stored as a hand option, and the player's preflop actions
                // are widened to every position so that only the hand option limits position.
                clon.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (int)playerPosition);
                clon.GetAllActions(Streets.Preflop).Where(x => x.IsPlayersAction).ForEach(x => x.Positions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB);
            }

            if (villainPosition > 0 && villainPosition != AllPositions)
            {
                // The villain position is applied to every preflop action that is not the
                // player's.
                clon.GetAllActions(Streets.Preflop).Where(x => !x.IsPlayersAction).ForEach(x => x.Positions = villainPosition);
            }

            if (!playerEffStacksize.IsZeroToInf)
            {
                // The two flags pick the parameter: among-VPIP with BB gives
                // MinStacksizeInAmongVPIPBB / MaxStacksizeInAmongVPIPBB. A zero left bound or an
                // infinite right bound is not written, so 20 to infinity sets only the minimum of
                // 20.
                foreach (ActionInFilter anAction in clon.GetFirstActions(x => x.IsPlayersAction).NotNull())
                {
                    if (!playerEffStacksize.Left.IsAlmostZero())
                    {
                        anAction.Pars.AddOrSet(isEffStackAmongVpiped ? (isEffStackInBB ? ActionParameters.MinStacksizeInAmongVPIPBB : ActionParameters.MinStacksizeInAmongVPIP) : (isEffStackInBB ? ActionParameters.MinStacksizeInBB : ActionParameters.MinStacksize), playerEffStacksize.Left);
                    }

                    if (!double.IsPositiveInfinity(playerEffStacksize.Right))
                    {
                        anAction.Pars.AddOrSet(isEffStackAmongVpiped ? (isEffStackInBB ? ActionParameters.MaxStacksizeInAmongVPIPBB : ActionParameters.MaxStacksizeInAmongVPIP) : (isEffStackInBB ? ActionParameters.MaxStacksizeInBB : ActionParameters.MaxStacksize), playerEffStacksize.Right);
                    }
                }
            }

            if (!playersCount.IsFrom2To10)
            {
                // The left bound is written unless it is about 2, and the right bound unless it is
                // about 10; a range of 3 to 10 sets only PlayersInHandLeft to 3.
                if (!playersCount.Left.IsAlmostEqual(2, 0.000001))
                {
                    clon.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandLeft, playersCount.Left.RoundDeviation());
                }

                if (playersCount.Right < 9.999999)
                {
                    clon.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandRight, playersCount.Right.RoundDeviation());
                }
            }

            return clon;
        }

        private Filter CloneByCustomFilter(Filter filterToClone, Filter template, string newFilterName)
        {
            if (filterToClone == null)
                throw new ArgumentNullException("filterToClone");
            if (template == null)
                throw new ArgumentNullException("template");

            Filter clon = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone);
            ImposeActionOnFilter(clon, template);
            return clon;
        }

        /// <summary>
        /// Накладывает параметры по строкам действий на фильтр
        /// </summary>
        public Filter ImposeActionOnFilter(Filter filter, Filter template)
        {
            if (filter == null) throw new ArgumentNullException("filter");
            if (template == null) throw new ArgumentNullException("template");

            // Rows, details and actions added below come from the object this Clone returns, not
            // from the caller's template instance.
            template = new ObjectCopierProto().Clone(template);

            // copy all actions per street
            foreach (var sfo in template.Streets)
            {
                if (sfo.ActionRows.Count > 0)
                {
                    var sourceRows = sfo.ActionRows;
                    var targetRows = filter.GetOrCreateStreetOptions(sfo.Street).ActionRows;

                    foreach (var sourceRow in sourceRows)
                    {
                        // Rows are matched by position: template row i overlays target row i, and
                        // template rows beyond the target's count are appended.
                        int targetRowIndex = sourceRows.IndexOf(sourceRow);

                        if (targetRows.Count > targetRowIndex)
                        {
                            ImposeAction(sourceRow.Actions, targetRows.ElementAt(targetRowIndex).Actions);
                        }
                        else
                        {
                            targetRows.Add(sourceRow);
                        }
                    }
                }

                // Street details are replaced only when the template's are set and not default.
                if (sfo.StreetDetails != null && !sfo.StreetDetails.IsDefault())
                {
                    filter.GetOrCreateStreetOptions(sfo.Street).StreetDetails = sfo.StreetDetails;
                }
            }

            // copy all handOptions
            if (!template.IsHandOptionsDefault())
                template.HandOptions.ForEach(x => filter.HandOptions.AddOrSet(x.Key, x.Value));

            // Hand strength is copied only when the template's is not default, like the hand
            // options above.
            if (!template.HandStregth.IsDefault())
                filter.HandStregth = template.HandStregth;

            return filter;
        }

        /// <summary>
        /// Накладывает список действий из одного фильтра на другой
        /// </summary>
        public void ImposeAction(List<ActionInFilter> actionsTemplate, List<ActionInFilter> actionsInFilter)
        {
            // Template action i replaces the filter's action i, and extra template actions are
            // appended, while the filter's actions past the template's length stay. Template [A,
            // B, C] on [X, Y] gives [A, B, C]; template [A] on [X, Y, Z] gives [A, Y, Z].
            foreach (var style in actionsTemplate)
            {
                int index = actionsTemplate.IndexOf(style);
                if (actionsInFilter.Count > index)
                {
                    actionsInFilter.RemoveAt(index);
                    actionsInFilter.Insert(index, style);
                }
                else
                {
                    actionsInFilter.Add(style);
                }
            }
        }
    }
}
