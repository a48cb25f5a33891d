/*
 * Protobuf-serialisable key that pairs a game type option id with an optional hero; the fields are
 * tagged 1 and 2 for the wire format.
 */
using System.Runtime.CompilerServices;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public struct GameTypeStatDataKey
	{
		[ProtoMember(1)]
		public int GameTypeOptionId;

		[ProtoMember(2)]
		public NicknameRoom? Hero;


		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameTypeStatDataKey(int gameTypeOptionId, NicknameRoom? hero)
		{
			GameTypeOptionId = gameTypeOptionId;
			Hero = hero;
		}

	}
}
