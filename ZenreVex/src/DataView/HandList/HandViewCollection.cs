/*
 * Holds the shown hands in an observable list; RemoveAll copies the matches before removing each,
 * since changing the collection mid-enumeration throws, and each removal raises its own change
 * event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZenreVex.DataView.HandList
{
	/// <summary>
	/// The hands shown in a hand list.
	/// </summary>
	public class HandViewCollection : ObservableCollection<HandViewProps>
	{
		public HandViewCollection(System.Collections.Generic.IEnumerable<HandViewProps> hands) : base(hands)
		{
		}

		public void RemoveAll(Predicate<HandViewProps> match)
		{
			foreach (var item in this.Where(x => match(x)).ToList())
				Remove(item);
		}
	}
}
