using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.MarkedHands;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The hands the user marked for review, kept as database hand ids in Config\MarkedHands.bin.
	/// </summary>
	public interface IMarkedHandsProvider
	{
		IEnumerable<Hand> GetMarkedHands();
		bool IsMarked(Hand hand);
		void Mark(Hand hand);
		void Unmark(Hand hand);
	}

	/// <summary>
	/// Keeps the marked hands' database ids in a file and tells HandMarked and HandUnmarked
	/// subscribers of each change.
	/// </summary>
	public class MarkedHandsProvider : IMarkedHandsProvider
	{
		private static string FilePath => Path.Combine(Environment.CurrentDirectory, "Config", "MarkedHands.bin");

		private List<int> handIds = new List<int>();

		public MarkedHandsProvider Load()
		{
			handIds = new SaveLoadObjectProto().TryLoadObject<List<int>>(FilePath) ?? new List<int>();
			return this;
		}

		/// <summary>
		/// Most recently marked first.
		/// </summary>
		public IEnumerable<Hand> GetMarkedHands()
		{
			var ids = handIds.AsEnumerable().Reverse().ToList();
			return ids.ToHandsFromDatabase(true, true).OrderBy(x => ids.IndexOf(x.IdInDatabase));
		}

		public bool IsMarked(Hand hand) => handIds.Contains(hand.IdInDatabase);

		public void Mark(Hand hand)
		{
			if (handIds.Contains(hand.IdInDatabase))
				return;
			handIds.Add(hand.IdInDatabase);
			Save();
			Workflow.EventAggregator.GetEvent<HandMarked>().Publish(hand);
		}

		public void Unmark(Hand hand)
		{
			if (!handIds.Remove(hand.IdInDatabase))
				return;
			Save();
			Workflow.EventAggregator.GetEvent<HandUnmarked>().Publish(hand);
		}

		private void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			new SaveLoadObjectProto().TrySaveObject(FilePath, handIds);
		}
	}
}
