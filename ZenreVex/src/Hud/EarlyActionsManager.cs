/*
 * Holds back action and deal messages whose game number has no StartHand yet, keyed by game
 * number, and hands them over when that StartHand arrives so they can follow it. All state is
 * static and shared by every caller.
 */
using System.Collections.Generic;
using Common;

namespace ZenreVex.Hud
{
	public class EarlyActionsManager
	{
		private static Dictionary<long, List<IDynamicMessageData>> _earlyActions;
		private static HashSet<long> _startHandMessagesReceived;

		static EarlyActionsManager()
		{
			_earlyActions = new Dictionary<long, List<IDynamicMessageData>>();
			_startHandMessagesReceived = new HashSet<long>();
		}


		/// <returns>True if message should be sent to receiving server</returns>
		public static bool OnMessageReceived(IDynamicMessageData data, out List<IDynamicMessageData> earlyActions)
		{
			switch (data.Type)
			{
				case DynamicMessageTypes.StartHand:
					if (!_startHandMessagesReceived.Contains(data.GameNumber))
						_startHandMessagesReceived.Add(data.GameNumber);

					// Buffered messages are handed out once and removed; with none buffered,
					// TryGetValue leaves earlyActions null.
					if (_earlyActions.TryGetValue(data.GameNumber, out earlyActions))
					{
						_earlyActions.Remove(data.GameNumber);
						return true;
					}

					return true;
				default:
					// A non-StartHand for an unseen game is stored and reported as not to send;
					// once the game's StartHand is seen, later messages pass straight through.
					bool isEarlyAction = !_startHandMessagesReceived.Contains(data.GameNumber);
					earlyActions = null;
					if (isEarlyAction)
						_earlyActions.AddOrAddToList(data.GameNumber, data);
					return !isEarlyAction;
			}
		}
	}
}
