using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientServerCommon;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// The saved entities of one kind, loaded from their folder (locked files decrypted; a file that
    /// can't be read is logged and left out) and saved back as protobuf files.
    /// </summary>
    public class Repository<T> where T : MultiEntity
    {
        public List<T> ListObjects = new List<T>();

        public Repository<T> Load()
        {
            var dir = PathsProvider.GetAbsoluteDir<T>();
            ListObjects.Clear();
            if (!Directory.Exists(dir))
                return this;

            foreach (var path in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                try
                {
                    byte[] bytes;
                    if (path.EndsWith(PathsProvider.GetExtension<T>()))
                        bytes = File.ReadAllBytes(path);
                    else if (path.EndsWith(PathsProvider.GetExtensionLocked<T>()))
                        bytes = SymmetricCryptHelper.Decrypt(File.ReadAllBytes(path), PacksProvider.Key, PacksProvider.IV);
                    else
                        continue;

                    var entity = (T)Serializer.Deserialize<MultiEntity>(new MemoryStream(bytes));
                    entity.PathDirectory = Path.GetDirectoryName(path);
                    ListObjects.Add(entity);
                }
                catch (Exception e)
                {
                    LogSessions.Main.LogException("Can't read " + path, e);
                }
            }

            return this;
        }

        public T GetByName(string name)
        {
            return ListObjects.FirstOrDefault(x => x.Name == name);
        }

        public T FindOrThrow(string name)
        {
            return GetByName(name) ?? throw new KeyNotFoundException($"{typeof(T).Name} \"{name}\" not found");
        }

        /// <summary>
        /// Writes the entity into its folder, giving a new one the next free id, and publishes
        /// MultiEntitySaved.
        /// </summary>
        public T Save(T entity)
        {
            if (entity.Id == 0)
                entity.Id = ListObjects.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
            entity.PathDirectory = entity.PathDirectory ?? PathsProvider.GetAbsoluteDir<T>();
            Directory.CreateDirectory(entity.PathDirectory);
            using (var file = File.Create(Path.Combine(entity.PathDirectory, entity.GetFileName())))
                Serializer.Serialize<MultiEntity>(file, entity);
            if (!ListObjects.Contains(entity))
                ListObjects.Add(entity);
            global::Common.Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Publish(entity);
            return entity;
        }

        /// <summary>
        /// Saves a copy of source in place of target (under target's id and folder).
        /// </summary>
        public T Overwrite(T source, T target)
        {
            var copy = global::Common.ProtoHelper.CloneByProto(source);
            copy.Id = target.Id;
            copy.PathDirectory = target.PathDirectory;
            ListObjects[ListObjects.IndexOf(target)] = copy;
            return Save(copy);
        }

        public void Remove(T entity)
        {
            ListObjects.Remove(entity);
        }
    }
}
