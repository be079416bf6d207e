using System;
using System.Linq;
using Microsoft.Office.Interop.Word;

namespace WordVstoTest
{
    public partial class TitleBookRangeInfo
    {
        /// <summary>
        /// Puts the title bookmark on the pasted copy of the title, at the offsets measured back
        /// from the end of the copied range: a new bookmark when the copied one still exists, else
        /// the one the paste brought back.
        /// </summary>
        public override Bookmark PasteBookMark(Range range)
        {
            if (!IsNeedCreateBookMark)
            {
                var pasted = range.Document.Bookmarks.Cast<Bookmark>().FirstOrDefault(x => x.Name == BookMKName);
                if (pasted != null)
                {
                    return pasted;
                }
            }
            int start = Math.Max(range.Start, range.End - BookMarkRangeStartOffSet);
            int end = Math.Max(start, range.End - BookMarkRangeEndOffSet);
            var bookMarkRange = range.Document.Range(start, end);
            return bookMarkRange.Bookmarks.Add(NameKey + DateTime.Now.Ticks, bookMarkRange);
        }
    }

    public partial class AssociationRangeInfo
    {
        /// <summary>
        /// Puts the association bookmark on the pasted content and registers the copied
        /// association on it: a new bookmark when the copied one still exists (copy), else the one
        /// the paste brought back (cut).
        /// </summary>
        public override Bookmark PasteBookMark(Range range)
        {
            Bookmark bookmark = null;
            if (!IsNeedCreateBookMark)
            {
                bookmark = range.Document.Bookmarks.Cast<Bookmark>().FirstOrDefault(x => x.Name == BookMKName);
            }
            if (bookmark == null)
            {
                int start = Math.Max(range.Start, range.End - BookMarkRangeStartOffSet);
                int end = Math.Max(start, range.End - BookMarkRangeEndOffSet);
                var bookMarkRange = range.Document.Range(start, end);
                bookmark = bookMarkRange.Bookmarks.Add("embookmark" + DateTime.Now.Ticks, bookMarkRange);
            }
            PasteAssociation(bookmark, bookmark.Range, range);
            return bookmark;
        }
    }
}
