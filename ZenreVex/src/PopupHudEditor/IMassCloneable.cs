/*
 * Lets a view model produce a ViewModelBase from a dialog result, parent and helper.
 */
using Common;

namespace ZenreVex.PopupHudEditor
{
    public interface IMassCloneable
    {
        ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper);
    }
}
