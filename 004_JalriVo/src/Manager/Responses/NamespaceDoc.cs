namespace JalriVo.Manager.Responses {
    /// <summary>
    /// Documents the namespace the live module imports; it holds nothing else.
    /// </summary>
    internal static class NamespaceDoc {
    }
}
