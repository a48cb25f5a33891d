using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The display conditions shown while several elements are selected, to apply to all of them.
    /// </summary>
    public class DefaultDisplayOptionsProvider : IHasDisplayOptionsViewModel
    {
        public DisplayOptionsViewModel DisplayOptions { get; } = new DisplayOptionsViewModel(new DisplayOptions());
    }
}
