using CalsaLia;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// A request to the licence server whose answer is a TAnswer.
	/// </summary>
	public interface IRequest<TAnswer>
	{
	}

	[ProtoContract]
	public class VersionInfoRequest : IRequest<VersionInfoAnswer>
	{
		[ProtoMember(1)]
		public string CurrentClientVersion;
	}

	/// <summary>
	/// The server's word on the client's version: the current version, whether updating is required
	/// or the client is no longer supported, and where the update is downloaded from.
	/// </summary>
	[ProtoContract]
	public class VersionInfoAnswer
	{
		[ProtoMember(1)]
		public string CurrentVersion;
		[ProtoMember(2)]
		public bool IsRequired;
		[ProtoMember(3)]
		public bool IsUnsupported;
		[ProtoMember(4)]
		public string UpdateUrl;
	}

	[ProtoContract]
	public class LicenseInfoRequest : IRequest<LicenseInfoAnswer>
	{
	}

	[ProtoContract]
	public class TrialInfoRequest : IRequest<TrialInfoAnswer>
	{
	}

	[ProtoContract]
	public class PokerMasterLicenseRequest : IRequest<PokerMasterLicenseAnswer>
	{
	}
}
