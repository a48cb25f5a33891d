/*
 * Code-behind for the hands grid that keeps its first star-sized column fitted whenever the bound
 * hand collection changes.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Data;
using Common;

namespace ZenreVex.DataView
{
	public partial class HandsDataGrid
    {
		public HandsDataGrid()
        {
			InitializeComponent();
		}

		private void OnHandsLoadedEventHandler(object sender, DataTransferEventArgs e)
		{ 
			if (RootDataGrid.ItemsSource != null)
				RootDataGrid.ItemsSource.Cast<ObservableCollection<HandInTabsData>>().CollectionChanged += CollectionChanged;
		}

		private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Collapsing the column to 0 and forcing layout before restoring one star makes it
			// re-measure for the changed rows.
			RootDataGrid.Columns[0].Width = 0;
			RootDataGrid.UpdateLayout();
			RootDataGrid.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
		}
    }
}
