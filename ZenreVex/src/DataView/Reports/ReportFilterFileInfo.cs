/*
 * Pairs a report filter with the path it was saved to or loaded from. Equality covers both parts,
 * and the filter comparison is delegated to ReportFilter's own Equals.
 */
using System;

namespace ZenreVex.DataView.Reports
{
	public class ReportFilterFileInfo : IEquatable<ReportFilterFileInfo>
	{
		public ReportFilter Filter { get; set; }
		public string FileName { get; set; }

		public override string ToString()
		{
			return FileName?? "no file name";
		}
		public bool Equals( ReportFilterFileInfo other )
		{
			if ( other == null )
				return false;

			if ( ReferenceEquals( this, other ) )
				return true;

			return Equals( Filter, other.Filter )
			       && string.Equals( FileName, other.FileName );
		}
		public override bool Equals( object obj )
		{
			if ( obj == null ) return false;
			if ( ReferenceEquals( this, obj ) ) return true;
			// The exact type check keeps equality symmetric when an instance is compared with a
			// subclass.
			if ( obj.GetType() != GetType() ) return false;

			return Equals( ( ReportFilterFileInfo ) obj );
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return ( ( Filter != null ? Filter.GetHashCode() : 0 ) * 397 ) ^ ( FileName != null ? FileName.GetHashCode() : 0 );
			}
		}
	}
}
