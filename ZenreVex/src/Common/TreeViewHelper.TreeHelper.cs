using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class TreeViewHelper
    {
        private partial class TreeHelper
        {
            /// <summary>
            /// Selects the stored item again after the tree's next layout, when its containers exist.
            /// </summary>
            public TreeHelper(TreeView treeView)
            {
                this.treeView = treeView;
                treeView.LayoutUpdated += view_LayoutUpdated;
            }
        }
    }
}
