// Stand-in for the host's Dynamicweb.Caching namespace: hands on to System.Runtime.Caching,
// where file dependencies become a HostFileChangeMonitor.
using System.Collections.Generic;
using System.Runtime.Caching;

namespace Dynamicweb.Caching
{
    public class CacheItemPolicy
    {
        /// <summary>
        /// The entry is dropped when one of these files changes.
        /// </summary>
        public IList<string> FileDependencies { get; set; }
    }

    public class Cache
    {
        public static Cache Current { get; } = new Cache();

        private readonly MemoryCache cache = new MemoryCache("Dynamicweb.Caching");

        public bool TryGet<T>(string key, out T value)
        {
            if (cache.Get(key) is T cached)
            {
                value = cached;
                return true;
            }

            value = default;
            return false;
        }

        public void Set(string key, object value, CacheItemPolicy policy)
        {
            System.Runtime.Caching.CacheItemPolicy itemPolicy = new System.Runtime.Caching.CacheItemPolicy();
            if (policy.FileDependencies != null)
            {
                itemPolicy.ChangeMonitors.Add(new HostFileChangeMonitor(policy.FileDependencies));
            }

            cache.Set(key, value, itemPolicy);
        }
    }
}
