using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class DeanonimManager
	{
		// tableHwnd,  nicknames[SeatNmb]
		private readonly Dictionary<nint, string[]> nicknameCachePerHwnd = new Dictionary<nint, string[]>();
		private readonly object locker = new object();
		private readonly TableByGamenumberProvider tableByGamenumberProvider = new TableByGamenumberProvider();

		public DeanonimManager()
		{
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(HandAutoImportedGlobalHandler);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetRealNickname(nint tableHwnd, int seatNmb)
		{
			string result;
			lock (locker)
			{
				var nicknames = nicknameCachePerHwnd.GetValue(tableHwnd);
				// A seat past the cached array, or an unknown window, gives null.
				result = nicknames != null && nicknames.Length > seatNmb ? nicknames[seatNmb] : null;
			}

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandAutoImportedGlobalHandler(Hand hand)
		{
			// Only PartyPoker hands are used to restore nicknames.
			if (hand.Room != Rooms.PartyPoker)
			{
				return;
			}

			lock (locker)
			{
				var tableHwnd = tableByGamenumberProvider.GetTableHwnd(hand.GameNumber);
				// Null when the game number maps to no open table window, in which case nothing is
				// cached.
				if (tableHwnd != null)
				{
					// Sized TableSize + 1 so SeatNmb can be used directly as the index. For a
					// 6-seat table the length is 7, indices 0 to 6.
					var nicknames = new string[hand.TableSize + 1];
					foreach (var player in hand.Players)
					{
						nicknames[player.SeatNmb] = player.Nickname;
					}

					// Replaces the previous seating for this window with the latest hand's
					// seating.
					nicknameCachePerHwnd.AddOrSet(tableHwnd.Value, nicknames);
				}
			}
		}
	}
}
