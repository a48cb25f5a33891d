namespace ZenreVex.RoomSettings.Rooms
{
    /// <summary>
    /// Documents the namespace the live module and PokerMasterLiveActionsHub import; it holds nothing else.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
