using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>
    /// Published when the application starts to close.
    /// </summary>
    public class ApplicationClosing : CompositePresentationEvent<object>
    {
    }
}
