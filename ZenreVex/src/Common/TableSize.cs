/*
 * Stores a table's row and column counts as a protobuf-serializable value, with value equality
 * through IEquatable.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.Common
{
  [Serializable]
  [ProtoContract]
  public class TableSize : IEquatable<TableSize>
  {
    private int _rows;
    private int _columns;

    /// <summary>
    /// Tags 1 and 2 fix the members' places in stored data.
    /// </summary>
    [ProtoMember(1)]
    public int Rows
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rows; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rows = value; }
    }

    [ProtoMember(2)]
    public int Columns
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _columns; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _columns = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TableSize()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(TableSize other)
    {
      // Matches when both counts agree; other is dereferenced without a null check, so callers
      // must pass an instance.
      return other.Rows == this.Rows && other.Columns == this.Columns;
    }
  }
}
