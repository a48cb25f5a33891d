using System;
using Common;

namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// Holds an entity chosen for a custom stat (a filter or a popup) and tells when the choice changes.
    /// </summary>
    public class CustomEntityDialogViewModel<T> : ObservableObject where T : class
    {
        public CustomEntityDialogViewModel(T entity)
        {
            this.entity = entity;
        }

        public event Action<T> SelectedEntityChanged;

        private T entity;
        public T Entity
        {
            get => entity;
            set
            {
                if (entity == value)
                    return;
                entity = value;
                RaisePropertyChanged(nameof(Entity));
                SelectedEntityChanged?.Invoke(value);
            }
        }
    }
}
