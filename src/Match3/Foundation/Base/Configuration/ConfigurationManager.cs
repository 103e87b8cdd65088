using System;
using System.Collections.Generic;

namespace Match3.Foundation.Base.Configuration
{
    /// <summary>
    /// Hands each entity that asks to be configured to the configurers registered for its type.
    /// </summary>
    public class ConfigurationManager
    {
        private readonly Dictionary<Type, List<object>> configurers = new Dictionary<Type, List<object>>();

        public void Register<T>(Configurer<T> configurer)
        {
            if (!configurers.TryGetValue(typeof(T), out var list))
                configurers[typeof(T)] = list = new List<object>();
            list.Add(configurer);
        }

        public void Configure<T>(T entity)
        {
            if (configurers.TryGetValue(typeof(T), out var list))
                foreach (Configurer<T> configurer in list)
                    configurer.Configure(entity);
        }
    }
}
