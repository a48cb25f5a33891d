namespace ZenreVex.Live.PostProcessing
{
    /// <summary>
    /// Documents the namespace the live module imports; it holds nothing else.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
