/*
 * Exposes save, save-as and load commands for report filter files, acting on whatever filter the
 * injected provider currently reports as active. Writing and reading go through the
 * ReportFilterFileInfoRepository resolved from Workflow. Each outcome is handed to listeners
 * through an event instead of being returned: FilterSaved, FilterSavedAs or FiltersLoaded. Save
 * falls back to save-as when the active filter has no file path yet, so a file must be chosen
 * before anything is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;

namespace ZenreVex.DataView.Reports
{
	public class ReportFilterFileDialogViewModel : ObservableObject
	{
		readonly IActiveReportFilterProvider activeFilterProvider;

		public event Action<ReportFilterFileInfo> FilterSaved;
		public event Action<ReportFilterSavedAsEventArgs> FilterSavedAs;
		public event Action<List<ReportFilterFileInfo>> FiltersLoaded;

		public ICommand SaveFilterCommand { get; set; }
		public ICommand SaveFilterAsCommand { get; set; }
		public ICommand LoadFiltersCommand { get; set; }

		public ReportFilterFileDialogViewModel( IActiveReportFilterProvider activeFilterProvider )
		{
			this.activeFilterProvider = activeFilterProvider;
			SaveFilterCommand = new RelayCommand( SaveReportFilter, CanSaveReportFilter );
			SaveFilterAsCommand = new RelayCommand( SaveReportFilterAs, CanSaveReportFilterAs );
			LoadFiltersCommand = new RelayCommand( LoadReportFilters );
		}

		void SaveReportFilter()
		{
			if ( activeFilterProvider.ActiveFilter == null )
				return;

			// A filter that was never written to disk has no path, so it goes through the save-as
			// dialog; the early return keeps the save below from receiving a null path.
			if ( activeFilterProvider.ActiveFilterFilePath == null )
			{
				SaveReportFilterAs();

				return;
			}

			FilterSaved?.Invoke( Workflow.GetOrThrow<ReportFilterFileInfoRepository>().Save( activeFilterProvider.ActiveFilterFilePath, activeFilterProvider.ActiveFilter ) );
		}
		void SaveReportFilterAs()
		{
			if ( activeFilterProvider.ActiveFilter == null )
				return;

			var fileName = Workflow.GetOrThrow<IFileDialogs>().ChooseFileToSave( activeFilterProvider.ActiveFilterFilePath, ".repf" );
			if ( fileName == null )
				return;

			// PreviousPath is read from the provider before listeners run, so a handler can tell a
			// first save (PreviousPath null) from saving under a new name.
			var args = new ReportFilterSavedAsEventArgs
			{
				NewPath = fileName,
				PreviousPath = activeFilterProvider.ActiveFilterFilePath,
				ReportFilterFileInfo = Workflow.GetOrThrow<ReportFilterFileInfoRepository>().Save( fileName, activeFilterProvider.ActiveFilter )
			};

			FilterSavedAs?.Invoke( args );
		}
		void LoadReportFilters()
		{
			var validExtension = ".repf";

			var files = Workflow.GetOrThrow<IFileDialogs>().ChooseFiles( true, $"Report Filters (*{validExtension})|*{validExtension}|All files (*.*)|*.*" );
			if ( files == null )
				return;

			var filters = files
				.Select( x => Workflow.GetOrThrow<ReportFilterFileInfoRepository>().Get( x ) )
				.NotNull()
				.ToList();

			FiltersLoaded?.Invoke( filters );
		}

		/// <summary>
		/// Both save commands use the same rule: a filter whose HitsAllHands returns true is not
		/// offered for saving.
		/// </summary>
		bool CanSaveReportFilter()
		{
			return activeFilterProvider.ActiveFilter != null && !activeFilterProvider.ActiveFilter.HitsAllHands();
		}
		bool CanSaveReportFilterAs()
		{
			return activeFilterProvider.ActiveFilter != null && !activeFilterProvider.ActiveFilter.HitsAllHands();
		}
	}

	public class ReportFilterSavedAsEventArgs
	{
		public ReportFilterFileInfo ReportFilterFileInfo;
		public string PreviousPath;
		public string NewPath;
	}
}
