using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Walks the lines of a hand history and finds which player a line starts with.
    /// </summary>
    public class StrokesReader
    {
        private readonly IList<string> _strokes;
        private int _index = -1;

        public StrokesReader(IList<string> strokes, HandParseResult handParseResult)
        {
            _strokes = strokes;
            HandParseResult = handParseResult;
        }

        public StrokesReader(IList<string> strokes)
            : this(strokes, new HandParseResult())
        {
        }

        public HandParseResult HandParseResult { get; }

        /// <summary>
        /// Players longest nickname first, so a nickname that starts another can't match first.
        /// </summary>
        public List<PlayerParsedData> PlayersSorted { get; private set; } = new List<PlayerParsedData>();

        public string CurrentStroke => _strokes[_index];
        public StringReader Current { get; private set; }

        public bool MoveNext()
        {
            if (++_index >= _strokes.Count)
                return false;
            Current = new StringReader(CurrentStroke, HandParseResult);
            return true;
        }

        /// <summary>
        /// Takes the players read from the seats.
        /// </summary>
        public void SetPlayers(IEnumerable<PlayerParsedData> players)
        {
            PlayersSorted = players.OrderByDescending(x => x.Nickname.Length).ToList();
        }

        /// <summary>
        /// The player whose nickname stands at the reader's position, moving past it; null when
        /// none does.
        /// </summary>
        public virtual PlayerParsedData ReadPlayer()
        {
            var rest = Current.Rest;
            var player = PlayersSorted.FirstOrDefault(x => rest.StartsWith(x.Nickname, System.StringComparison.Ordinal));
            if (player != null)
                Current.Skip(player.Nickname.Length);
            return player;
        }
    }
}
