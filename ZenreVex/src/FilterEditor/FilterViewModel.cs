/*
 * Edits a filter through one undo history that the filter's action tab and hand strength panel
 * share. The constructor creates that history first, then builds both child view models over the
 * filter. The undo and redo commands are enabled only while the history holds operations. GetModel
 * writes the base data, then the actions, then the hand strength card back into the given filter
 * and returns that same filter. The two padding converters indent hand strength cells and
 * operators by how far their card sits above the deepest card tree level.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The filter editor: the filter's name and description, its actions per street and its hand
    /// strength card, with one undo history; GetModel writes them into the filter.
    /// </summary>
    public class FilterViewModel : MultiEntityViewModel<Filter>, IHasUndoRedoCommands
    {
        public FilterViewModel(Filter model) : base(model, false)
        {
            // This must come before SetModel, which hands UndoRedoManager to both child view
            // models; if it ran later they would receive null.
            UndoRedoManager = new UndoRedoManager();
            SetModel(model);
            UndoCommand = new RelayCommand(UndoRedoManager.Undo, () => UndoRedoManager.HasUndoOperations);
            RedoCommand = new RelayCommand(UndoRedoManager.Redo, () => UndoRedoManager.HasRedoOperations);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public FilterActionTabViewModel Actions { get; private set; }

        public HandStrengthExpressionPanelViewModel HandStrength { get; private set; }

        public ICommand UndoCommand { get; }

        public ICommand RedoCommand { get; }

        public override void SetModel(Filter model)
        {
            base.SetModel(model);
            // Each call builds fresh child view models over the given model, and both record into
            // the one existing UndoRedoManager.
            Actions = new FilterActionTabViewModel(model, UndoRedoManager);
            HandStrength = new HandStrengthExpressionPanelViewModel(model.HandStregth.Card, UndoRedoManager, this);
        }

        public override Filter GetModel(Filter model)
        {
            base.GetModel(model);
            Actions.GetModel(model);
            // The filter's card is replaced by the panel's result rather than edited in place.
            model.HandStregth.Card = HandStrength.GetModel();
            return model;
        }
    }

    public class HandStrengthCardCellPaddingConverter : MarkupConverter
    {
        #region Свойства

        public double IndentPerTreeLevel { get; set; }

        #endregion //Свойства


        #region Методы

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            HandStrengthCardCellViewModel vm = (HandStrengthCardCellViewModel)value;
            HandStrengthExpressionPanelViewModel rootVm = vm.FindRootParent<HandStrengthExpressionPanelViewModel>();
            if (rootVm != null && vm.ParentCard != null)
            {
                // The indent grows with the distance below the deepest level: with
                // MaxCardsTreeLevel 3, a parent card at level 1 and IndentPerTreeLevel 10, the
                // left padding is (3 - 1) * 10 = 20, and cards at the deepest level get none.
                return new Thickness((rootVm.MaxCardsTreeLevel - vm.ParentCard.TreeLevel) * IndentPerTreeLevel, 0, 0, 0);
            }
            else if (vm.ParentCard != null && rootVm == null && vm.FindRootParent<HandStrengthCardViewModel>() != null)
            {
                // With no panel ancestor, the deepest level is taken from all cards under the root
                // card, through MaxOrDefault.
                return new Thickness((vm.FindRootParent<HandStrengthCardViewModel>().GetAllCards().MaxOrDefault(x => x.TreeLevel) - vm.ParentCard.TreeLevel) * IndentPerTreeLevel, 0, 0, 0);
            }
            // A cell without a parent card, or with neither ancestor found, gets zero padding.
            return new Thickness();
        }

        #endregion //Методы
    }

    public class HandStrengthOperatorPaddingConverter : MarkupConverter
    {
        #region Свойства

        public double IndentPerTreeLevel { get; set; }

        #endregion //Свойства


        #region Методы

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            HandStrengthCardOperatorViewModel vm = (HandStrengthCardOperatorViewModel)value;
            HandStrengthExpressionPanelViewModel rootVm = vm.FindRootParent<HandStrengthExpressionPanelViewModel>();
            // Unlike the cell converter, this uses the nearest card ancestor rather than a
            // ParentCard property.
            HandStrengthCardViewModel parentCardVm = vm.FindParent<HandStrengthCardViewModel>();
            if (rootVm != null && parentCardVm != null)
            {
                return new Thickness((rootVm.MaxCardsTreeLevel - parentCardVm.TreeLevel) * IndentPerTreeLevel, 0, 0, 0);
            }
            else if (parentCardVm != null && rootVm == null && vm.FindRootParent<HandStrengthCardViewModel>() != null)
            {
                return new Thickness((vm.FindRootParent<HandStrengthCardViewModel>().GetAllCards().MaxOrDefault(x => x.TreeLevel) - parentCardVm.TreeLevel) * IndentPerTreeLevel, 0, 0, 0);
            }
            return new Thickness();
        }

        #endregion //Методы
    }
}
