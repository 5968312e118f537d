/*
 * Process-wide registry holding one service instance per type, looked up by the generic type
 * argument rather than the instance's runtime type.
 */
using System.Collections.Concurrent;

namespace BrailleAndTextViewer.Services
{
    // https://stackoverflow.com/questions/26689891/why-use-servicelocator-pattern-in-wpf-instead-of-dependency-injection
    // Note that there are issues with this pattern.
    public static class ServiceLocator
    {
        private static readonly ConcurrentDictionary<Type, object> services = new ConcurrentDictionary<Type, object>();

        public static T Get<T>()
        {
            T result = default;

            // Returns default, which is null for interfaces, when nothing is registered under T.
            // Callers must check for that.
            if (services.TryGetValue(typeof(T), out object item))
            {
                result = (T)item;
            }

            return result;
        }

        public static void Register<T>(T service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            // TryAdd keeps the first registration. A second Register for the same T is silently
            // ignored.
            services.TryAdd(typeof(T), service);
        }

        public static bool Unregister<T>()
        {
            // Returns false when nothing was registered under T.
            return services.TryRemove(typeof(T), out _);
        }
    }
}
