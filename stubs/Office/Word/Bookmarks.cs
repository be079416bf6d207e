// Stand-in for Word's Bookmarks and Bookmark (Microsoft.Office.Interop.Word): named live ranges of
// a document; a document's collection holds them all, a range's collection the ones inside it.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class Bookmarks : Items<Bookmark>
    {
        readonly Document _doc;
        readonly List<Bookmark> _all;
        readonly int _start = -1, _end = -1;

        internal Bookmarks(Document doc)
        {
            _doc = doc;
            _all = new List<Bookmark>();
        }

        internal Bookmarks(Document doc, int start, int end)
        {
            _doc = doc;
            _all = doc.Bookmarks._all;
            _start = start;
            _end = end;
        }

        internal override List<Bookmark> List => _all.Where(b => _start < 0 || b.Start >= _start && b.End <= _end).OrderBy(b => b.Start).ToList();
        internal override Bookmark Named(string name) => Find(name) ?? base.Named(name);

        public bool Exists(string Name) => Find(Name) != null;

        internal List<Bookmark> All => _all;

        internal Bookmark Find(string name) => _all.FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds (or moves) a bookmark over the given range, or over the range of this collection.</summary>
        public Bookmark Add(string Name, object Range = null)
        {
            if (string.IsNullOrEmpty(Name) || !char.IsLetter(Name[0]) || Name.Any(c => !char.IsLetterOrDigit(c) && c != '_'))
                throw new System.Runtime.InteropServices.COMException("Bad bookmark name.");
            var r = Range as Range;
            int s = r != null ? r.Start : Math.Max(_start, 0);
            int e = r != null ? r.End : (_end < 0 ? s : _end);
            var old = Find(Name);
            if (old != null) _all.Remove(old);
            var bm = new Bookmark(this, Name, new Range(_doc, s, e));
            _all.Add(bm);
            return bm;
        }

        internal void Remove(Bookmark bm) => _all.Remove(bm);
    }

    // Like the COM object it stands for, it shows serializers no members (it is written as {}).
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class Bookmark
    {
        readonly Bookmarks _owner;
        internal Bookmark(Bookmarks owner, string name, Range range)
        {
            _owner = owner;
            Name = name;
            _live = range;
        }

        readonly Range _live;
        public string Name { get; }
        public Range Range => new Range(_live.Document, _live.start, _live.end);
        public int Start { get => _live.Start; set => _live.Start = value; }
        public int End { get => _live.End; set => _live.End = value; }
        public void Delete() => _owner.Remove(this);
        public void Select() => Range.Select();
    }
}
