/*
 * Keeps a process-wide registry that maps a service type to one instance, reached through the
 * static Instance. Add and Get share one static lock, so registration and lookup from different
 * threads never touch the dictionary at the same time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace CodeStash.Addin.Core
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    public sealed class ServiceContainer
    {
        private static ServiceContainer instance = new ServiceContainer();
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        private static readonly object SyncLock = new object();

        public static ServiceContainer Instance
        {
            get
            {
                return instance;
            }
        }


        public void Add<TService>(TService service) where TService : class
        {
            lock (SyncLock)
            {
                // The key is the generic type argument, not the runtime type, so a later Add for
                // the same type replaces the earlier entry.
                services[typeof(TService)] = service;
            }
        }

        public TService Get<TService>() where TService : class
        {
            lock (SyncLock)
            {
                object service;
                if (this.services.TryGetValue(typeof(TService), out service))
                {
                    return service as TService;
                }

                // Returns null when nothing is registered for the type.
                return default(TService);
            }
        }
    }
}
