namespace ZenreVex.Common
{
    public partial class MultiEntityDialogService : IMultiEntityDialogService
    {
    }
}
