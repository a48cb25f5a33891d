/*
 * Rebuilds the report filter selection from its persisted ReportFiltersStateInfo, re-reading each
 * referenced filter file through the repository. When ActiveFilter is chosen, a custom filter
 * takes priority over the file-backed one.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView.Reports
{
	public class ReportFiltersState
	{
		public ReportFilter CustomFilter;
		public ReportFilterFileInfo ActiveFileFilter;
		public List<ReportFilterFileInfo> LastFilters;

		public ReportFilter ActiveFilter => CustomFilter ?? ActiveFileFilter?.Filter;
		public bool IsCustomFilterSelected => CustomFilter != null;
		public bool IsEmpty => CustomFilter == null && ActiveFileFilter?.Filter == null;

		public static ReportFiltersState Load( ReportFiltersStateInfo filtersStateInfo )
		{
			// With no saved state, the result is an empty state in which every field is null,
			// including LastFilters.
			if ( filtersStateInfo == null )
				return new ReportFiltersState();

			var rep = Workflow.GetOrThrow<ReportFilterFileInfoRepository>();

			var state = new ReportFiltersState
			{
				CustomFilter = filtersStateInfo.CustomFilter,
				ActiveFileFilter = filtersStateInfo.ActiveFilterFile != null ? rep.Get( filtersStateInfo.ActiveFilterFile ) : null,
				LastFilters = filtersStateInfo.LastFiltersFiles
					.NotNull()
					.Select( x => rep.Get( x ) )
					.NotNull()
					.ToList()
			};

			// An entry whose Filter is null is treated as having no active file filter.
			if ( state.ActiveFileFilter != null && state.ActiveFileFilter.Filter == null )
				state.ActiveFileFilter = null;

			return state;
		}
	}

	[ProtoContract]
	public class ReportFiltersStateInfo
	{
		/// <summary>
		/// Protobuf field numbers identify members in stored data, so they must not be renumbered
		/// or reused.
		/// </summary>
		[ProtoMember( 1 )] public ReportFilter CustomFilter;
		[ProtoMember( 2 )] public string ActiveFilterFile;
		[ProtoMember( 3 )] public List<string> LastFiltersFiles;
	}
}
