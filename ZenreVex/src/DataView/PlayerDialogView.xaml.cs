namespace ZenreVex.DataView
{
    /// <summary>
    /// The player or alias a window shows and the buttons that choose another (PlayerDialogViewModel).
    /// </summary>
    public partial class PlayerDialogView
    {
        public PlayerDialogView()
        {
            InitializeComponent();
        }
    }
}
