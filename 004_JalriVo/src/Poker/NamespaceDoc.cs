namespace JalriVo.Poker {
    /// <summary>
    /// Documents the namespace the live actions hub imports; it holds nothing else.
    /// </summary>
    internal static class NamespaceDoc {
    }
}
