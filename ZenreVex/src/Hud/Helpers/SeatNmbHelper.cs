/*
 * Rotates a 1-based seat number back by offset, wrapping once around tableSize. For example, seat
 * 2 with offset 3 at size 6 gives -1 + 6 = 5.
 */
namespace ZenreVex.Hud.Helpers
{
    public class SeatNmbHelper
    {
        #region Methods

        public static int Offset(int initialSeatNmb, int tableSize, int offset)
        {
            int result;

            result = initialSeatNmb - offset;

            if (result > tableSize)
            {
                result -= tableSize;
            }
            else if (result <= 0)
            {
                result += tableSize;
            }

            return result;
        }

        #endregion
    }
}
