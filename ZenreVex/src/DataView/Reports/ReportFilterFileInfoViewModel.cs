/*
 * Wraps a ReportFilterFileInfo for display, copying its file name into a change-notifying property
 * and tracking selection.
 */
using Common;

namespace ZenreVex.DataView.Reports
{
	public class ReportFilterFileInfoViewModel : ObservableObject
	{
		public ReportFilterFileInfoViewModel( ReportFilterFileInfo model )
		{
			OnModelChanged( model );
		}

		ReportFilterFileInfo model;
		public ReportFilterFileInfo Model
		{
			get => model;
			set => model = value;
		}

		string fileName;
		public string FileName
		{
			get => fileName;
			set
			{
				fileName = value;
				RaisePropertyChanged( nameof( FileName ) );
			}
		}

		bool isSelected;
		public bool IsSelected
		{
			get => isSelected;
			set
			{
				isSelected = value;
				RaisePropertyChanged( nameof(IsSelected) );
			}
		}

		/// <summary>
		/// FileName is copied rather than bound, so a replacement model must come through here;
		/// setting Model alone leaves the shown name stale.
		/// </summary>
		public void OnModelChanged( ReportFilterFileInfo model )
		{
			FileName = model.FileName;

			Model = model;
		}
	}
}
