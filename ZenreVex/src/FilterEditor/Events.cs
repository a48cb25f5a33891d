/*
 * Declares the filter editor's Prism events for selecting and unselecting action rows and actions
 * in a filter, adding and removing actions, and changes to the action rows.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
	/// <summary>
	/// Prism events whose payload is the affected row or action view model.
	/// </summary>
	public class ActionRowSelected : CompositePresentationEvent<ActionRowViewModel>
	{
	}

	/// <summary>
	/// Its payload type is the same as ActionRowSelected's, so a subscriber can tell the two apart
	/// only by the event it subscribed to.
	/// </summary>
	public class ActionRowUnselected : CompositePresentationEvent<ActionRowViewModel>
	{
	}

	public class ActionInFilterSelected : CompositePresentationEvent<ActionInFilterViewModel>
	{
	}

	public class ActionInFilterUnselected : CompositePresentationEvent<ActionInFilterViewModel>
	{
	}

	public class ActionInFilterAdded : CompositePresentationEvent<ActionInFilterViewModel>
	{
	}

	public class ActionInFilterRemoved : CompositePresentationEvent<ActionInFilterViewModel>
	{
	}

	public class ActionRowsChanged : CompositePresentationEvent<ActionRowViewModel>
	{
	}
}
