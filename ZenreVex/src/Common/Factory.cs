using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Creates and clones saved entities of one kind (through their repository).
    /// </summary>
    public class Factory<T> where T : MultiEntity
    {
        /// <summary>
        /// A new saved entity named after its kind.
        /// </summary>
        public T CreateObject()
        {
            var entity = System.Activator.CreateInstance<T>();
            entity.Name = "New " + typeof(T).Name;
            return entity.SaveEntity();
        }

        /// <summary>
        /// A copy of source under a new id and the given name, saved unless save is false.
        /// </summary>
        public T CloneObject(string name, T source, bool save = true)
        {
            var clone = source.CloneByProto();
            clone.Id = 0;
            clone.Name = name;
            return save ? clone.SaveEntity() : clone;
        }
    }
}
