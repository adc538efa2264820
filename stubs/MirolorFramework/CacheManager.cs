// Stand-in for MirolorFramework.CacheManager (the maker's framework can't be had): an in-memory cache with expiry.
using System;
using System.Collections.Concurrent;

namespace MirolorFramework.CacheManager
{
    public static class CacheLayer
    {
        private static readonly ConcurrentDictionary<string, Tuple<object, DateTime>> items = new ConcurrentDictionary<string, Tuple<object, DateTime>>();

        public static T Get<T>(string key)
        {
            if (items.TryGetValue(key, out var item))
            {
                if (item.Item2 > DateTime.Now && item.Item1 is T value) return value;
                items.TryRemove(key, out item);
            }
            return default(T);
        }

        public static void Add<T>(T value, string key, int minutes)
        {
            items[key] = Tuple.Create((object)value, DateTime.Now.AddMinutes(minutes));
        }

        public static void Clear(string key)
        {
            items.TryRemove(key, out _);
        }
    }

    // Named only by using-aliases in SiparisBL; nothing is used from them.
    public class VarSabits { }
    public class VarDefaultValues { }
    public class VarMessages { }
    public class VarParameters { }
    public class VarPlugins { }
    public class VarMenus { }
}
