using System;
using System.Globalization;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// Reads one line of a hand history forward from a position; each read moves past what it
    /// read, and the chaining calls return the reader itself.
    /// </summary>
    public class StringReader
    {
        public StringReader(string stroke, HandParseResult handParseResult = null)
        {
            Stroke = stroke;
            HandParseResult = handParseResult;
        }

        public string Stroke { get; }
        public HandParseResult HandParseResult { get; }
        public int Position { get; private set; }
        public bool IsEnd => Position >= Stroke.Length;
        public string Rest => IsEnd ? "" : Stroke.Substring(Position);
        public char Current => IsEnd ? '\0' : Stroke[Position];

        public StringReader Skip(int count)
        {
            Position += count;
            return this;
        }

        public StringReader SkipTo(int position)
        {
            Position = position;
            return this;
        }

        /// <summary>
        /// Moves past the next occurrence of s; to the end when there is none.
        /// </summary>
        public StringReader SkipAfter(string s)
        {
            var index = IsEnd ? -1 : Stroke.IndexOf(s, Position, System.StringComparison.Ordinal);
            Position = index == -1 ? Stroke.Length : index + s.Length;
            return this;
        }

        /// <summary>
        /// Reads up to (not including) the index.
        /// </summary>
        public string ReadUntil(int index)
        {
            var res = Stroke.Substring(Position, index - Position);
            Position = index;
            return res;
        }

        /// <summary>
        /// Reads up to the next occurrence of s (or to the end), leaving the reader on it.
        /// </summary>
        public string ReadUntil(string s)
        {
            var index = Stroke.IndexOf(s, Position, System.StringComparison.Ordinal);
            return ReadUntil(index == -1 ? Stroke.Length : index);
        }

        public string ReadUntil(char c) => ReadUntil(c.ToString());

        public StringReader ReadUntil(char c, Action<string> action)
        {
            action(ReadUntil(c));
            return this;
        }

        /// <summary>
        /// Runs the action when s occurs in the rest of the text; the reader stays where it is.
        /// </summary>
        public StringReader On(string s, Action<StringReader> action)
        {
            if (Rest.Contains(s))
                action(this);
            return this;
        }

        /// <summary>
        /// Skips spaces, then reads digits; null when there are none.
        /// </summary>
        public int? ReadInt()
        {
            SkipWhile(" #");
            int start = Position;
            while (!IsEnd && char.IsDigit(Stroke[Position]))
                Position++;
            return Position == start ? (int?)null : int.Parse(Stroke.Substring(start, Position - start), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the digits standing at the position, skipping nothing before them; null when
        /// none stand there. Moves past them when move is set.
        /// </summary>
        public int? ReadIntFromCurrent(bool move)
        {
            int end = Position;
            while (end < Stroke.Length && char.IsDigit(Stroke[end]))
                end++;
            if (end == Position)
                return null;
            var digits = Stroke.Substring(Position, end - Position);
            if (move)
                Position = end;
            return int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out var value) ? value : int.MaxValue;
        }

        public long ReadLong()
        {
            SkipWhile(" #");
            int start = Position;
            while (!IsEnd && char.IsDigit(Stroke[Position]))
                Position++;
            return long.Parse(Stroke.Substring(start, Position - start), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Skips spaces, brackets and currency signs, then reads a number with a dot for decimals
        /// and optional comma thousands separators. Throws when there is no number.
        /// </summary>
        public double ReadDouble()
        {
            SkipWhile(" ([$€£¥");
            int start = Position;
            while (!IsEnd && (char.IsDigit(Stroke[Position]) || Stroke[Position] == ',' && Position + 1 < Stroke.Length && char.IsDigit(Stroke[Position + 1]) ||
                              Stroke[Position] == '.' && Position + 1 < Stroke.Length && char.IsDigit(Stroke[Position + 1])))
                Position++;
            return double.Parse(Stroke.Substring(start, Position - start).Replace(",", ""), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Skips spaces, brackets and commas, then reads a card like "Ah"; null when the text there
        /// is not a card.
        /// </summary>
        public Card ReadCard()
        {
            SkipWhile(" [,");
            if (Position + 2 > Stroke.Length || Stroke[Position].ToCardRank() == 0 || Stroke[Position + 1].ToCardSuitOrNull() == null)
                return null;
            var card = new Card(Stroke.Substring(Position, 2));
            Position += 2;
            return card;
        }

        public override string ToString() => Stroke.Insert(System.Math.Min(Position, Stroke.Length), "|");

        private void SkipWhile(string chars)
        {
            while (!IsEnd && chars.IndexOf(Stroke[Position]) != -1)
                Position++;
        }
    }

    public static class StringParseExtensions
    {
        public static bool EndsWithInteger(this string s) => s.Length > 0 && char.IsDigit(s[s.Length - 1]);

        /// <summary>
        /// The text after the last occurrence of from; all of it when from doesn't occur.
        /// </summary>
        public static string FromLastToEnd(this string s, string from)
        {
            var index = s.LastIndexOf(from, System.StringComparison.Ordinal);
            return index == -1 ? s : s.Substring(index + from.Length);
        }
    }
}
