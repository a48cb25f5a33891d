using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// Start-up of the Common part: makes a given event aggregator the Workflow's one and registers the dialog services.
    /// </summary>
    public class CommonModule
    {
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            if (eventAggregator != null)
                Workflow.EventAggregator = eventAggregator;
            Workflow.RegisterInstance<IFileDialogs>(new FileDialogs());
            Workflow.RegisterInstance<IMessageDialogService>(new MessageDialogService());
        }
    }
}
