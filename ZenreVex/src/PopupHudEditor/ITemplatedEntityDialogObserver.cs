/*
 * Receives either a Model.Template<T> or a custom T value, through separate callbacks.
 */
namespace ZenreVex.PopupHudEditor
{
    public interface ITemplatedEntityDialogObserver<T>
    {
        void OnApplyTemplateExecute(Model.Template<T> template);

        void OnApplyCustomEntityExecute(T customValue);
    }
}
