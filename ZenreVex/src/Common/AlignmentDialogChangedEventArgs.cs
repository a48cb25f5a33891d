using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// The alignment chosen in an AlignmentDialogViewModel.
    /// </summary>
    public class AlignmentDialogChangedEventArgs
    {
        public VerticalAlignment VerticalAlignment { get; }
        public HorizontalAlignment HorizontalAlignment { get; }

        /// <summary>
        /// Both values are fixed here. The properties have no setters.
        /// </summary>
        public AlignmentDialogChangedEventArgs(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment)
        {
            VerticalAlignment = verticalAlignment;
            HorizontalAlignment = horizontalAlignment;
        }
    }
}
