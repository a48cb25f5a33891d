/*
 * Never reads the database: a missing record becomes an empty record marked as partial. Flushes
 * empty the cache and stream every record through one SavePsdCachePartialCopyIn writer.
 * Memory-limit events are ignored, so cached records are kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class PsdPartialCache : PsdCache
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PlayerStatisticsData LoadItem(NicknameRoom player)
		{
			return new PlayerStatisticsData
			{
				Player = player,
				IsPartial = true
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FlushAllItems()
		{
			List<PlayerStatisticsData> itemsToProcess;
			lock (CachedItems)
			{
				itemsToProcess = CachedItems.Values.ToList();

				CachedItems.Clear();
			}

			var unique = IdHelper.GenerateUniqueId();
			var writer = new SavePsdCachePartialCopyIn();
			try
			{
				for (var i = 0; i < itemsToProcess.Count; i++)
				{
					// The counter name includes the batch size and the flush id, so each flush
					// gets its own counter, raised once per record.
					LogSessions.Main.IncCounter($"SavedPsd tot = {itemsToProcess.Count}, {unique}");
					var item = itemsToProcess[i];
					// The slot is cleared before the write, so the list no longer references the
					// record.
					itemsToProcess[i] = null;
					lock (item)
					{
						writer.Write(item);
					}
				}
			}
			finally
			{
				// The writer is disposed even if a write throws.
				writer?.Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void MemoryLimitReachedHandler(MemoryEventArgs e) {
		}
	}
}
