/*
 * Reads one seat line in order with a cursor-style reader: the seat number, then the nickname,
 * then optionally the stack size, skipping a fixed number of characters before each.
 */
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess {
    public class PlayerSeatReader : IPlayerSeatReader {
        public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize) {
            var parsedData = new PlayerParsedData();

            // reading seat number
            parsedData.SeatNmb = reader.Skip(5).ReadInt().Value;

            // reading nickname
            parsedData.Nickname = reader.Skip(2).ReadUntil(reader.Stroke.LastIndexOf('(')).TrimEnd();

            // When false, the method returns without ever assigning Stacksize.
            if (!readStacksize)
                return parsedData;

            parsedData.Stacksize = reader.Skip(1).ReadDouble();

            return parsedData;
        }
    }
}
