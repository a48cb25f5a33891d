/*
 * Caches player statistics records by nickname and room, filling a missing record from the
 * database or creating an empty one, and writes records back through PsdSaveHelper. Flushes copy
 * the cached values while holding the collection lock, then save each record while holding that
 * record's lock. When memory runs low, records not marked as changed by auto-import are dropped,
 * and those still marked stay until they are flushed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class PsdCache : KeyValueCache<NicknameRoom, PlayerStatisticsData>, IPlayerStatisticsDataProvider
	{
		public PsdCache()
		{
			// The handler is virtual, so a subclass can change what happens when memory runs low.
			Workflow.EventAggregator.GetEvent<MemoryLimitReached>().Subscribe(MemoryLimitReachedHandler);
		}

		public bool ClearOnManualImportStopped
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value)
				{
					// Only assigning true subscribes, and assigning false does not undo an earlier
					// subscription.
					Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(delegate(object arg)
					{
						Clear();
					});
				}
			}
		}

		public bool IsEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CachedItems.Count == 0;
			}
		}

		public bool IsFlushing;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PlayerStatisticsData LoadItem(NicknameRoom player) {
			var result = new PsdFromDatabaseProvider().GetPsd(player);

			// A null from the database means no stored record, so a new record tagged with this
			// player is returned and callers never get null.
			if (result == null) {
				result = new PlayerStatisticsData();
				result.Player = player;
			}

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SavePsd(NicknameRoom player) {
			// The collection lock is taken before the record lock, so the entry cannot be flushed
			// or removed while it is being saved.
			lock (CachedItems)
			{
				var psd = CachedItems?.GetValue(player);
				if (psd != null)
				{
					lock (psd)
					{
						this.SavePsd(psd);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void SavePsd(PlayerStatisticsData psd) {
			PsdSaveHelper.OverridePsdData(psd);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void FlushAllItems()
		{
			List<PlayerStatisticsData> itemsToProcess;
			lock (CachedItems)
			{
				// The copy and the clear happen under one lock, so records added afterwards start
				// a new batch, and the saves run without holding the collection lock.
				itemsToProcess = CachedItems.Values.ToList();

				CachedItems.Clear();
			}

			for (var i = 0; i < itemsToProcess.Count; i++)
			{
				var item = itemsToProcess[i];
				lock (item)
				{
					SavePsd(item);
				}
				// Clearing the slot drops the list's reference once the record is saved.
				itemsToProcess[i] = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasChangedAfterAutoImport()
		{
			lock (CachedItems)
			{
				// Only records with at least one hand count here.
				return CachedItems.Values.Any(x => x.TotalHandsCount > 0 && x.IsChangedByAutoImport);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FlushChangedByAutoImport()
		{
			LogSessions.AutoImport.EnterMethod("FlushChangedByAutoImport");

			List<PlayerStatisticsData> itemsToProcess;
			lock (CachedItems)
			{
				itemsToProcess = CachedItems.Values.ToList();
			}

			// Records with hands or tournament summaries qualify, and they stay cached after being
			// saved.
			foreach (var item in itemsToProcess.Where(x=>(x.TotalHandsCount > 0 || x.TournamentSummaries.Count > 0) && x.IsChangedByAutoImport))
			{
				lock (item)
				{
					this.SavePsd(item);
					// The flag is reset under the record lock, so a later call skips this record
					// until auto-import marks it again.
					item.IsChangedByAutoImport = false;
				}
			}
			LogSessions.AutoImport.LeaveMethod("FlushChangedByAutoImport");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void MemoryLimitReachedHandler(MemoryEventArgs e) {
			lock (CachedItems)
			{
				// Records still marked as changed by auto-import are kept because they hold data
				// that has not been saved.
				CachedItems.RemoveAll(x => !x.Value.IsChangedByAutoImport);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual PlayerStatisticsData GetPsd(NicknameRoom player) {
			return this.GetItem(player);
		}
	}
}
