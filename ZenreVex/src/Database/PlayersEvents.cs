using Microsoft.Practices.Prism.Events;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
	/// <summary>
	/// The players repository was loaded anew from the database; the payload is the repository.
	/// </summary>
	public class PlayersUpdated : CompositePresentationEvent<object>
	{
	}

	/// <summary>
	/// Players new to the repository came with an imported hand; the payload is their count.
	/// </summary>
	public class NewPlayersAdded : CompositePresentationEvent<int>
	{
	}

	/// <summary>
	/// An imported hand changed a player's hands data.
	/// </summary>
	public class NewProcessedHandAdded : CompositePresentationEvent<PlayerHandsData>
	{
	}

	/// <summary>
	/// Imported hands were counted in the repository; the payload is their count.
	/// </summary>
	public class HandsProcessed : CompositePresentationEvent<int>
	{
	}
}
