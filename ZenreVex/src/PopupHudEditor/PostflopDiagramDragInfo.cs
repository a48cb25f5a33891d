/*
 * Carries a postflop diagram during a drag, together with its size in columns and rows and the
 * grid cell where it would land. It can be serialized both by protobuf field numbers and by the
 * runtime serializer. While the drag passes over the grid, OnDragOver keeps the drop cell in step
 * with the stats table cell under the pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    [ProtoContract]
    [Serializable]
    public class PostflopDiagramDragInfo : IDependsOnDropTarget
    {
        /// <summary>
        /// Protobuf identifies these fields by the numbers 1 to 5, so renumbering them breaks
        /// reading data that was already serialized.
        /// </summary>
        [ProtoMember(1)]
        public PostflopDiagramCellContent Diagram;

        [ProtoMember(2)]
        public int Columns;

        [ProtoMember(3)]
        public int Rows;

        [ProtoMember(4)]
        public int DropColumn;

        [ProtoMember(5)]
        public int DropRow;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("Into [{0},{1}] Width={2} Height={3}", new object[] { this.DropColumn, this.DropRow, this.Columns, this.Rows });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDragOver(FrameworkElement dropTarget)
        {
            // The hovered element may be a child inside a cell, so when it does not itself hold a
            // cell view model, the nearest ancestor that does is used.
            FrameworkElement frameworkElement = (dropTarget.DataContext is StatsTableCellViewModel) ? dropTarget : dropTarget.FindParentWithDataContext<StatsTableCellViewModel>();
            // Outside any cell, the previous drop position is kept.
            if (frameworkElement != null)
            {
                StatsTableCellViewModel statsTableCellViewModel = frameworkElement.DataContext.Cast<StatsTableCellViewModel>();
                this.DropRow = statsTableCellViewModel.Row;
                this.DropColumn = statsTableCellViewModel.Column;
            }
        }
    }
}
