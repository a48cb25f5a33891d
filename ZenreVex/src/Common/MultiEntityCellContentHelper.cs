using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits or clones the entity a cell shows, by its id.
    /// </summary>
    public class MultiEntityCellContentHelper<T> where T : MultiEntity
    {
        /// <summary>
        /// Saves a copy of the entity and opens it in the editor; null when the id has no entity.
        /// </summary>
        public T CloneExecute(int entityId)
        {
            var entity = entityId.GetEntity<T>();
            if (entity == null)
                return null;
            var clone = Workflow.GetOrThrow<Factory<T>>().CloneObject(entity.Name + " (copy)", entity);
            Workflow.GetOrThrow<IMultiEntityEditorService<T>>().ShowEditor(clone);
            return clone;
        }

        public void EditExecute(int entityId)
        {
            var entity = entityId.GetEntity<T>();
            if (entity != null)
                Workflow.GetOrThrow<IMultiEntityEditorService<T>>().ShowEditor(entity);
        }
    }
}
