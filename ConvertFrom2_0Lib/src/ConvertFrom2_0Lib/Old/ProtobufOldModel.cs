using ProtoBuf.Meta;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// The protobuf type model the 2.0 files are read with, kept apart from the default model of the
	/// current types.
	/// </summary>
	public static class ProtobufOldModel
	{
		public static readonly TypeModel Model = RuntimeTypeModel.Create(nameof(ProtobufOldModel));
	}
}
