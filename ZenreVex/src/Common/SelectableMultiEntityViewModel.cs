using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The entity the user picked for a setting, or none (null model): GetModel returns the entity,
    /// GetId its id (0 for none).
    /// </summary>
    public class SelectableMultiEntityViewModel<T> : MultiEntityViewModel<T> where T : MultiEntity
    {
        public SelectableMultiEntityViewModel(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
            SelectCommand = new RelayCommand(() => SetModel(SearchMultiEntityDialogService.ShowSearchDialog<T>() ?? Model));
        }

        /// <summary>
        /// Lets the user pick the entity in the search dialog; cancelling keeps the current one.
        /// </summary>
        public ICommand SelectCommand { get; }

        public override void SetModel(T model)
        {
            Model = model;
            Name = model?.Name;
            Description = model?.Description;
        }

        public override T GetModel(T model)
        {
            return model;
        }

        public int GetId() => Model?.Id ?? 0;
    }
}
