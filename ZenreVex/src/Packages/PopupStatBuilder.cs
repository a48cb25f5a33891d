namespace ZenreVex.Packages
{
    /// <summary>
    /// Builds popup stats in the place its StatBuilderContext points at.
    /// </summary>
    public class PopupStatBuilder
    {
        private readonly StatBuilderContext _ctx;

        public PopupStatBuilder(StatBuilderContext ctx)
        {
            _ctx = ctx;
        }
    }
}
