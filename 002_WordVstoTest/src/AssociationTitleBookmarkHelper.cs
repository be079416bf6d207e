/*
 * Keeps a two-way map between association ids and title bookmark names. IDTitleBookmarks is the
 * stored id-to-name table, and TitleKeys is a reverse name-to-id table built from it on first use
 * and then kept in step by AddLink.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace WordVstoTest
{
    public class AssociationTitleBookmarkHelper
    {
        private Dictionary<string, string> _titleKeys;
        public Dictionary<string, string> IDTitleBookmarks { get; set; }
        public AssociationTitleBookmarkHelper()
        {
            this.IDTitleBookmarks = new Dictionary<string, string>();
        }

        /// <summary>
        /// JsonIgnore keeps this derived reverse table out of serialized data; it is rebuilt lazily
        /// from IDTitleBookmarks.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> TitleKeys
        {
            get
            {
                if (_titleKeys == null)
                {
                    // When two ids share the same title bookmark name, the later id is kept.
                    _titleKeys = IDTitleBookmarks.GroupBy(u => u.Value).ToDictionary(g => g.Key, g => g.Last().Key);
                }
                return _titleKeys;
            }
        }

        public void AddLink(string id, string titleBookmark)
        {
            // If either the id or the name is already known, both tables are overwritten by
            // indexer assignment, which avoids the duplicate-key exception that Add would throw.
            if (IDTitleBookmarks.ContainsKey(id) || TitleKeys.ContainsKey(titleBookmark))
            {
                IDTitleBookmarks[id] = titleBookmark;
                TitleKeys[titleBookmark] = id;
            }
            else
            {
                IDTitleBookmarks.Add(id, titleBookmark);
                TitleKeys.Add(titleBookmark, id);
            }

        }

        public string this[string index]
        {
            get
            {
                if (IDTitleBookmarks.TryGetValue(index, out string value))
                {
                    return value;
                }

                // A missing id gives an empty string, never null, and GetAssociationId does the
                // same for unknown names.
                return "";
            }
        }

        public string GetAssociationId(string bookmarkName)
        {
            if (TitleKeys.TryGetValue(bookmarkName, out string id))
            {
                return id;
            }

            return "";
        }
    }
}
