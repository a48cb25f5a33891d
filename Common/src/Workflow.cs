using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// Application-wide registry of shared service instances, keyed by type, and the event aggregator.
    /// </summary>
    public static class Workflow
    {
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static IEventAggregator EventAggregator { get; set; } = new EventAggregator();

        /// <summary>
        /// Registers the instance under T; a later registration under the same type replaces it.
        /// </summary>
        public static void RegisterInstance<T>(T instance)
        {
            lock (Instances)
                Instances[typeof(T)] = instance;
        }

        /// <summary>
        /// The instance registered under T, or default when none is.
        /// </summary>
        public static T Get<T>()
        {
            lock (Instances)
                return Instances.TryGetValue(typeof(T), out var instance) ? (T)instance : default(T);
        }

        public static T GetOrThrow<T>()
        {
            lock (Instances)
            {
                if (Instances.TryGetValue(typeof(T), out var instance))
                    return (T)instance;
            }
            throw new InvalidOperationException(typeof(T).FullName + " is not registered");
        }
    }
}
