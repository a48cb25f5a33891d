using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// A content that loads its data before it is shown.
    /// </summary>
    public interface IRequireLoad
    {
        bool IsLoaded { get; }
        Task Load();
    }

    /// <summary>
    /// Shows a progress ring in place of its content until the content's IRequireLoad has loaded;
    /// the load starts the first time the control is shown.
    /// </summary>
    public class LoadingControl : ContentControl
    {
        private object _loadedContent;

        public IRequireLoad IRequireLoad { get; set; }

        public LoadingControl()
        {
            Loaded += async (s, e) =>
            {
                if (IRequireLoad == null || IRequireLoad.IsLoaded)
                    return;
                _loadedContent = Content;
                Content = new ProgressRing { IsActive = true, Width = 40, Height = 40 };
                await IRequireLoad.Load();
                Content = _loadedContent;
            };
        }
    }
}
