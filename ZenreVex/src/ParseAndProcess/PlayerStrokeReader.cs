/*
 * Wraps a string reader together with the player a line belongs to. Each step reads a value and
 * stores it on the player or on the reader's hand result, then returns the same instance. This
 * lets parsers chain skips, moves and reads in the order the text appears, all sharing one reader
 * position.
 */
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;
using System;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerStrokeReader
    {
        public readonly PlayerParsedData Player;

        private readonly StringReader _reader;
        public StringReader Reader => _reader;

        public PlayerStrokeReader(PlayerParsedData player, StringReader reader)
        {
            Player = player;
            _reader = reader;
        }

        public PlayerStrokeReader Skip(int count)
        {
            _reader.Skip(count);
            return this;
        }
        /// <summary>
        /// The callback receives the parsed value, so the caller can store it anywhere without
        /// breaking the chain.
        /// </summary>
        public PlayerStrokeReader ReadDouble(Action<double> action)
        {
            action(_reader.ReadDouble());
            return this;
        }

        public PlayerStrokeReader ReadCard(Action<Card> action)
        {
            action(_reader.ReadCard());
            return this;
        }

        public PlayerStrokeReader MoveAfter(string s)
        {
            _reader.SkipAfter(s);
            return this;
        }


        /// <summary>
        /// Adds rather than assigns, so pots won on separate lines sum: 12.5 then 3 adds 15.5 to
        /// any earlier value.
        /// </summary>
        public PlayerStrokeReader ReadPotWonAtSdAfter(string s)
        {
            Player.PotWonAtSd += MoveAfter(s).Reader.ReadDouble();
            return this;
        }

        public PlayerStrokeReader ReadPotWonAtSd()
        {
            Player.PotWonAtSd += _reader.ReadDouble();
            return this;
        }

        /// <summary>
        /// The amount goes to the hand-wide result and is overwritten by a later call. The posting
        /// flag is set only on this player.
        /// </summary>
        public PlayerStrokeReader ReadBBAmount()
        {
            _reader.HandParseResult.BBAmount = _reader.ReadDouble();
            Player.PostedBigBlind = true;
            return this;
        }

        public PlayerStrokeReader ReadSBAmount()
        {
            _reader.HandParseResult.SBAmount = _reader.ReadDouble();
            Player.PostedSmallBlind = true;
            return this;
        }
        /// <summary>
        /// The ante is stored hand-wide and overwritten on each call. No player flag is set.
        /// </summary>
        public PlayerStrokeReader ReadAnte()
        {
            _reader.HandParseResult.Ante = _reader.ReadDouble();
            return this;
        }

        public PlayerStrokeReader ReadReturnedBet()
        {
            Player.ReturnedBet = _reader.ReadDouble();
            return this;
        }

        /// <summary>
        /// Reading a place also marks the player as having left the tournament.
        /// </summary>
        public PlayerStrokeReader ReadTournamentPlace()
        {
            Player.TournamentInfo.Place = _reader.ReadInt();
            Player.TournamentInfo.LeftTournament = true;
            return this;
        }

        public PlayerStrokeReader ReadPrize()
        {
            Player.TournamentInfo.AddPrize(_reader.ReadDouble());
            return this;
        }

        public PlayerStrokeReader ReadBounty()
        {
            Player.TournamentInfo.AddBounty(_reader.ReadDouble());
            return this;
        }

        public override string ToString()
        {
            return _reader.ToString();
        }
    }
}
