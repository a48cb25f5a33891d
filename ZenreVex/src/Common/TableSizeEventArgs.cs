/*
 * Carries a TableSize to event handlers; the field is set after construction because the
 * constructor takes no arguments.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
  public class TableSizeEventArgs : EventArgs
  {
    public TableSize TableSize;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TableSizeEventArgs()
    {
    }
  }
}
