using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class ProgressView : UserControl
    {
    }
}
