using System;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Creates the editor view model of a cell's or a page item's content model.
    /// </summary>
    public static class EditorFactory
    {
        /// <summary>
        /// The model is cast to object so the generic T can be pattern-matched. The first matching
        /// case wins, so a type derived from a listed one must come before it.
        /// </summary>
        public static ViewModelBase GetViewModel<T>(T model, UndoRedoManager undoRedoManager, object parent)
        {
            switch ((object)model)
            {
                case TextCellContent text:
                    return new TextCellContentViewModel(text, undoRedoManager, parent);
                case StatCellContent<Filter> filter:
                    return new FilterCellContentViewModel(filter, undoRedoManager, parent);
                case StatCellContent<ExpressionStat> expressionStat:
                    return new ExpressionStatCellContentViewModel(expressionStat, undoRedoManager, parent);
                case PostflopDiagramCellContent diagram:
                    // This view model takes the parent only as a StatsTableCellViewModel; any
                    // other parent arrives as null.
                    return new PostflopDiagramCellContentViewModel(diagram, parent as StatsTableCellViewModel, undoRedoManager, true);
                case NicknameCellContent nickname:
                    return new NicknameCellContentViewModel(nickname, undoRedoManager, parent, true);
                case CashWinRateCellContent cashWinRate:
                    return new CashWinRateContentViewModel(cashWinRate, undoRedoManager, parent, true);
                case StacksizeCellContent stacksize:
                    return new StacksizeCellContentViewModel(stacksize, undoRedoManager, parent, true);
                case EffStacksizeCellContent effStacksize:
                    return new EffStacksizeCellContentViewModel(effStacksize, undoRedoManager, parent, true);
                case EffStacksizeVsHeroCellContent effStacksizeVsHero:
                    return new EffStacksizeVsHeroCellContentViewModel(effStacksizeVsHero, undoRedoManager, parent, true);
                case BadgeCellContent badge:
                    // Badge, notes, notes icon and popup view models get no undo manager here.
                    return new BadgeCellContentViewModel(badge, true, parent);
                case HandsCounterCellContent handsCounter:
                    return new HandsCounterCellContentViewModel(handsCounter, undoRedoManager, parent);
                case NotesContainer notes:
                    return new NotesContainerViewModel(notes, parent);
                case HandsContainer hands:
                    return new HandsContainerViewModel(hands, undoRedoManager, parent);
                case PreflopDiagramOptions preflopDiagram:
                    return new PreflopDiagramViewModel(preflopDiagram, undoRedoManager, parent);
                case NotesIconCellContent notesIcon:
                    return new NotesIconCellContentViewModel(notesIcon, parent);
                case StatsTable table:
                    return new StatsTableViewModel(table, undoRedoManager, parent);
                case Popup popup:
                    return new PopupViewModel(popup, parent);
                // A null model and any unlisted type throw rather than return null.
                default:
                    throw new NotSupportedException($"No editor view model for {model?.GetType().Name ?? "null"}");
            }
        }
    }
}
