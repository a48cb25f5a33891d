/*
 * Serializable folder-path record, with the path in protobuf field 1 and FolderViewModel as its
 * editor.
 */
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	[ViewModel(typeof(FolderViewModel))]
	[ProtoContract]
	public class FolderModel
	{
		[ProtoMember(1)]
		public string Path;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FolderModel()
		{
		}
	}
}
