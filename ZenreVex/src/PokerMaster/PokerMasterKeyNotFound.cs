/*
 * A Prism event type with an object payload that adds no members.
 */
using Microsoft.Practices.Prism.Events;


namespace ZenreVex.PokerMaster
{
    public class PokerMasterKeyNotFound : CompositePresentationEvent<object>
    {
    }
}
