using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;

namespace ZenreVex.Hud
{
	public class TablePsdCacheId
	{
		public IntPtr TableHwnd;
		public bool IsZoom;
	}

	public class TablesPsdCache
	{

		public Dictionary<IntPtr, TablePsdCacheData> TableDatas = new Dictionary<IntPtr, TablePsdCacheData>();
		private readonly List<LeavedPlayer> leavedPlayers = new List<LeavedPlayer>();

		private class LeavedPlayer
		{
			public IntPtr TableHwnd;
			public string Nickname;
			public DateTime Leaved;
		}

		private readonly object locker = new object();

		public TablesPsdCache()
		{
			Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(OnPsdChanged);
		}

		#region Search functions

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerStatisticsData FindPsd(TablePsdCacheId tableId, string nickname)
		{
			if (string.IsNullOrWhiteSpace(nickname))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(nickname));
			}
			if (tableId == null)
			{
				throw new ArgumentNullException(nameof(tableId));
			}

			if (tableId.TableHwnd == IntPtr.Zero)
			{
				throw new ArgumentException("tableId.TableHwnd can't be zero");
			}

			lock (locker)
			{
				// INFO: For ordinary tables we use nickname + tableHwnd as key
				if (!tableId.IsZoom)
				{
					var tableData = FindTableData(tableId.TableHwnd);
					return tableData?.FindData(nickname);
				}

				// Zoom tables are never stored here, because OnPsdChanged drops zoom hands.
				throw new NotImplementedException("Table HUD for zoom is not implemented");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TablePsdCacheData FindTableData(IntPtr hWnd)
		{
			return TableDatas.GetValue(hWnd);
		}

		#endregion

		[SuppressMessage("ReSharper", "ArgumentsStyleLiteral")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPsdChanged(PsdChangedEventArgs args)
		{
			// Zoom hands and events without a hand are ignored.
			if (args.Hand == null || args.Hand.IsZoom)
			{
				return;
			}

			// INFO: For anonim tables we will cache data later from tables mapper
			if (args.Hand.IsAnonimousTable && !AutoImportWorker.IsStarted)
			{
				return;
			}

			// INFO: Skips old hands after import
			if (args.Hand.InitTableHwnd().TableHwnd == IntPtr.Zero)
			{
				return;
			}

			lock (locker)
			{
				// The first hand for a window creates its table entry.
				var tableData = FindTableData(args.Hand.TableHwnd);
				if (tableData == null)
				{
					var tableId = new TablePsdCacheId() { TableHwnd = args.Hand.TableHwnd, IsZoom = args.Hand.IsZoom };
					tableData = new TablePsdCacheData(tableId);
					TableDatas.Add(args.Hand.TableHwnd, tableData);
				}
				tableData.UpdateData(args.Player.Nickname, args.PlayerCheckData, args.Hand);
			}
		}

		[SuppressMessage("ReSharper", "ArgumentsStyleOther")]
		[SuppressMessage("ReSharper", "ArgumentsStyleLiteral")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckLeavedPlayers(IntPtr hWnd, List<string> playersAtTheTable)
		{
			lock (locker)
			{
				// Cached nicknames at this window that are absent from the current seating.
				var leaved = TableDatas?.GetValue(hWnd)?.Datas.Keys
									   .Where(x => !playersAtTheTable.Contains(x))
									   .ToList();
				if (leaved?.Count > 0)
				{
					foreach (var absentPlayer in leaved)
					{
						// Only the first absence is recorded, so the twenty-minute timer is not
						// restarted by repeated checks.
						if (!leavedPlayers.Contains(x => x.TableHwnd == hWnd && x.Nickname == absentPlayer))
						{
							leavedPlayers.Add(new LeavedPlayer() { TableHwnd = hWnd, Nickname = absentPlayer, Leaved = DateTime.Now });
						}
					}
				}

				// Players who are back at the table stop counting as gone.
				leavedPlayers.RemoveAll(x => x.TableHwnd == hWnd && playersAtTheTable.Contains(x.Nickname));

				var removing = new List<LeavedPlayer>();
				foreach (var player in leavedPlayers)
				{
					// INFO: Remove player if he was leaved more than 20 minutes ago
					// NOTE: Same player for different table will not be very often
					if ((DateTime.Now - player.Leaved).TotalMinutes > 20)
					{
						RemovePlayer(player.TableHwnd, player.Nickname);
						removing.Add(player);
					}
				}
				// Removed after the loop because the list cannot change while it is being
				// enumerated.
				removing.ForEach(player => leavedPlayers.Remove(player));
			}
		}

		[SuppressMessage("ReSharper", "ParameterHidesMember")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveLeavedPlayers(IntPtr hWnd, List<string> nicknames)
		{
			// The table call keeps only the listed names, so an empty list would wipe the whole
			// table and is skipped.
			if (nicknames == null || nicknames.Count <= 0)
			{
				return;
			}

			lock (locker)
			{
				var tableData = TableDatas.GetValue(hWnd);
				if (tableData == null)
				{
					return;
				}
				tableData.RemovedLeavedPlayers(nicknames);
			}
		}

		[SuppressMessage("ReSharper", "ArgumentsStyleOther")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemovePlayer(IntPtr hWnd, string nickname)
		{
			lock (locker)
			{
				var tableData = TableDatas.GetValue(hWnd);
				if (tableData == null)
				{
					return;
				}
				tableData.RemoveData(nickname);
			}
		}

		[SuppressMessage("ReSharper", "ArgumentsStyleLiteral")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleTableClosed(IntPtr hWnd)
		{
			lock (locker)
			{
				// Closing a window drops all statistics for it. Pending leave records for that
				// window then remove nothing.
				TableDatas.RemoveIfExists(hWnd);
			}
		}
	}
}
