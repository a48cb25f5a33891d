/*
 * Rates a text against a lowercased query: 0 for a prefix, 1 for a match elsewhere, 2 when every
 * word of a multi-word query appears, and Int32.MaxValue otherwise.
 */
namespace ZenreVex.Common.SearchDialog
{
	using System;
	using System.Linq;

	using global::Common;

	public class SearchHitPolicyWordByWord : ISearchHitPolicy
	{
		private String previouslySeacrhedText;

		private String[] splittedSearchedText;

		public Int32 GetHitSearchedTextPriority(String text, String searchedText)
		{
			if (String.IsNullOrWhiteSpace(text))
				return Int32.MaxValue;

			text = text.ToLower();
			if (text.Contains(searchedText))
			{
				if (!text.StartsWith(searchedText))
					return 1;

				return 0;
			}

			// The split is cached per query, since the controller calls this for every item with
			// the same query.
			if (this.previouslySeacrhedText != searchedText)
			{
				this.previouslySeacrhedText = searchedText;
				this.splittedSearchedText = searchedText.Split(' ').NotEqual("").ToArray();
			}

			// For example, the query "big red" against "red big box" is not a substring, but both
			// words appear, giving 2.
			if (this.splittedSearchedText?.Length > 1 && splittedSearchedText.All(x => text.Contains(x)))
				return 2;

			return Int32.MaxValue;
		}
	}
}
