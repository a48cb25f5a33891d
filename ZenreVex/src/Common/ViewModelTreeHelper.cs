using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Walks the Parent links of view models.
    /// </summary>
    public static class ViewModelTreeHelper
    {
        /// <summary>
        /// The nearest ancestor of type T (not the view model itself), or null.
        /// </summary>
        public static T FindParent<T>(this ViewModelBase viewModel) where T : class
        {
            for (var parent = viewModel.Parent; parent != null; parent = (parent as ViewModelBase)?.Parent)
            {
                if (parent is T result)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// The farthest of the view model and its ancestors that is a T, or null.
        /// </summary>
        public static T FindRootParent<T>(this ViewModelBase viewModel) where T : class
        {
            T result = viewModel as T;
            for (var parent = viewModel.Parent; parent != null; parent = (parent as ViewModelBase)?.Parent)
                result = parent as T ?? result;
            return result;
        }
    }
}
