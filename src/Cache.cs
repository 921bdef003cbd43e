/*
 * Keeps one process-wide in-memory store holding at most one object per type, keyed by the
 * lowercased full type name. Add and Get share one lock around each cache access; the class also
 * reports the current process's working set.
 */
using Microsoft.Extensions.Caching.Memory;
using System;

namespace com.galnotia.sw.core.system {

    /// <summary>
    /// Singleton implementation of the Application's Microsoft.IMemoryCache
    /// </summary>
    public sealed class Cache : BaseClass {

        private readonly IMemoryCache _cache;

        private Cache() {
            _cache = new MemoryCache(new MemoryCacheOptions());
        }

        /// <summary>
        /// The thread-safe Lazy builds a single Cache even if Keys is first read from several
        /// threads at once.
        /// </summary>
        private static readonly Lazy<Cache> _keys = new Lazy<Cache>(() => new Cache(), true);
        public static Cache Keys { get => _keys.Value; }

        private readonly object _lockObject = new object();

        public void Add<T>(T data)
            where T : class {

            lock (this._lockObject) {
                // Use the type's full name to avoid key collisions
                // between different objects
                string key = typeof(T).FullName.ToLowerInvariant();
                // Set replaces any earlier entry for the same type, and no expiration is given.
                this._cache.Set<T>(key, data);
            }
        }

        public T Get<T>()
            where T : class {

            lock (this._lockObject) {
                // Attempt to get the value
                string key = typeof(T).FullName.ToLowerInvariant();
                // Yields null when nothing has been added for T.
                return this._cache.Get<T>(key);
            }
        }

        public long PhysicalMemoryLimit() {
            lock (this._lockObject) {
                // Reads the working set in bytes fresh on each call.
                using (System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess()) return process.WorkingSet64;
            }
        }
    }
}
