/*
 * Event data pairing an object with its clone; unlike SingleValueEventArgs it does not derive from
 * EventArgs.
 */
namespace Common
{
    public class ClonedEventArgs<T>
    {
        public T ObjectToClone;
        public T Clon;

        public ClonedEventArgs(T objectToClone, T clon)
        {
            this.ObjectToClone = objectToClone;
            this.Clon = clon;
        }
    }
}
