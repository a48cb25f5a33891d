/*
 * SearchBoxViewModel turns edits of a bound search text into start, change and completion
 * notifications for an ISearchBoxObserver and SearchTextChanged subscribers. The SearchedText
 * setter compares the old and new text, and the start and complete handlers set IsSearching, which
 * decides whether a change is forwarded.
 */
namespace ZenreVex.Common.SearchDialog
{
	using System;

	using global::Common;

	public class SearchBoxViewModel : ObservableObject
	{
		private readonly ISearchBoxObserver observer;

		/// <summary>
		/// Backing delegate for the SearchTextChanged event; it is invoked only from
		/// OnSearchedTextChanged.
		/// </summary>
		private Action<String> searchTextChanged;

		private String watermark;

		private Boolean isSearching;

		private String searchedText;

		public SearchBoxViewModel(ISearchBoxObserver observer)
		{
			this.observer = observer;
		}

		public event Action<String> SearchTextChanged
		{
			add
			{
				this.searchTextChanged = (Action<String>) Delegate.Combine(this.searchTextChanged, value);
			}
			remove
			{
				this.searchTextChanged = (Action<String>) Delegate.Remove(this.searchTextChanged, value);
			}
		}

		public String Watermark
		{
			get => this.watermark;
			set
			{
				this.watermark = value;
				this.RaisePropertyChanged(nameof (this.Watermark));
			}
		}

		public Boolean IsSearching
		{
			get => this.isSearching;
			set
			{
				this.isSearching = value;
				this.RaisePropertyChanged(nameof (this.IsSearching));
			}
		}

		public String SearchedText
		{
			get => this.searchedText;
			set
			{
				// Blank-to-text starts a search and text-to-blank ends it; both checks read the
				// old value, so they must run before it is overwritten.
				if (String.IsNullOrWhiteSpace(this.searchedText) && !String.IsNullOrWhiteSpace(value))
					this.OnSearchStarted();

				if (!String.IsNullOrWhiteSpace(this.searchedText) && String.IsNullOrWhiteSpace(value))
					this.OnSearchCompleted();

				// Because the start and complete checks run first, going from "" to "a" sets
				// IsSearching before "a" is forwarded, while going from "ab" to "" clears it
				// first, so "" is not forwarded.
				if (this.searchedText != value)
					this.OnSearchedTextChanged(value);
			
				this.searchedText = value;
				this.RaisePropertyChanged(nameof (this.SearchedText));
			}
		}

		private void OnSearchStarted()
		{
			this.observer.OnSearchStarted();
			// The IsSearching setter raises PropertyChanged on every assignment, even when the
			// value is unchanged.
			this.IsSearching = true;
		}

		private void OnSearchCompleted()
		{
			this.observer.OnSearchCompleted();
			this.IsSearching = false;
		}

		/// <summary>
		/// Changes arriving while not searching are dropped, so whitespace-only edits never reach
		/// the observer or subscribers.
		/// </summary>
		private void OnSearchedTextChanged(String text)
		{
			if (!this.IsSearching)
				return;

			this.observer.OnSearchedTextChanged(text);
			this.searchTextChanged?.Invoke(text);
		}
	}
}
