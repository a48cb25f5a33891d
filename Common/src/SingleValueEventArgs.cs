/*
 * Event arguments carrying one value of type T, which stays settable after construction.
 */
using System;

namespace Common
{
    public class SingleValueEventArgs<T> : EventArgs
    {
        private T _NewValue;
        public T NewValue
        {
            get { return this._NewValue; }
            set { this._NewValue = value; }
        }

        public SingleValueEventArgs(T newValue)
            : base()
        {
            this.NewValue = newValue;
        }
    }
}
