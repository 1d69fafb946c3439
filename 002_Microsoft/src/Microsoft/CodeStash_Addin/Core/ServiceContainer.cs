/*
 * Keeps one process-wide map from a service type to a single instance, so code can register an
 * implementation with Add and later fetch it with Get. Both methods take the same static lock, so
 * they can be called from different threads.
 */
namespace Microsoft.CodeStash_Addin.Core
{
    using System;
    using System.Collections.Generic;

    public sealed class ServiceContainer
    {
        static ServiceContainer instance = new ServiceContainer();

        public static ServiceContainer Instance
        {
            get
            {
                return instance;
            }
        }

        static readonly object SyncLock = new object();
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void Add<TService>(TService service) where TService : class
        {
            lock (SyncLock)
            {
                // The key is the generic argument, not the runtime type, so Get must use the same
                // type that Add used; a second Add for that type replaces the first.
                services[typeof(TService)] = service;
            }
        }

        public TService Get<TService>() where TService : class
        {
            object value;

            lock (SyncLock)
            {
                if (services.TryGetValue(typeof(TService), out value))
                {
                    return value as TService;
                }

                return null;
            }
        }
    }
}
