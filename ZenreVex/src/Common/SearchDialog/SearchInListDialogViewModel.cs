namespace ZenreVex.Common.SearchDialog
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Input;

	using global::Common;

	/// <summary>
	/// A dialog that searches a list of items as the user types and hands back the picked one.
	/// </summary>
	public class SearchInListDialogViewModel<T> : ObservableObject, IDialogViewModel<T>, ISearchableItemsProvider where T : class, ISearchableItem
	{
		private readonly List<T> itemsToSearch;

		private readonly Boolean showAllItemsWhenNotSearching;

		private List<T> items;

		private T selectedItem;

		public SearchInListDialogViewModel(String watermark, IEnumerable<T> itemsToSearch, Boolean showAllItemsWhenNotSearching)
		{
			this.itemsToSearch = itemsToSearch.ToList();
			this.showAllItemsWhenNotSearching = showAllItemsWhenNotSearching;

			SearchController searchController = new SearchController(this, new SearchHitPolicyWordByWord(), null) { MaxResultsCount = Int32.MaxValue };
			searchController.SearchResultsUpdated += this.OnSearchResultsUpdated;

			this.SearchBox = new SearchBoxViewModel(searchController) { Watermark = watermark };
			// The shown results are stale until the new search ends, so nothing stays picked meanwhile.
			this.SearchBox.SearchTextChanged += text => this.SelectedItem = null;
			this.SearchBox.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof (SearchBoxViewModel.IsSearching) && !this.SearchBox.IsSearching)
					this.ShowItemsNotSearching();
			};

			this.OkCommand = new RelayCommand(() => this.DialogSuccess?.Invoke(), () => this.SelectedItem != null);
			this.CancelCommand = new RelayCommand(() => this.DialogCanceled?.Invoke());
			this.ShowItemsNotSearching();
		}

		public event Action DialogCanceled;

		public event Action DialogSuccess;

		public SearchBoxViewModel SearchBox { get; }

		public ICommand OkCommand { get; }

		public ICommand CancelCommand { get; }

		public List<T> Items
		{
			get => this.items;
			private set
			{
				this.items = value;
				this.RaisePropertyChanged(nameof (this.Items));
			}
		}

		public T SelectedItem
		{
			get => this.selectedItem;
			set
			{
				this.selectedItem = value;
				this.RaisePropertyChanged(nameof (this.SelectedItem));
			}
		}

		public T DialogResult => this.SelectedItem;

		public IEnumerable<ISearchableItem> GetSearchableItems()
		{
			return this.itemsToSearch;
		}

		private void ShowItemsNotSearching()
		{
			this.Items = this.showAllItemsWhenNotSearching ? this.itemsToSearch : new List<T>();
		}

		/// <summary>
		/// Hits are shown best first; results of a search that ended before they arrived are dropped.
		/// </summary>
		private void OnSearchResultsUpdated(List<ISearchableItem> results)
		{
			if (!this.SearchBox.IsSearching)
				return;

			this.Items = results.Cast<T>().OrderBy(x => x.SearchPriority).ToList();
			this.SelectedItem = this.Items.FirstOrDefault();
		}
	}
}
