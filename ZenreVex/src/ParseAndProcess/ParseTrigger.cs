using System;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Триггер. У него есть два свойства: 
    ///  1) Метод, который определяет нужно ли выполнить свойство, которое сейчас есть в триггере
    ///  2) Само действие. +Триггер следит за тем, вызывался ли он уже
    /// </summary>
    public class ParseTrigger : IParseTrigger
    {
        private readonly Func<bool> _check;
        private readonly Action _onTriggered;
        private bool _alreadTriggered;

        public ParseTrigger(Func<bool> check, Action onTriggered)
        {
            _check = check;
            _onTriggered = onTriggered;
        }

        /// <summary>
        /// Runs the action at most once: after the first true check, further calls return false
        /// without evaluating the condition.
        /// </summary>
        public bool Check()
        {
            if (_alreadTriggered)
                return false;

            if (_check())
            {
                _alreadTriggered = true;
                _onTriggered();
                return true;
            }

            return false;
        }
    }
}
