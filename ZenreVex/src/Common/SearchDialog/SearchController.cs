/*
 * Runs a debounced search: each text change lowercases the query and starts a 500 ms timer, and
 * only a timer whose query is still the latest one does the work. That work asks the hit policy to
 * rate each item from the provider and flags it as a hit or a miss. It then walks the folder tree
 * from the root to flag folders that hold hits, and hands the hit list, in provider order, to
 * SearchResultsUpdated subscribers.
 */
namespace ZenreVex.Common.SearchDialog
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Threading;

	public class SearchController : ISearchBoxObserver
	{
		private String previouslySearchedText;

		private readonly ISearchableItemsProvider searchableItemsProvider;

		private readonly ISearchHitPolicy searchHitPolicy;

		private readonly ISearchableFolder rootSearchableFolder;

		public SearchController(ISearchableItemsProvider searchableItemsProvider, ISearchHitPolicy searchHitPolicy, ISearchableFolder rootSearchableFolder)
		{
			this.searchableItemsProvider = searchableItemsProvider;
			this.searchHitPolicy = searchHitPolicy;
			this.rootSearchableFolder = rootSearchableFolder;
		}

		/// <summary>
		/// Caps the number of hits; while it stays 0, every item is flagged as a miss and the
		/// result list is empty.
		/// </summary>
		public Int32 MaxResultsCount { get; set; }

		private Action<List<ISearchableItem>> searchResultsUpdated;

		public event Action<List<ISearchableItem>> SearchResultsUpdated
		{
			add
			{
				this.searchResultsUpdated = (Action<List<ISearchableItem>>) Delegate.Combine(this.searchResultsUpdated, value);
			}
			remove
			{
				this.searchResultsUpdated = (Action<List<ISearchableItem>>) Delegate.Remove(this.searchResultsUpdated, value);
			}
		}

		public void OnSearchStarted()
		{
			
		}

		public void OnSearchCompleted()
		{
			
		}

		public void OnSearchedTextChanged(String searchedText)
		{
			searchedText = searchedText.ToLower();
			// Recording the latest query lets timers from earlier keystrokes detect that they are
			// stale and return without searching.
			this.previouslySearchedText = searchedText;

			DispatcherTimer timer = new DispatcherTimer
			{
				Interval = TimeSpan.FromMilliseconds(500)
			};

			timer.Start();

			timer.Tick += (s, e) =>
			{
				// Stops the timer so each keystroke's search runs at most once.
				timer.IsEnabled = false;

				if (searchedText != this.previouslySearchedText)
					return;

				List<ISearchableItem> result = new List<ISearchableItem>();

				Int32 hitsCount = 0;
				foreach (ISearchableItem item in this.searchableItemsProvider.GetSearchableItems())
				{
					// Items past the cap are still visited so that flags left from an earlier
					// search are reset.
					if (hitsCount >= this.MaxResultsCount)
					{
						item.HitsSearchCriteria = false;
						item.SearchPriority = Int32.MaxValue;
						continue;
					}

					Int32 priority = this.searchHitPolicy.GetHitSearchedTextPriority(item.SearchableText, searchedText);

					// Int32.MaxValue is the policy's marker for a miss; lower values rank better.
					item.HitsSearchCriteria = priority != Int32.MaxValue;
					item.SearchPriority = priority;

					if (!item.HitsSearchCriteria)
						continue;

					hitsCount++;

					result.Add(item);
				}

				if (this.rootSearchableFolder != null)
					this.IsAnyItemInSearchableFolderHitsSearchCriteria(this.rootSearchableFolder);

				this.searchResultsUpdated?.Invoke(result);
			};
		}

		/// <returns> <see langword="true"/> if any <c>ISearchableItem</c> inside
		/// the searchableFolder or it's child folders returns
		/// <see langword="true"/> on <c>HitsSearchCriteria</c>; otherwise,
		/// <see langword="false"/>.
		/// </returns>
		private Boolean IsAnyItemInSearchableFolderHitsSearchCriteria(ISearchableFolder searchableFolder)
		{
			Boolean hits = false;
			// Every child is visited without stopping early, so each folder in the tree gets its
			// flag set. A folder counts as a hit if a descendant folder or one of its own items
			// hits.
			foreach (ISearchableFolder childFolder in searchableFolder.GetChildSearhableFolders())
			{
				if (!this.IsAnyItemInSearchableFolderHitsSearchCriteria(childFolder))
					continue;

				hits = true;
			}

			searchableFolder.HasSearchHitedItems = hits || searchableFolder.GetChildSearchableItems().Any(x => x.HitsSearchCriteria);

			return searchableFolder.HasSearchHitedItems;
		}
	}
}
