using System;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Opens the editor of a filter, expression stat or badge in a dialog over a copy of the entity:
    /// OK saves the copy in the entity's place (a new entity gets its id), Cancel leaves it as it was.
    /// </summary>
    public class MultiEntityEditorService<T> : IMultiEntityEditorService<T> where T : MultiEntity
    {
        private readonly Func<T, ViewModelBase<T>> _createViewModel;
        private readonly Func<FrameworkElement> _createView;

        public MultiEntityEditorService(Func<T, ViewModelBase<T>> createViewModel, Func<FrameworkElement> createView)
        {
            _createViewModel = createViewModel;
            _createView = createView;
        }

        public void ShowEditor(T entity)
        {
            ShowEditorDialog(entity);
        }

        public T ShowEditorDialog(T entity)
        {
            var edited = new DialogService().ShowOkCancelDialog(_createViewModel(entity.CloneByProto()), _createView(), x =>
            {
                x.Title = entity.Name;
                x.ResizeMode = ResizeMode.CanResize;
            });
            if (edited == null)
                return null;

            var repository = Workflow.GetOrThrow<Repository<T>>();
            return repository.ListObjects.Contains(entity) ? repository.Overwrite(edited, entity) : edited.SaveEntity();
        }
    }
}
