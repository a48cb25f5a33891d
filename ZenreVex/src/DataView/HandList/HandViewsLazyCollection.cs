using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common.Infrastructure;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
	/// <summary>
	/// The hands of a hand list, loaded from the database one by one as the list asks for them.
	/// </summary>
	public class HandViewsLazyCollection : LazyObservableCollection<HandIdViewProps, HandViewProps>
	{
		public HandViewsLazyCollection(List<HandIdViewProps> hands) : base(hands)
		{
		}

		public override HandViewProps LoadItem(HandIdViewProps key)
		{
			var hand = new[] { key.HandId }.ToHandsFromDatabase(true, true).FirstOrDefault();
			if (hand == null)
				return null;

			var player = key.Player;
			var filter = key.CustomFilter ?? key.FilterId.GetEntity<Filter>();
			if (key.DetectPlayerBasedOnFilter && filter != null)
			{
				// The first player whose hand matches the filter (and the action and cell asked for)
				// is put in focus; the given player stays when none does.
				player = hand.Players.FirstOrDefault(x =>
				{
					var caseOpp = filter.Check(hand, x, out var hitedAction);
					return (caseOpp.Case || key.DetectPlayerIfHeHitedFilterOpps && caseOpp.Opp)
					       && (key.DetectedByFilterPlayerHitedAction == null || hitedAction?.Type == key.DetectedByFilterPlayerHitedAction)
					       && (key.DetectedByFilterPlayerPocketHandCellNmb == null || x.PocketCards?.GetPreflopCellNmb() == key.DetectedByFilterPlayerPocketHandCellNmb);
				})?.Nickname ?? player;
			}

			return HandViewProps.Create(hand).Player(player).Group(key.Group).Build().WithReplayerHandListProvider(this);
		}
	}
}
