using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	/// <summary>
	/// The second stage of a manual import: builds the statistics of the hands the first stage
	/// wrote on several threads, then saves the players' statistics it changed.
	/// </summary>
	public class BuildStatsWorker : EnumerationWorkerThreaded<Hand>
	{
		private readonly BuildStatsHelper _buildStatsHelper = new BuildStatsHelper(Workflow.Get<PsdCache>());

		/// <param name="firstIdInDatabase">The database id of the first hand; the others follow it.</param>
		public BuildStatsWorker(IEnumerable<HandLightParseResult> hands, int firstIdInDatabase, int threadsCount)
			: base(Parse(hands, firstIdInDatabase).GetEnumerator(), threadsCount)
		{
		}

		private static IEnumerable<Hand> Parse(IEnumerable<HandLightParseResult> hands, int firstIdInDatabase)
		{
			var regHelper = Workflow.Get<IRegHelper>();
			var id = firstIdInDatabase;
			foreach (var light in hands)
			{
				var hand = Hand.FromHandHistory(light.HH, regHelper, ConfigGameTypes.I.GameTypes, light.Room, false);
				if (hand != null)
				{
					hand.IdInDatabase = id;
					yield return hand;
				}
				id++;
			}
		}

		public override void Handle(Hand hand)
		{
			_buildStatsHelper.HandleHand(hand, true, false);
			UnbuiltHandsProvider.IncreamentBuiltHandsCount(1);
		}

		protected override void OnCompleted()
		{
			SavePlayers();
			base.OnCompleted();
		}

		protected override void OnStopped()
		{
			SavePlayers();
			base.OnStopped();
		}

		private void SavePlayers()
		{
			var observer = EnumerationWorkerObserver as IBuildStatsWorkerObserver;
			observer?.OnPreviewSavePlayersCache();
			_buildStatsHelper.SaveProgress();
			observer?.OnPlayersCacheSaved();
		}
	}
}
