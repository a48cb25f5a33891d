/*
 * Extends a tab control with a method that reorders tabs by moving one entry within the bound
 * source list.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MaterialDalronexDesign;

namespace ZenreVex.Common
{
    public class ChromeTabControl : MaterialTabControl
    {
        #region methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveTab(int fromIndex, int toIndex)
        {
            if (this.Items.Count == 0)
            {
                return;
            }
            if (fromIndex != toIndex)
            {
                // Only a source that implements IList is reordered; for any other source the call
                // does nothing.
                var list = this.ItemsSource as IList;
                if (list != null)
                {
                    var item = list[fromIndex];
                    list.RemoveAt(fromIndex);
                    // The insert works on the list already shortened by the removal: moving 0 to 2
                    // in [A,B,C] gives [B,C] and then [B,C,A].
                    list.Insert(toIndex, item);
                }
            }
        }

        #endregion
    }
}
