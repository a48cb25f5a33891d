/*
 * Matches a trigger string against characters fed one at a time and runs Action the first time the
 * whole string has been seen in sequence. StateLength counts how many characters have matched so
 * far. Once fired, the trigger returns false for every further character.
 */
using System;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// определяет находится ли StringReader в определённом состоянии
    /// </summary>
    public class StringReaderTrigger
    {
        public int StateLength;
        public string TriggerString;
        public char FirstChar;
        public bool _isInInitialState;

        private bool _triggered;

        public Action Action;

        /// <summary>
        /// Returns true only on the call that fires Action. With "ab" in the initial state, 'a'
        /// sets StateLength to 1, then 'b' makes it 2, which equals the length, so Action runs.
        /// </summary>
        public bool OnReaded(char c)
        {
            if (_isInInitialState)
            {
                if (FirstChar != c)
                    return false;

                if (_triggered)
                    return false;

                if (TriggerString.Length == 1)
                {
                    _triggered = true;
                    _isInInitialState = false;
                    Action();
                    return true;
                }

                StateLength++;
                _isInInitialState = false;
                return false;
            }

            if (_triggered)
                return false;

            // A mismatch restarts matching from the first character without comparing c again.
            if (TriggerString[StateLength] != c)
            {
                StateLength = 0;
                return false;
            }

            StateLength++;

            if (StateLength != TriggerString.Length)
            {
                _isInInitialState = false;
                return false;
            }

            _triggered = true;
            Action();
            return true;
        }

        /// <summary>
        /// Only the match count resets, and the fired flag stays, so a fired trigger cannot fire
        /// again.
        /// </summary>
        public void ClearState()
        {
            StateLength = 0;
        }
    }
}
