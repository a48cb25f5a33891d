namespace JalriVo.net.Network {
    /// <summary>
    /// Documents the namespace the table title parsers import; it holds nothing else.
    /// </summary>
    internal static class NamespaceDoc {
    }
}
