/*
 * Declares an empty class whose only member is a constructor that does nothing.
 */
namespace ZenreVex.Poker
{
    public class PocketCardsExtensions
    {
        public PocketCardsExtensions()
        {
        }
    }
}
