using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The navigation menu of a window, headed by the window's title.
    /// </summary>
    public class NavigationMenuViewModel : ObservableObject
    {
        public NavigationMenuViewModel(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
