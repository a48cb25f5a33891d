/*
 * Connects the stats-table editor's actions to commands and implements the actions that fill a
 * cell or paste. The command properties stay null until CreateCommands runs. CreateCommands pairs
 * each action with a can-execute check, and many of those checks depend on the focused cell or on
 * whether a cell is empty. Paste reads buffered cells and writes them here inside one undo
 * transaction; for a cut, it also clears the source cells in the table they came from. Insert
 * actions pick an existing entity through a search dialog, while Create actions make a new entity,
 * put it in the cell and then open its editor.
 */
using Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        public RelayCommand<StatsTableCellViewModel> CreateExpressionStatCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> InsertFilterCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> InsertBadgeCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> InsertExpressionStatCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> CloneCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> CloneAndReplaceCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> EditCommand { get; set; }

        public ICommand AddPostflopDiagramCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> AddNotesIconCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> AddNicknameCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> AddCashWinRateCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> AddStacksizeCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> AddEffStacksizeCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> AddEffStacksizeVsHeroCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> AddHandsCounterCommand { get; set; }

        /// <summary>
        /// The getter builds a new RelayCommand on every read, so each binding gets its own
        /// instance. It is enabled only while FocusedCell is set.
        /// </summary>
        public ICommand MassCloneCommand => new RelayCommand(MassCloneExecute, () => FocusedCell != null);

        private void CreateCommands()
        {
            AddRowAboveCommand = new RelayCommand(AddRowAbove, CanAddRowAbove);
            AddRowBelowCommand = new RelayCommand(AddRowBelow, CanAddRowBelow);

            DeleteRowCommand = new RelayCommand(DeleteSelectedRows, CanDeleteRows);
            // Runs the same action as DeleteRowCommand, but also requires
            // IsMultipleSelectionForRows to return true. DeleteColumnsCommand below follows the
            // same pattern for columns.
            DeleteRowsCommand = new RelayCommand(DeleteSelectedRows, () => CanDeleteRows() && IsMultipleSelectionForRows());

            MergeCellsCommand = new RelayCommand(MergeSelectedCells, CanMergeSelectedCells);
            UnmergeCellsCommand = new RelayCommand(UnmergeSelectedCells, CanUnmergeSelectedCells);

            CopyCommand = new RelayCommand(CopySelectedCells, CanCopySelectedCells);

            CutCommand = new RelayCommand(CutSelectedCells, CanCutSelectedCells);
            PasteCommand = new RelayCommand(PasteExecute, CanPasteCells);

            AddColumnLeftCommand = new RelayCommand(AddColumnBefore, CanAddColumnBefore);
            AddColumnRightCommand = new RelayCommand(AddColumnAfter, CanAddColumnAfter);

            DeleteColumnCommand = new RelayCommand(DeleteSelectedColumns, CanDeleteColumns);
            DeleteColumnsCommand = new RelayCommand(DeleteSelectedColumns, () => CanDeleteColumns() && IsMultipleSelectionForColumns());

            CopyStyleCommand = new RelayCommand(CopyStyleExecute, CanCopyStyle);
            PasteStyleCommand = new RelayCommand(PasteStyleExecute, CanPasteStyle);

            ClearCommand = new RelayCommand(ClearSelectedCells, CanClearSelectedCells);

            AddPostflopDiagramCommand = new RelayCommand(AddPostflopDiagramExecute, HasFocusedCell);

            // All six Create and Insert commands share the _emptyCellCanExecute guard, so for any
            // given cell they are enabled or disabled together.
            CreateFilterCommand = new RelayCommand<StatsTableCellViewModel>(CreateFilterExecute, _emptyCellCanExecute);
            CreateBadgeCommand = new RelayCommand<StatsTableCellViewModel>(CreateBadgeExecute, _emptyCellCanExecute);
            CreateExpressionStatCommand = new RelayCommand<StatsTableCellViewModel>(CreateExpressionStatExecute, _emptyCellCanExecute);

            InsertFilterCommand = new RelayCommand<StatsTableCellViewModel>(InsertFilterExecute, _emptyCellCanExecute);
            InsertBadgeCommand = new RelayCommand<StatsTableCellViewModel>(InsertBadgeExecute, _emptyCellCanExecute);
            InsertExpressionStatCommand = new RelayCommand<StatsTableCellViewModel>(InsertExpressionStatExecute, _emptyCellCanExecute);

            // Edit, Clone and Clone and Replace run on the cell's content. They are disabled for
            // empty cells and for merged cells.
            EditCommand = new RelayCommand<StatsTableCellViewModel>(x => (x.Content as IHasEditExecute)?.EditExecute(), x => !(_isEmptySelection(x) || x.IsMerged));

            CloneCommand = new RelayCommand<StatsTableCellViewModel>(x => (x.Content as IHasCloneExecute)?.CloneExecute(), x => !(_isEmptySelection(x) || x.IsMerged));
            CloneAndReplaceCommand = new RelayCommand<StatsTableCellViewModel>(x => (x.Content as IHasCloneAndReplaceExecute)?.CloneAndReplaceExecute(), x => !(_isEmptySelection(x) || x.IsMerged));

            // Has no can-execute guard, so it is enabled for any cell. It assigns Content
            // directly, while the Insert and Create methods below go through SetContent.
            AddNotesIconCommand = new RelayCommand<StatsTableCellViewModel>(x => x.Content = new NotesIconCellContentViewModel(new NotesIconCellContent(), x));

            AddNicknameCommand = new RelayCommand<StatsTableCellViewModel>(SetNicknameContent);
            AddCashWinRateCommand = new RelayCommand<StatsTableCellViewModel>(SetCashWinRateContent);
            AddStacksizeCommand = new RelayCommand<StatsTableCellViewModel>(SetStacksizeContent);
            AddEffStacksizeCommand = new RelayCommand<StatsTableCellViewModel>(SetEffStacksizeContent);
            AddEffStacksizeVsHeroCommand =
                new RelayCommand<StatsTableCellViewModel>(SetEffStacksizeVsHeroContent);

            // Uses _filterTextCell as its guard instead of the empty-cell check that the Create
            // and Insert commands use.
            AddHandsCounterCommand = new RelayCommand<StatsTableCellViewModel>(AddHandsCounterExecute, _filterTextCell);

        }

        public void PasteExecute()
        {
            // A null result means the buffer holds no copied stats-table cells, and the paste does
            // nothing.
            var cells = Buffer.GetData<CopyStatsTableCellsData>();
            if (cells == null)
                return;

            // The paste and, for a cut, the clearing of the source cells are recorded in one
            // transaction, so a single undo reverts both.
            using (var t = new UndoTransaction(UndoRedoManager, "PasteExecute"))
            {
                PasteCells(cells.Cells);

                if (cells.ToCut)
                {
                    var cellsToClear = new List<StatsTableCellViewModel>();
                    foreach (var cell in cells.Cells)
                    {
                        // Buffered cells carry coordinates relative to the copied block, and
                        // adding the block's initial column and row maps them back to the parent
                        // table. For example, if the block started at column 2, row 3, a buffered
                        // cell at column 1, row 0 maps to column 3, row 3. Cells that GetCell
                        // cannot find are skipped.
                        var cellToClear = cells.ParentTable.GetCell(cell.Column + cells.InitialColumnInParentTable, cell.Row + cells.InitialRowInParentTable);
                        if (cellToClear == null)
                            continue;

                        cellsToClear.Add(cellToClear);
                    }

                    // Clears the source cells' content and unmerges them. It then resets font
                    // options on any content that has templatable font options, and finally resets
                    // the cell options.
                    cells.ParentTable.ClearCells(cellsToClear);
                    cells.ParentTable.UnmergeCells(cellsToClear);
                    cellsToClear.Select<StatsTableCellViewModel, ViewModelBase>(GetCellContent).OfType<IHasTemplatableFontOptionsViewModel>().ForEach(ResetFontOptions);
                    cellsToClear.ForEach(ResetCellOptions);
                    // Resetting the flag means a later paste of the same buffer only copies and
                    // does not clear the source a second time.
                    cells.ToCut = false;
                }
            }
        }

        public void InsertFilterExecute(StatsTableCellViewModel cell)
        {
            // A cancelled or empty dialog yields null, and the cell is left unchanged.
            var filter = SearchMultiEntityDialogService.ShowFilterSearchDialog();

            if (filter == null)
                return;

            // Wraps the chosen filter object itself. CreateFilterExecute instead stores only the
            // new filter's EntityId.
            cell.SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, cell));
        }

        public void InsertBadgeExecute(StatsTableCellViewModel cell)
        {
            var badge = SearchMultiEntityDialogService.ShowSearchDialog<Badge>();

            if (badge == null)
                return;

            cell.SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, cell));
        }

        public void InsertExpressionStatExecute(StatsTableCellViewModel cell)
        {
            var expressionStat = SearchMultiEntityDialogService.ShowSearchDialog<ExpressionStat>();

            if (expressionStat == null)
                return;

            cell.SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, cell));
        }

        public void AddHandsCounterExecute(StatsTableCellViewModel cell)
        {
            var filter = SearchMultiEntityDialogService.ShowFilterSearchDialog();

            if (filter == null)
                return;

            // The hands counter keeps only the chosen filter's Id, not the filter object.
            cell.SetContent(new HandsCounterCellContentViewModel(new HandsCounterCellContent { FilterId = filter.Id }, UndoRedoManager, cell));
        }

        public void CreateFilterExecute(StatsTableCellViewModel cell)
        {
            // The new filter is created first so its Id can be stored in the cell before the
            // editor opens.
            var filter = Workflow.Get<Factory<Filter>>().CreateObject();

            cell.SetContent(new FilterCellContentViewModel(new StatCellContent<Filter> { EntityId = filter.Id }, UndoRedoManager, cell));

            // Opens the editor through the generic helper below, which resolves the editor service
            // for the entity's type.
            this.EditAndCreateFilterContent(filter);
        }

        public void CreateBadgeExecute(StatsTableCellViewModel cell)
        {
            var badge = Workflow.Get<Factory<Badge>>().CreateObject();

            // Unlike the filter path, the view model here comes from EditorFactory.GetViewModel,
            // which is given the content, the undo manager and the cell.
            cell.SetContent(EditorFactory.GetViewModel(new BadgeCellContent(badge), UndoRedoManager, cell));
            Workflow.Get<IMultiEntityEditorService<Badge>>().ShowEditor(badge);
        }

        public void CreateExpressionStatExecute(StatsTableCellViewModel cell)
        {
            var expressionStat = Workflow.Get<Factory<ExpressionStat>>().CreateObject();

            // Follows the same order as CreateBadgeExecute: content is set in the cell first, then
            // the editor is shown for the new expression stat.
            cell.SetContent(EditorFactory.GetViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, cell));
            Workflow.Get<IMultiEntityEditorService<ExpressionStat>>().ShowEditor(expressionStat);
        }

        private void EditAndCreateFilterContent<T>(T entity) where T : MultiEntity
        {
            // Looks up the editor service for T at call time through Workflow, so any MultiEntity
            // type with a registered service can be edited this way.
            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entity);
        }

        public void AddPostflopDiagramExecute()
        {
            // Starts from the result of CloneByProto on the stored last diagram info, then
            // overwrites its drop position with the focused cell's.
            var diagramInfo = ConfigPopupHudEditor.I.LastPostflopDiagramInfo.CloneByProto();

            // FocusedCell is dereferenced without a check. Through the command, the HasFocusedCell
            // guard keeps it set.
            diagramInfo.DropColumn = FocusedCell.Column;
            diagramInfo.DropRow = FocusedCell.Row;

            // Passes the info to Receive, the same entry point used for a dropped
            // PostflopDiagramDragInfo, so adding a diagram behaves like dropping one on the
            // focused cell.
            Receive(diagramInfo);
        }
    }
}
