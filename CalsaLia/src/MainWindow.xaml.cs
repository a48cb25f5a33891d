namespace CalsaLia
{
    using System;
    using Common;
    using Common.CompositeEvents;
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
            // ApplicationClosing is published before the dispose state is set and before shutdown,
            // so subscribers still run against a live application.
            Workflow.EventAggregator.GetEvent<ApplicationClosing>().Publish(null);
            ZenreVex.App._DisposeState = DisposeState.PreDispose;
            ApplicationHelper.ShutDown();
        }
    }
}
