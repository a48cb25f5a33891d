using ZenreVex.Model;

namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// The custom filter of a report; EntityName names what the filter is shown as.
    /// </summary>
    public class CustomFilterDialogViewModel : CustomEntityDialogViewModel<Filter>
    {
        public CustomFilterDialogViewModel(Filter filter) : base(filter)
        {
        }

        public string EntityName { get; set; }
    }
}
