using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ConvertFrom2_0Lib
{
	/// <summary>
	/// Moves the HUD profiles and popup profiles of 2.0 into the folders of the current entities.
	/// </summary>
	public class PopupConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConvertHudProfiles()
		{
			Convert<HudProfile>(@"\Config\HudProfiles", ".hudprofile");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConvertPopups()
		{
			Convert<PopupProfile>(@"\Config\PopupProfiles", ".popup");
		}

		/// <summary>
		/// The old files hold the same layout as the current type; they are read with the old model and
		/// saved under the entity's own file name.
		/// </summary>
		internal static void Convert<T>(string oldRelativeDir, string oldExtension) where T : MultiEntity
		{
			RefactoredObjectConverter.ConvertAll<T>(Environment.CurrentDirectory + oldRelativeDir, oldExtension,
				x => new SaveLoadObjectProto().SaveObject(PathsProvider.GetAbsoluteDir<T>() + Path.DirectorySeparatorChar + x.GetFileName(), x),
				false, new SaveLoadObjectProto(Old.ProtobufOldModel.Model));
		}
	}
}
