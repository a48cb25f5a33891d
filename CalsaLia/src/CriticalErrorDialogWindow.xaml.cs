namespace CalsaLia
{
    /// <summary>
    /// Shows a fatal error before the program closes.
    /// </summary>
    public partial class CriticalErrorDialogWindow
    {
        public CriticalErrorDialogWindow()
        {
            InitializeComponent();
        }
    }
}
