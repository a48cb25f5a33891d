namespace ZenreVex.Common
{
    /// <summary>
    /// An object that knows the object holding it.
    /// </summary>
    public interface IHasParent
    {
        object Parent { get; }
    }
}
