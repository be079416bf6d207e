/*
 * Span objects that decide whether a document range belongs to an association item.
 * UserAssociationRangeInfo accepts only an exact start and end, and
 * SpeedMatchUserAssociationRangeInfo indexes those spans for direct lookup.
 * InsertAssociationRangeInfo accepts any range inside its span, or defers to a table check from
 * WordHelper.
 */
using Microsoft.Office.Interop.Word;
using System.Collections.Generic;
using System.Linq;
using WordVstoTest.Unities;
using _Range = Microsoft.Office.Interop.Word.Range;

namespace WordVstoTest.WordVsto
{
    public abstract class AssociationRangeInfoBase
    {
        //主要是起始和结束位置 + 关联项ID 因为匹配项内部有若干范围书签
        public int RangeStart;
        public int RangeEnd;
        public string AssociationId;

        public abstract bool IsMatch(int start, int end);
    }

    /// <summary>
    /// 针对用户手插的三级书签类型
    /// </summary>
    public class UserAssociationRangeInfo : AssociationRangeInfoBase
    {
        public UserAssociationRangeInfo(AssociateEntityItem item)
        {
            // Positions are copied when the object is built and go stale if the document is
            // edited; RangeHelper.Init rebuilds them only when the length, text or count changes.
            RangeStart = item.BMark.Range.Start;
            RangeEnd = item.BMark.Range.End;
            AssociationId = item.ID;
        }

        public override bool IsMatch(int start, int end)
        {
            if (start == RangeStart && end == RangeEnd)
            {
                return true;
            }
            return false;
        }
    }

    public class InsertAssociationRangeInfo : AssociationRangeInfoBase
    {
        private WordHelper.IMatchCheck _matchCheck;

        /// <summary>
        /// When GetRangeTopFirstFieldTable returns a check, RangeStart and RangeEnd stay 0 and
        /// IsMatch defers to that check. Otherwise the span runs from the title bookmark's start,
        /// when there is one, to the item bookmark's end.
        /// </summary>
        public InsertAssociationRangeInfo(AssociateEntityItem item)
        {
            _Range titleBMark = item.TitleBMark?.Range;
            _Range range = item.BMark.Range;
            _matchCheck = WordHelper.GetRangeTopFirstFieldTable(range, true);
            if (_matchCheck == null)
            {
                RangeStart = titleBMark == null ? range.Start : titleBMark.Start;
                RangeEnd = range.End;
            }            
            AssociationId = item.ID;
        }

        /// <summary>
        /// Both ends are inclusive: with a title at 100 and a bookmark ending at 300, the range
        /// 150-200 matches and 90-200 does not.
        /// </summary>
        public override bool IsMatch(int start, int end)
        {
            if (_matchCheck == null)
            {
                if (start>= RangeStart && end <= RangeEnd)
                {
                    return true;
                }
                return false;
            }
            return _matchCheck.IsMatch(start,end);
        }
    }

    /// <summary>
    /// 速配
    /// </summary>
    public class SpeedMatchUserAssociationRangeInfo
    {
        private Dictionary<string, string> _dic = new Dictionary<string, string>();

        /// <summary>
        /// Replaces the whole map. Items with identical spans share one key, and the first item in
        /// the list keeps it.
        /// </summary>
        public void Load(List<UserAssociationRangeInfo> userInfos)
        {
            _dic = userInfos.ToLookup(x => $"{x.RangeStart}-{x.RangeEnd}", u => u.AssociationId)
                .ToDictionary(x => x.Key, u => u.FirstOrDefault());
        }

        /// <summary>
        /// Builds the same start-end key format as Load, such as 120-180.
        /// </summary>
        public bool TryGetValue(int rangeStart, int rangeEnd, out string id)
        {
            string key = $"{rangeStart}-{rangeEnd}";
            return _dic.TryGetValue(key, out id);
        }
    }
}
