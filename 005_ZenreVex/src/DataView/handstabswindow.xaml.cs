using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public partial class HandsTabsWindow : MaterialWindow
	{
	}
}
