using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ConvertFrom2_0Lib
{
    public class FilterGroupsConverter
    {
		#region public

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConvertFilterGroups()
		{
			// The old groups are read with the old protobuf model and written with the default
			// one, because the two type layouts differ.
			RefactoredObjectConverter.ConvertAll<Old.FilterGroup>(Environment.CurrentDirectory + @"\Config\FilterGroups",
				".fgroup", (oldGroup) =>
				{
					var newGroup = ConvertFilterGroup(oldGroup);
					// Each group goes to its own file named by GetFileName under the new
					// FilterGroup directory.
					new SaveLoadObjectProto().SaveObject(Environment.CurrentDirectory + PathsProvider.GetRelativeDir<FilterGroup>() + Path.DirectorySeparatorChar + newGroup.GetFileName(), newGroup);
				}, false, new SaveLoadObjectProto(Old.ProtobufOldModel.Model));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterGroup ConvertFilterGroup(Old.FilterGroup oldGroup)
		{
			var newGroup = new FilterGroup
			{
				Abbreviation = oldGroup.Abbreviation,
				Color = oldGroup.Color,
				Description = oldGroup.Description,
				FilterId = oldGroup.FilterId,
				Id = oldGroup.Id,
				IsBase = oldGroup.IsBase,
				IsWeak = oldGroup.IsWeak,
				Name = oldGroup.Name
			};

			return newGroup;
		}
		#endregion
	}
}
