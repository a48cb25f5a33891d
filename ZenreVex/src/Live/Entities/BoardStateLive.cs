/*
 * Holds a live hand's board as one public field.
 */
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    public class BoardStateLive
    {
        public Board Board;
    }
}
