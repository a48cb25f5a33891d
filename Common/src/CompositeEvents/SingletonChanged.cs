using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>
    /// Published with the saved settings object after a SingleFileObject&lt;T&gt; is saved.
    /// </summary>
    public class SingletonChanged<T> : CompositePresentationEvent<T>
    {
    }
}
