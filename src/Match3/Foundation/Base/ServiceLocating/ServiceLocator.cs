using System;
using System.Collections.Generic;

namespace Match3.Foundation.Base.ServiceLocating
{
    /// <summary>
    /// Holds the game's services by type; the start registers them, their users find them.
    /// </summary>
    public static class ServiceLocator
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            services[typeof(T)] = service;
        }

        public static T Find<T>()
        {
            return services.TryGetValue(typeof(T), out var service) ? (T)service : default(T);
        }
    }
}
