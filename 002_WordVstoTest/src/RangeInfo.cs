/*
 * Records where a bookmark lies inside a copied range, as offsets counted back from the range end.
 * It also looks up whether a bookmark with the stored name is already present in the active Word
 * document.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Linq;
using WordVstoTest.Unities;

namespace WordVstoTest
{
    public abstract class RangeInfo
    {
        public string AssociationId { get; set; }

        // 书签相对于选中范围的偏移量

        public int BookMarkRangeStartOffSet { get; set; }

        public int BookMarkRangeEndOffSet { get; set; }

        public string BookMKName { get; set; }

        protected bool IsNeedCreateBookMark = true;

        public string AssociateEntityItemName { get; set; }

        public abstract Bookmark PasteBookMark(Range range);


        /// <summary>
        /// 预检查书签是否已存在，并设置是否需要创建书签
        /// </summary>
        public void PreCheckNeedCreateBookMark()
        {
            if (Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(BookMKName))
            {
                // IsNeedCreateBookMark ends up true when the named bookmark is present and false
                // when it is absent.
                IsNeedCreateBookMark = true;
                return;
            }

            IsNeedCreateBookMark = false;
            return;
        }
    }

    public partial class TitleBookRangeInfo : RangeInfo
    {
        public const string NameKey = "titleBMark";

        public void InitRangeInfo(int rangeStart, int rangeEnd, Bookmark bookmark)
        {
            this.BookMKName = bookmark.Name;
            // Both offsets are counted back from rangeEnd. For range 10..50 and bookmark 20..40,
            // the end offset is 50-40 = 10 and the start offset is min(30, 40) = 30. A bookmark
            // ending past rangeEnd gets an end offset of 0, and one starting before rangeStart has
            // its start offset capped at the range length.
            var endDiff = rangeEnd - bookmark.End;
            BookMarkRangeEndOffSet = endDiff < 0 ? 0 : endDiff;
            // startIndex
            var startDif = Math.Min(rangeEnd - bookmark.Start, rangeEnd - rangeStart);
            BookMarkRangeStartOffSet = startDif;
        }

    }
}
