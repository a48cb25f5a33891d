/*
 * Two Prism composite presentation events, each carrying a Hand, which the marked-hands view model
 * subscribes to.
 */
using ZenreVex.ParseAndProcess;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.MarkedHands
{
    public class HandMarked : CompositePresentationEvent<Hand>
    {
    }

    public class HandUnmarked : CompositePresentationEvent<Hand>
    {
    }
}
