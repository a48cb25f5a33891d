using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// Who asks: sent in the clear with every packet to the licence server.
	/// </summary>
	[ProtoContract]
	public class ClientPacketHeader
	{
		[ProtoMember(1)]
		public string FingerPrint;
		[ProtoMember(2)]
		public Guid? SerialKey;
		[ProtoMember(3)]
		public Guid? PlayerUUID;
		[ProtoMember(4)]
		public string MachineName;
		[ProtoMember(5)]
		public List<string> UsedPacksIds;
		[ProtoMember(6)]
		public string Version;

		public ClientPacketHeader()
		{
		}

		public ClientPacketHeader(string fingerPrint, Guid? serialKey, Guid? playerUUID, string machineName, List<string> usedPacksIds, Version version)
		{
			FingerPrint = fingerPrint;
			SerialKey = serialKey;
			PlayerUUID = playerUUID;
			MachineName = machineName;
			UsedPacksIds = usedPacksIds;
			Version = version?.ToString();
		}
	}

	/// <summary>
	/// One packet to the licence server: the header, the request's name and its body ("Key": the
	/// client's RSA public key; otherwise the request encrypted with the session key).
	/// </summary>
	[ProtoContract]
	public class ClientPacket
	{
		[ProtoMember(1)]
		public ClientPacketHeader Header;
		[ProtoMember(2)]
		public string Request;
		[ProtoMember(3)]
		public byte[] Body;
	}
}
