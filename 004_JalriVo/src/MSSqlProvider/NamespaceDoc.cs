namespace JalriVo.MSSqlProvider {
    /// <summary>
    /// Documents the namespace FlagHelpers imports; no part of the program holds an MS SQL
    /// provider, so the namespace has nothing else.
    /// </summary>
    internal static class NamespaceDoc {
    }
}
