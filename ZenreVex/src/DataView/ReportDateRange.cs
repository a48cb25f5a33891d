using System;
using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The dates a report or the sessions list covers; a null bound leaves that side open.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class ReportDateRange
	{
		[ProtoBuf.ProtoMember(1)] public DateTime? From;
		[ProtoBuf.ProtoMember(2)] public DateTime? To;

		public bool Contains(DateTime date) => (From == null || date >= From) && (To == null || date <= To);
	}

	/// <summary>
	/// Edits a report date range and tells the owner of each change.
	/// </summary>
	public class ReportDateRangeViewModel : ObservableObject
	{
		private readonly Action<ReportDateRange> changed;
		private ReportDateRange range;

		public ReportDateRangeViewModel(ReportDateRange range, Action<ReportDateRange> changed)
		{
			this.range = range ?? new ReportDateRange();
			this.changed = changed;
		}

		public DateTime? From
		{
			get => range.From;
			set => Change(new ReportDateRange { From = value, To = range.To }, nameof(From));
		}

		public DateTime? To
		{
			get => range.To;
			set => Change(new ReportDateRange { From = range.From, To = value }, nameof(To));
		}

		private void Change(ReportDateRange newRange, string propertyName)
		{
			range = newRange;
			RaisePropertyChanged(propertyName);
			changed?.Invoke(newRange);
		}
	}
}
