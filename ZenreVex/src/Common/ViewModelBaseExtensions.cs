using Common;

namespace ZenreVex.Common
{
    public static class ViewModelBaseExtensions
    {
        /// <summary>
        /// The model of a ViewModelBase&lt;T&gt; of unknown T, as its GetModel() writes it.
        /// </summary>
        public static object GetModelBase(this ViewModelBase viewModel)
        {
            return viewModel.GetType().GetMethod(nameof(ViewModelBase<object>.GetModel), System.Type.EmptyTypes)?.Invoke(viewModel, null);
        }
    }
}
