/*
 * Prism event with an unused object payload, published after activation so that view models reread
 * the licence.
 */
using JetBrains.Annotations;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
	[UsedImplicitly]
	public class SubscriptionChanged : CompositePresentationEvent<object>
	{
	}
}
