namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content that shows an entity by its id.
    /// </summary>
    public interface IMultiEntityContainer
    {
        int EntityId { get; set; }
    }

    /// <summary>
    /// Cell content that shows an entity of type T by its id.
    /// </summary>
    public interface IMultiEntityContainer<T> : IMultiEntityContainer
    {
    }
}
