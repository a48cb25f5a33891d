namespace ZenreVex.Db.Entitiy
{
    /// <summary>
    /// Documents the namespace the live hand converter imports; it holds nothing else.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
