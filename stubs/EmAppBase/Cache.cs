// Stand-in for the terminal's EmAppBase helpers: a keyed cache with sliding expiry
// (DictionaryCache, CacheOptions) and an XML list reader (XmlHelper).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace EmAppBase
{
    public class CacheOptions
    {
        public TimeSpan Sliding { get; private set; }

        public static CacheOptions SlidingExpiration(TimeSpan span)
        {
            return new CacheOptions { Sliding = span };
        }
    }

    /// <summary>One cache shared by every instance, as the host's is.</summary>
    public class DictionaryCache
    {
        private class Entry
        {
            public object Value;
            public CacheOptions Options;
            public DateTime LastUse;
        }

        private static readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

        public object Get(string key)
        {
            lock (entries)
            {
                Entry entry;
                if (!entries.TryGetValue(key, out entry)) return null;
                if (entry.Options != null && DateTime.Now - entry.LastUse > entry.Options.Sliding)
                {
                    entries.Remove(key);
                    return null;
                }
                entry.LastUse = DateTime.Now;
                return entry.Value;
            }
        }

        public void Set(string key, object value, CacheOptions options)
        {
            lock (entries) entries[key] = new Entry { Value = value, Options = options, LastUse = DateTime.Now };
        }
    }

    public static class XmlHelper<T>
    {
        /// <summary>Reads a file whose root element holds one element per T; an empty list when there is no file.</summary>
        public static List<T> XmlToEntityListByPath(string path)
        {
            var list = new List<T>();
            if (!File.Exists(path)) return list;
            foreach (XElement item in XDocument.Load(path).Root.Elements())
            {
                var serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(item.Name.LocalName));
                using (var reader = item.CreateReader())
                    list.Add((T)serializer.Deserialize(reader));
            }
            return list;
        }
    }
}
