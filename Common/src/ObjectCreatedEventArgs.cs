/*
 * Event data for a newly created object, with IsCloned telling whether it was made by cloning.
 */
namespace Common
{
    public class ObjectCreatedEventArgs<T>
    {
        public T CreatedObject;
        public bool IsCloned;

        public ObjectCreatedEventArgs(T newObj, bool isCloned)
        {
            this.CreatedObject = newObj;
            this.IsCloned = isCloned;
        }
    }
}
