using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Hud
{
	public partial class TablePsdCacheData
	{
		public TablePsdCacheId TableId;
		public Dictionary<string, PlayerStatisticsData> Datas;
		PlayersBaseStatsRepository playersBaseRepository = new PlayersBaseStatsRepository();

		private readonly object locker = new object();

		public TablePsdCacheData(TablePsdCacheId tableId)
		{
			TableId = tableId;
			Datas = new Dictionary<string, PlayerStatisticsData>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerStatisticsData FindData(string nickname)
		{
			// Lock is reentrant, so UpdateData can call this while already holding it.
			PlayerStatisticsData result;
			lock (locker)
			{
				result = Datas.TryGetValue(nickname, out result) ? result : null;
			}
			return result;
		}

		[SuppressMessage("ReSharper", "ArgumentsStyleLiteral")]
		[SuppressMessage("ReSharper", "ArgumentsStyleStringLiteral")]
		[SuppressMessage("ReSharper", "ArgumentsStyleOther")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateData(string nickname, PlayerCheckData playerCheckData, Hand hand)
		{
			if (nickname == null) throw new ArgumentNullException(nameof(nickname));
			if (playerCheckData == null) throw new ArgumentNullException(nameof(playerCheckData));

			lock (locker)
			{
				// Runs under the lock, so looking up and adding the nickname happen as one step
				// for concurrent callers.
				var data = FindData(nickname);
				if (data == null)
				{
					// First hand seen for this nickname at this table starts a fresh record.
					data = new PlayerStatisticsData { Player = playerCheckData.Player };
					Datas.Add(nickname, data);
				}

				var player = hand.FindPlayer(nickname);

				BuildStatsHelper.UpdateFiltersData(data, playerCheckData, hand, true);
				BuildStatsHelper.UpdateCashWinData(data, player, hand);
				BuildStatsHelper.UpdateReportHandData(data, player, hand, playersBaseRepository);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveData(string nickname)
		{
			lock (locker)
			{
				Datas.RemoveIfExists(nickname);
			}
		}

		[SuppressMessage("ReSharper", "ImpureMethodCallOnReadonlyValueField")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemovedLeavedPlayers(List<string> nicknames)
		{
			lock (locker)
			{
				// Keeps only the nicknames in the list and drops every other entry, so the list
				// must hold the players who stay.
				Datas.RemoveAll(kv => !nicknames.Contains(kv.Key));
			}
		}
	}
}
