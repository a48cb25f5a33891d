namespace CalsaLia
{
    using System;
    using ZenreVex;
    using ZenreVex.Common;

    /// <summary>
    /// The program's main window; closing it closes the program.
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            ZenreVex.App._DisposeState = DisposeState.PreDispose;
            ApplicationHelper.ShutDown();
        }
    }
}
