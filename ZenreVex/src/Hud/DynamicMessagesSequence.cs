/*
 * Groups a hand's first message with any actions that arrived for the same game number before it.
 * The group also keeps the game number, table handle, source software, its room and two running
 * indexes. The first message decides Type, and StartHandMessage is non-null only when that message
 * is a StartHandMessageData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;
using JetBrains.Annotations;

namespace ZenreVex.Hud
{
	public class DynamicMessagesSequence
	{
		public List<IDynamicMessageData> Messages;

		[UsedImplicitly]
		public DynamicMessageTypes Type => Messages.First().Type;

		public int IndexOnTable;
		public int IndexOverall;
		public long GameNumber;
		public IntPtr TableHwnd;
		public SideSoftware SideSoftware;
		public Rooms Room;

		public bool IsStarupMessage => Type == DynamicMessageTypes.StartHand;
		public IDynamicMessageData FirstMessage => Messages.First();
		public StartHandMessageData StartHandMessage => Messages.First() as StartHandMessageData;
		public string IndexString => $"#{IndexOverall} (#{IndexOnTable})";
		/// <summary>
		/// True when early actions were appended after the first message.
		/// </summary>
		public bool ContainsEarlyActions => Messages.Count > 1;


		/// <summary>
		/// Game number and table handle come from msg only, not from the early actions.
		/// </summary>
		public DynamicMessagesSequence(IDynamicMessageData msg, List<IDynamicMessageData> earlyActions, SideSoftware sideSoftware, int indexOverall = 0, int indexOnTable = 0)
		{
			Messages = new List<IDynamicMessageData> {msg};

			if (earlyActions?.Count > 0)
				Messages.AddRange(earlyActions);

			GameNumber = msg.GameNumber;
			TableHwnd = msg.TableHwnd;
			SideSoftware = sideSoftware;
			Room = sideSoftware.ToRoom();
			IndexOnTable = indexOnTable;
			IndexOverall = indexOverall;
		}

		public override string ToString()
		{
			return $"{Messages.FirstOrDefault()}{(Messages.Count > 1 ? " + " + Messages.Count : null)}; #{IndexOverall} (#{IndexOnTable})";
		}
	}
}
