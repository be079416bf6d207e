/*
 * Maps a Word range back to the association item it belongs to. FindMatchItem first calls Init,
 * which rebuilds a start-end lookup of user-inserted bookmarks when the document or item count has
 * changed, and tries an exact span hit. Failing that, it scans the bookmarks in the enclosing
 * top-level table, or in the range itself including title bookmarks. It then asks each matching
 * three-table item whether its span covers the range. Span objects are cached by item ID in
 * _matchCache until the next rebuild.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;

namespace WordVstoTest.WordVsto
{
    public class RangeHelper
    {
        private int _cacheEnd = 0;

        private int _cacheCount = 0;

        private string _cacheText = null;

        private AllAssociationViewModel _parent;

        private SpeedMatchUserAssociationRangeInfo _speedMatchUserAssociationRangeInfo = new SpeedMatchUserAssociationRangeInfo();

        private Dictionary<string, InsertAssociationRangeInfo> _matchCache = new Dictionary<string, InsertAssociationRangeInfo>();

        public RangeHelper(AllAssociationViewModel parent)
        {
            _parent = parent;
        }

       
        /// <summary>
        /// Each call reads the full document text to compare it with the cached copy. A rebuild
        /// drops the _matchCache entries and loads into the exact-span lookup only items that are
        /// neither from auditing nor of three-table type.
        /// </summary>
        public void Init()
        {
            var doc = Globals.ThisAddIn.Application.ActiveDocument;
            var end = doc.Range().End;
            var text = doc.Range().Text;
            // The cache is rebuilt when the document length, its text or the item count changes.
            if (_cacheEnd == end && _cacheCount == _parent.AllAssociation.Count() && string.Equals(_cacheText, text, StringComparison.Ordinal))
            {
                return;
            }
            List<UserAssociationRangeInfo> userMatchs = new List<UserAssociationRangeInfo>();
            _matchCache.Clear();
            _parent.AllAssociation.Where(x => !x.IsFromAuditing).ToList().ForEach(item =>
            {
                if (!item.IsThreeTableType)
                {
                    userMatchs.Add(new UserAssociationRangeInfo(item));
                }
            });            
            _speedMatchUserAssociationRangeInfo.Load(userMatchs);
            _cacheCount = _parent.AllAssociation.Count();

            _cacheEnd = end;
            _cacheText = text;
        }
        
        //匹配用户手插三表和三表中是否有其他关联项 已经确保只能是用户手插三表
        public List<InsertAssociationRangeInfo> GetAssociateIdByBookmarks(Bookmarks bookmarks, bool isCheckTitleBookmark = false)
        {
            // Bookmarks whose names start with embookmark are matched against an item's
            // BookMKName. With isCheckTitleBookmark, names starting with titleBMark are matched
            // against TitleBMarkName instead. All other bookmarks are skipped. Both prefix checks
            // ignore case.
            var result = new List<InsertAssociationRangeInfo>();
            foreach (Microsoft.Office.Interop.Word.Bookmark bookmark in bookmarks)
            {
                bool isNormal = true;
                if (string.IsNullOrEmpty(bookmark.Name) || !bookmark.Name.StartsWith("embookmark", StringComparison.OrdinalIgnoreCase))
                {
                    if (isCheckTitleBookmark && bookmark.Name.StartsWith("titleBMark", StringComparison.OrdinalIgnoreCase))
                    {
                        isNormal = false;
                    }
                    else
                    {
                        continue;
                    }
                }
                var checkfunc = new Func<AssociateEntityItem, bool>(z => z.BookMKName == bookmark.Name);
                if (!isNormal)
                {
                    checkfunc = new Func<AssociateEntityItem, bool>(z => z.TitleBMarkName == bookmark.Name);
                }
                // Only three-table items are searched, and the list is read from
                // Globals.ThisAddIn.Current, not from _parent.
                var item = Globals.ThisAddIn.Current.AllAssociationViewModel.AllAssociation.Where(x => x.IsThreeTableType).FirstOrDefault(checkfunc);
                if (item != null)
                {
                    // Span objects are reused by item ID until Init rebuilds, so a cached one
                    // keeps the spans computed when it was first built.
                    if (_matchCache.TryGetValue(item.ID, out var matchResult))
                    {
                        result.Add(matchResult);
                    }
                    else
                    {
                        matchResult = new InsertAssociationRangeInfo(item);
                        _matchCache.Add(item.ID, matchResult);
                        result.Add(matchResult);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when no stage matches or when the matched ID is not in
        /// _parent.AllAssociation.
        /// </summary>
        public AssociateEntityItem FindMatchItem(Microsoft.Office.Interop.Word.Range range)
        {
            string id;
            Init();
            bool isMatch = false;
            AssociateEntityItem result = null;
            int rangeStart = range.Start;
            int rangeEnd = range.End;
            // Exact lookup: a range of 120-180 hits only a user item whose bookmark spans exactly
            // 120-180.
            _speedMatchUserAssociationRangeInfo.TryGetValue(rangeStart, rangeEnd, out id);
            if (id != null && !string.IsNullOrEmpty(id))
            {
                isMatch = true;
            }
            if (!isMatch)
            {
                //匹配顶格三表
                var topTable = WordHelper.GetRangeTopTable(range, 1);
                // A range inside a level-1 top table is checked against that table's bookmarks,
                // without title bookmarks. A range outside any table is checked against its own
                // bookmarks, with title bookmarks included.
                if (topTable != null)
                {
                    var bookmarks = topTable.Range.Bookmarks;                    
                    var rangeAssotiates = GetAssociateIdByBookmarks(bookmarks);
                    // The first candidate, in bookmark order, whose IsMatch accepts the range
                    // wins.
                    id = rangeAssotiates.FirstOrDefault(x => x.IsMatch(rangeStart, rangeEnd))?.AssociationId;
                    if (id != null && !string.IsNullOrEmpty(id))
                    {
                        isMatch = true;
                    }
                }
                else
                {
                    //匹配的是不是 标题里的 对符合条件的书签进行匹配
                    var bookmarks = range.Bookmarks;
                    var rangeAssotiates = GetAssociateIdByBookmarks(bookmarks, true);
                    id = rangeAssotiates.FirstOrDefault(x => x.IsMatch(rangeStart, rangeEnd))?.AssociationId;
                    if (id != null && !string.IsNullOrEmpty(id))
                    {
                        isMatch = true;
                    }
                }
            }
            if (isMatch)
            {
                result = _parent.AllAssociation.FirstOrDefault(x => x.ID == id);
            }
            return result;
        }

    }
}
