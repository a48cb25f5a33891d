using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex
{
    /// <summary>
    /// Edits a list of models as a collection of item view models; GetModel returns the items' models
    /// in the current order. Additions are undoable when an UndoRedoManager is given.
    /// </summary>
    public class ListViewModel<TModel, TViewModel> : ViewModelBase<List<TModel>> where TViewModel : ViewModelBase<TModel>
    {
        private readonly Func<TModel, TViewModel> _createViewModel;

        public ListViewModel(List<TModel> model, UndoRedoManager undoRedoManager = null, Func<TModel, TViewModel> createViewModel = null)
            : base(model ?? new List<TModel>(), false)
        {
            // A null model was replaced by an empty list, so Model is never null here.
            UndoRedoManager = undoRedoManager;
            _createViewModel = createViewModel;
            SetModel(Model);
            AddNewItemCommand = new RelayCommand(OnAddNewItemExecute);
            // Disabled for a null item.
            RemoveItemCommand = new RelayCommand<TViewModel>(RemoveItem, x => x != null);
        }

        public ObservableCollection<TViewModel> Items { get; } = new ObservableCollection<TViewModel>();

        public UndoRedoManager UndoRedoManager { get; }

        public RelayCommand AddNewItemCommand { get; }

        public RelayCommand<TViewModel> RemoveItemCommand { get; }

        public override void SetModel(List<TModel> model)
        {
            Items.Clear();
            foreach (var item in model)
                Items.Add(CreateViewModelInstance(item));
        }

        public override List<TModel> GetModel(List<TModel> model)
        {
            // The item models are collected before the list is cleared; the given list is refilled
            // in place, so anyone holding it sees the new contents.
            var models = Items.Select(x => x.GetModel()).ToList();
            model.Clear();
            model.AddRange(models);
            return model;
        }

        /// <summary>
        /// By default the view model type's (model, setModel, parent) constructor, with this list as parent.
        /// </summary>
        public virtual TViewModel CreateViewModelInstance(TModel model)
        {
            // Without a factory the view model type needs a constructor accepting (model, bool,
            // this list), or the call fails at run time.
            return _createViewModel != null ? _createViewModel(model) : (TViewModel)Activator.CreateInstance(typeof(TViewModel), model, true, this);
        }

        public virtual TModel CreateNewItemModel()
        {
            // Needs a public parameterless constructor; override for other model types.
            return Activator.CreateInstance<TModel>();
        }

        public virtual void OnAddNewItemExecute()
        {
            AddItem(CreateViewModelInstance(CreateNewItemModel()));
        }

        public void AddItem(TViewModel item)
        {
            Items.Add(item);
            // Undoing an add removes the same instance.
            UndoRedoManager?.Push(x => x.RemoveItem(item), this);
        }

        private void RemoveItem(TViewModel item)
        {
            Items.Remove(item);
            UndoRedoManager?.Push(x => x.AddItem(item), this);
        }
    }
}
