using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The root of a tree of saved entities of one kind, as the repository holds them.
    /// </summary>
    public class MultiEntityRootFolder<T> : ObservableObject where T : MultiEntity
    {
        public MultiEntityRootFolder()
        {
            Items = new ObservableCollection<MultiEntityViewModel<T>>((Workflow.Get<Repository<T>>()?.ListObjects ?? Enumerable.Empty<T>()).Where(x => !x.IsHiddenInEditor).Select(x => new MultiEntityViewModel<T>(x)));
        }

        public ObservableCollection<MultiEntityViewModel<T>> Items { get; }
    }
}
