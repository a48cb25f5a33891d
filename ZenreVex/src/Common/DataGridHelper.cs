/*
 * Attached properties that extend a WPF DataGrid in three ways: mirroring an ObservableCollection
 * of columns into the grid, routing header-click sorting to a per-column ICustomSorter, and
 * keeping a descending sort on the column whose ColumnId equals the grid's SortingColumnId. Column
 * mirroring stores its collection handler on the grid in BindableColumnsHandler, so the next
 * collection can unhook it. The first SortingColumnId change binds the hidden ObservedItemsSource
 * to the grid's own ItemsSource, so each later ItemsSource replacement re-runs
 * SortDataGridByColumn with the current id. AllowCustomSort only adds or removes the Grid_Sorting
 * handler.
 */
namespace ZenreVex.Common
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    public class DataGridHelper
    {
        /// <summary>
        /// Set on a DataGrid, this replaces the grid's columns with the collection's contents and
        /// keeps them in step with later collection changes.
        /// </summary>
        public static readonly DependencyProperty BindableColumnsProperty =
        DependencyProperty.RegisterAttached("BindableColumns", typeof(ObservableCollection<DataGridColumn>), typeof(DataGridHelper),
            new UIPropertyMetadata(new ObservableCollection<DataGridColumn>(), BindableColumnsPropertyChanged));

        /// <summary>
        /// Set on a column. Grid_Sorting reads it from the clicked column, and when it is null the
        /// grid's built-in sorting goes ahead.
        /// </summary>
        public static readonly DependencyProperty CustomSorterProperty =
        DependencyProperty.RegisterAttached("CustomSorter", typeof(ICustomSorter), typeof(DataGridHelper));

        /// <summary>
        /// Changing this from false to true subscribes Grid_Sorting, and changing it from true to
        /// false unsubscribes it.
        /// </summary>
        public static readonly DependencyProperty AllowCustomSortProperty =
        DependencyProperty.RegisterAttached("AllowCustomSort", typeof(bool), typeof(DataGridHelper),
        new UIPropertyMetadata(false, AllowCustomSortPropertyChanged));

        /// <summary>
        /// Compared by string equality with SortingColumnId in SortDataGridByColumn.
        /// </summary>
        public static readonly DependencyProperty ColumnIdProperty = DependencyProperty.RegisterAttached("ColumnId", typeof(string), typeof(DataGridHelper));

        /// <summary>
        /// Set on the grid. Each change sorts by the column with the matching ColumnId, and the
        /// first change also starts watching ItemsSource.
        /// </summary>
        public static readonly DependencyProperty SortingColumnIdProperty = DependencyProperty.RegisterAttached(
            "SortingColumnId",
            typeof(string),
            typeof(DataGridHelper),
            new FrameworkPropertyMetadata(null, SortingColumdIdChanged));

        /// <summary>
        /// Per-grid flag that ensures the ObservedItemsSource binding is created only once.
        /// </summary>
        public static readonly DependencyProperty SubscribedOnItemsChangedProperty = DependencyProperty.RegisterAttached(
            "SubscribedOnItemsChanged",
            typeof(bool),
            typeof(DataGridHelper),
            new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true. When false, SortDataGridByColumn sets only the column arrows and adds
        /// no SortDescription, so item order is left as it is.
        /// </summary>
        public static readonly DependencyProperty ToSortInUIThreadProperty = DependencyProperty.RegisterAttached(
            "ToSortInUIThread",
            typeof(bool),
            typeof(DataGridHelper),
            new PropertyMetadata(true));

        /// <summary>
        /// Holds the handler subscribed to the current column collection so that replacing the
        /// collection can remove it.
        /// </summary>
        private static readonly DependencyProperty BindableColumnsHandlerProperty = DependencyProperty.RegisterAttached(
            "BindableColumnsHandler",
            typeof(NotifyCollectionChangedEventHandler),
            typeof(DataGridHelper));

        /// <summary>
        /// Bound to the grid's own ItemsSource. Its callback ignores the old and new values and
        /// only re-applies the stored sorting id.
        /// </summary>
        private static readonly DependencyProperty ObservedItemsSourceProperty = DependencyProperty.RegisterAttached(
            "ObservedItemsSource",
            typeof(object),
            typeof(DataGridHelper),
            new PropertyMetadata(null, (d, e) => ItemsSourceChanged(d, System.EventArgs.Empty)));

        /// <summary>
        /// Copies the new collection into the grid and then mirrors its later changes. The handler
        /// on the old collection is removed when the collection is replaced.
        /// </summary>
        private static void BindableColumnsPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            DataGrid dataGrid = d as DataGrid;
            ObservableCollection<DataGridColumn> newColumns = e.NewValue as ObservableCollection<DataGridColumn>;
            ObservableCollection<DataGridColumn> oldColumns = e.OldValue as ObservableCollection<DataGridColumn>;
            // This is null on the first assignment, before any handler has been stored.
            NotifyCollectionChangedEventHandler oldHandler = (NotifyCollectionChangedEventHandler)dataGrid.GetValue(BindableColumnsHandlerProperty);

            if (oldColumns != null && oldHandler != null)
            {
                oldColumns.CollectionChanged -= oldHandler;
                dataGrid.ClearValue(BindableColumnsHandlerProperty);
            }

            // Runs before the null check, so setting the property to null leaves the grid with no
            // columns.
            dataGrid.Columns.Clear();

            if (newColumns == null)
            {
                return;
            }

            foreach (DataGridColumn column in newColumns)
            {
                dataGrid.Columns.Add(column);
            }

            // The lambda holds this grid weakly and this collection; one collection bound to several
            // grids updates all of them.
            System.WeakReference<DataGrid> gridReference = new System.WeakReference<DataGrid>(dataGrid);
            // Declared before it is assigned so the lambda can refer to itself and unsubscribe.
            NotifyCollectionChangedEventHandler handler = null;
            handler = (sender, e2) =>
            {
                DataGrid targetGrid;

                // Once the grid has been collected, the next collection change unsubscribes the
                // handler and stops mirroring.
                if (!gridReference.TryGetTarget(out targetGrid))
                {
                    newColumns.CollectionChanged -= handler;
                    return;
                }

                NotifyCollectionChangedEventArgs args = e2;

                // Reset events carry no item list, so the grid is rebuilt from the full
                // collection.
                if (args.Action == NotifyCollectionChangedAction.Reset)
                {
                    targetGrid.Columns.Clear();

                    foreach (DataGridColumn column in newColumns)
                    {
                        targetGrid.Columns.Add(column);
                    }

                    return;
                }

                if (args.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (DataGridColumn column in args.NewItems)
                    {
                        targetGrid.Columns.Add(column);
                    }

                    return;
                }

                if (args.Action == NotifyCollectionChangedAction.Move)
                {
                    // Uses the collection's indices directly, which relies on the grid's Columns
                    // being in the same order as the collection.
                    targetGrid.Columns.Move(args.OldStartingIndex, args.NewStartingIndex);

                    return;
                }

                if (args.Action == NotifyCollectionChangedAction.Remove)
                {
                    // Removes columns by reference, not by position.
                    foreach (DataGridColumn column in args.OldItems)
                    {
                        targetGrid.Columns.Remove(column);
                    }

                    return;
                }

                if (args.Action == NotifyCollectionChangedAction.Replace)
                {
                    // Uses only the first new item, at NewStartingIndex.
                    targetGrid.Columns[args.NewStartingIndex] = args.NewItems[0] as DataGridColumn;

                    return;
                }
            };
            newColumns.CollectionChanged += handler;
            // Stored so that the next BindableColumnsPropertyChanged can detach it from this
            // collection.
            dataGrid.SetValue(BindableColumnsHandlerProperty, handler);
        }

        public static void SetBindableColumns(DependencyObject element, ObservableCollection<DataGridColumn> value)
        {
            element.SetValue(BindableColumnsProperty, value);
        }

        public static ObservableCollection<DataGridColumn> GetBindableColumns(DependencyObject element)
        {
            return (ObservableCollection<DataGridColumn>)element.GetValue(BindableColumnsProperty);
        }

        public static ICustomSorter GetCustomSorter(DataGridColumn gridColumn)
        {
            return (ICustomSorter)gridColumn.GetValue(CustomSorterProperty);
        }

        public static void SetCustomSorter(DataGridColumn gridColumn, ICustomSorter value)
        {
            gridColumn.SetValue(CustomSorterProperty, value);
        }

        public static bool GetAllowCustomSort(DataGrid grid)
        {
            return (bool)grid.GetValue(AllowCustomSortProperty);
        }

        public static void SetAllowCustomSort(DataGrid grid, bool value)
        {
            grid.SetValue(AllowCustomSortProperty, value);
        }

        private static void AllowCustomSortPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            DataGrid grid = d as DataGrid;

            if (grid == null)
            {
                return;
            }

            bool oldValue = (bool)e.OldValue, newValue = (bool)e.NewValue;

            if (oldValue == false && newValue == true)
            {
                grid.Sorting += Grid_Sorting;
            }
            else
            {
                grid.Sorting -= Grid_Sorting;
            }
        }

        private static void Grid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            DataGrid grid = sender as DataGrid;

            // Re-reads the flag, so a sort event arriving after the flag is cleared does nothing.
            if (grid == null || !GetAllowCustomSort(grid))
            {
                return;
            }

            // Uses ItemsSource when it is already a ListCollectionView; otherwise it takes the
            // default view, which is a ListCollectionView for IList sources.
            ListCollectionView dataView = grid.ItemsSource as ListCollectionView ?? CollectionViewSource.GetDefaultView(grid.ItemsSource) as ListCollectionView;

            // Checked before the sorter lookup, so even columns without a sorter throw when
            // neither ItemsSource nor its default view is a ListCollectionView.
            if (dataView == null)
            {
                throw new System.Exception("The DataGrid's ItemsSource property must be of type, ListCollectionView");
            }

            ICustomSorter customSorter = GetCustomSorter(e.Column);

            if (customSorter == null)
            {
                return;
            }

            // Marking the event handled stops the DataGrid's built-in sort, so only the custom
            // comparer orders the items.
            e.Handled = true;

            // Ascending becomes Descending, and Descending or null (unsorted) becomes Ascending.
            // For example, the first click on an unsorted column sorts it Ascending.
            ListSortDirection sortDirection = e.Column.SortDirection == ListSortDirection.Ascending ?
                ListSortDirection.Descending : ListSortDirection.Ascending;

            // The sorter's direction is set before CustomSort is assigned, because assigning
            // CustomSort makes the view re-sort with the sorter as it is at that moment.
            e.Column.SortDirection = customSorter.SortDirection = sortDirection;
            dataView.CustomSort = customSorter;
        }
        public static string GetColumnId(DependencyObject obj)
        {
            return (string)obj.GetValue(ColumnIdProperty);
        }

        public static void SetColumnId(DependencyObject obj, string value)
        {
            obj.SetValue(ColumnIdProperty, value);
        }
        public static string GetSortingColumnId(DependencyObject obj)
        {
            return (string)obj.GetValue(SortingColumnIdProperty);
        }

        public static void SetSortingColumnId(DependencyObject obj, string value)
        {
            obj.SetValue(SortingColumnIdProperty, value);
        }
        public static bool GetSubscribedOnItemsChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedOnItemsChangedProperty);
        }

        public static void SetSubscribedOnItemsChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedOnItemsChangedProperty, value);
        }


        public static bool GetToSortInUIThread(DependencyObject obj)
        {
            return (bool)obj.GetValue(ToSortInUIThreadProperty);
        }

        public static void SetToSortInUIThread(DependencyObject obj, bool value)
        {
            obj.SetValue(ToSortInUIThreadProperty, value);
        }

        private static void SortingColumdIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The direct cast throws InvalidCastException when the property is set on anything
            // other than a DataGrid.
            DataGrid dataGrid = (DataGrid)d;

            if (!GetSubscribedOnItemsChanged(dataGrid))
            {
                // A RelativeSource Self binding to ItemsSource makes ObservedItemsSource follow
                // the grid's own source, so every replacement calls ItemsSourceChanged.
                BindingOperations.SetBinding(
                    dataGrid,
                    ObservedItemsSourceProperty,
                    new Binding { Path = new PropertyPath(ItemsControl.ItemsSourceProperty), RelativeSource = RelativeSource.Self });

                SetSubscribedOnItemsChanged(dataGrid, true);
            }

            // Skips re-sorting when the callback reports the same value.
            if (e.OldValue != e.NewValue)
            {
                SortDataGridByColumn(dataGrid, (string)e.NewValue);
            }
        }

        private static void ItemsSourceChanged(object sender, System.EventArgs e)
        {
            var dataGrid = (DataGrid)sender;

            // A null id means there is no sort to restore after the source changes.
            if (GetSortingColumnId(dataGrid) != null)
            {
                SortDataGridByColumn(dataGrid, GetSortingColumnId(dataGrid));
            }
        }

        /// <summary>
        /// Always sorts descending. Any column whose ColumnId matches gets the arrow and a
        /// description; all other columns have their arrow cleared. A null id clears the sort.
        /// </summary>
        private static void SortDataGridByColumn(DataGrid dataGrid, string sortOrderColumn)
        {
            // Cleared first so that at most the one matching column contributes a SortDescription.
            dataGrid.Items.SortDescriptions.Clear();

            foreach (var item in dataGrid.Columns)
            {
                // For example, with columns whose ids are "Name" and "Date" and a sortOrderColumn
                // of "Date", Date gets a descending SortDescription on its SortMemberPath and
                // Name's arrow is cleared.
                if (sortOrderColumn != null && GetColumnId(item) == sortOrderColumn)
                {
                    if (GetToSortInUIThread(dataGrid))
                    {
                        dataGrid.Items.SortDescriptions.Add(new SortDescription(item.SortMemberPath, ListSortDirection.Descending));
                    }

                    // The arrow is set even when ToSortInUIThread is false and no SortDescription
                    // was added.
                    item.SortDirection = ListSortDirection.Descending;
                }
                else
                {
                    item.SortDirection = null;
                }
            }
        }
    }
}
