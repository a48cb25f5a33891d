using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Splits a player's hands into playing sessions: a pause longer than
	/// MaxInactiveIntervalInSession starts a new session.
	/// </summary>
	public static class SessionsHelper
	{
		public static readonly TimeSpan MaxInactiveIntervalInSession = TimeSpan.FromMinutes(30);

		public static List<PlayingSession> ToSessions(IEnumerable<ReportHandData> hands)
		{
			var sessions = new List<PlayingSession>();
			PlayingSession session = null;
			foreach (var hand in hands.OrderBy(x => x.Date))
			{
				if (session == null || hand.Date - session.End > MaxInactiveIntervalInSession)
					sessions.Add(session = new PlayingSession { Start = hand.Date });
				session.End = hand.Date;
				session.HandsCount++;
				session.AmountWonInBb += hand.AmountWonInBb;
			}
			return sessions;
		}
	}

	/// <summary>
	/// One playing session: its first and last hand's time, the hands and the result in big blinds.
	/// </summary>
	public class PlayingSession
	{
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public int HandsCount { get; set; }
		public double AmountWonInBb { get; set; }
	}
}
