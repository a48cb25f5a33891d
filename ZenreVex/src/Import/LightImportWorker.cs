using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	/// <summary>
	/// The first stage of a manual import: writes each new hand to the database under the import's
	/// number, with its players' base stats and the dates played; a hand already in the database
	/// counts as a duplicate. The hands written are kept for the statistics stage.
	/// </summary>
	public class LightImportWorker : EnumerationWorker<HandLightParseResult>
	{
		private readonly int _importNumber;
		private readonly PlayersBaseStatsRepository _baseStats = Workflow.Get<PlayersBaseStatsRepository>();
		private SaveHandLightServiceCopyIn _copyIn;
		private DateTime _minDatePlayed = DateTime.MaxValue;
		private DateTime _maxDatePlayed = DateTime.MinValue;

		public LightImportWorker(IEnumerable<HandLightParseResult> hands, int importNumber) : base(hands.GetEnumerator())
		{
			_importNumber = importNumber;
		}

		public List<HandLightParseResult> ImportedHands { get; } = new List<HandLightParseResult>();

		public override void Start()
		{
			using (_copyIn = new SaveHandLightServiceCopyIn(_importNumber))
				base.Start();

			if (_maxDatePlayed != DateTime.MinValue && DatabaseService.MaxDatePlayed < _maxDatePlayed)
				DatabaseService.MaxDatePlayed = _maxDatePlayed;
			if (_minDatePlayed != DateTime.MaxValue && DatabaseService.MinDatePlayed > _minDatePlayed)
				DatabaseService.MinDatePlayed = _minDatePlayed;
			_baseStats.FlushChanges();
		}

		public override void Handle(HandLightParseResult hand)
		{
			if (hand == null)
				return;

			if (AutoImportHelper.AutoImportedHands.Contains(hand.GameNumber) || DatabaseService.DatabaseContainsHand(hand.GameNumber, hand.Room))
			{
				if (EnumerationWorkerObserver is LightImportObserver observer)
					observer.DuplicatesCount++;
				return;
			}

			AutoImportHelper.AutoImportedHands.Add(hand.GameNumber);
			_copyIn.Write(hand);
			ImportedHands.Add(hand);
			hand.PlayersParseData.ForEach(x => _baseStats.UpdateBaseStats(x, hand.Room));
			if (hand.DatePlayed < _minDatePlayed)
				_minDatePlayed = hand.DatePlayed.Value;
			if (hand.DatePlayed > _maxDatePlayed)
				_maxDatePlayed = hand.DatePlayed.Value;
		}
	}
}
