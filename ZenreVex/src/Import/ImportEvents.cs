using Microsoft.Practices.Prism.Events;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
    /// <summary>
    /// A manual import has started.
    /// </summary>
    public class ManualImportStarted : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// A manual import has stopped.
    /// </summary>
    public class ManualImportStopped : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// A hand was auto imported and its stats built.
    /// </summary>
    public class HandAutoImported : CompositePresentationEvent<Hand>
    {
    }

    /// <summary>
    /// A tournament summary was auto imported.
    /// </summary>
    public class TournamentSummaryAutoImported : CompositePresentationEvent<TournamentSummaryParseData>
    {
    }

    /// <summary>
    /// A hand changed a player's statistics.
    /// </summary>
    public class PsdChanged : CompositePresentationEvent<PsdChangedEventArgs>
    {
    }
}
