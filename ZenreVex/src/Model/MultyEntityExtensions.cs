using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Looks saved entities up by id in their repository, and names and saves their files.
    /// </summary>
    public static class MultyEntityExtensions
    {
        public static T GetEntity<T>(this int id) where T : MultiEntity
        {
            return global::Common.Workflow.Get<Repository<T>>()?.ListObjects.FirstOrDefault(x => x.Id == id);
        }

        public static T GetEntityOrThrow<T>(this int id) where T : MultiEntity
        {
            return id.GetEntity<T>() ?? throw new KeyNotFoundException($"{typeof(T).Name} with id {id} not found");
        }

        public static bool IsValidEntityId<T>(this int id) where T : MultiEntity
        {
            return id != 0 && id.GetEntity<T>() != null;
        }

        /// <summary>
        /// The id of a filter group kept as a short id in diagram data.
        /// </summary>
        public static int GetFilterGroupLongId(this ushort shortId)
        {
            return shortId;
        }

        public static Filter GetFilter(this int id)
        {
            return id.GetEntity<Filter>();
        }

        /// <summary>
        /// The entities of the ids, skipping ids without an entity.
        /// </summary>
        public static IEnumerable<T> GetEntities<T>(this IEnumerable<int> ids) where T : MultiEntity
        {
            return ids.Select(x => x.GetEntity<T>()).Where(x => x != null);
        }

        public static IEnumerable<Filter> GetFilters(this IEnumerable<int> ids)
        {
            return ids.Select(GetFilter);
        }

        public static string GetFileName(this MultiEntity entity)
        {
            return entity.Id + PathsProvider.GetExtension(entity.GetType());
        }

        public static T SaveEntity<T>(this T entity) where T : MultiEntity
        {
            return global::Common.Workflow.GetOrThrow<Repository<T>>().Save(entity);
        }
    }
}
