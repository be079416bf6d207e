/*
 * Sort key for a block entry that orders entries on the same level by Data, then by block code, in
 * the direction set by Mode. Level, BlockCode and PBlockCode come from BlockEntityBase, and
 * ToString prints all four values for logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalveTor.Data.Define;

namespace CalveTor.Data.DataCore.Analysis.Entity
{
    public class BlockSortEntity<T> : BlockEntityBase, IComparable<BlockSortEntity<T>>
    {
        private CommonEnumerators.SortMode _sortMode;
        public CommonEnumerators.SortMode Mode
        {
            get { return _sortMode; }
            set { _sortMode = value; }
        }

        private T _data;
        /// <summary>
        /// 排序数据
        /// </summary>
        public T Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// 排序规则 同级比较数据，数据相等时比较板块代码
        /// </summary>
        public int CompareTo(BlockSortEntity<T> other)
        {
            // Any comparer exception is caught, and the pair then counts as equal.
            try
            {
                T thisD = this.Data;
                T otherD = other.Data;
                // For Desc the operands are swapped, so the same ascending comparer yields
                // reversed order: Data 5 against 3 gives a positive result in Asc and a negative
                // one in Desc, so 5 sorts first.
                if (Mode == CommonEnumerators.SortMode.Desc)
                {
                    thisD = other.Data;
                    otherD = this.Data;
                }
                // Entries on different levels always compare as 0, so this comparison never orders
                // entries across levels.
                if (other.Level == this.Level)
                {
                    // Comparer.Default uses the values' IComparable, sorts null before any value,
                    // and throws ArgumentException when neither value is comparable.
                    int result = Comparer.Default.Compare(thisD, otherD);
                    if (result == 0)
                    {
                        string thisC = this.BlockCode;
                        string otherC = other.BlockCode;
                        if (Mode == CommonEnumerators.SortMode.Desc)
                        {
                            thisC = other.BlockCode;
                            otherC = this.BlockCode;
                        }
                        // The block code tie-break is swapped for Desc too, and string.Compare
                        // here is culture-sensitive.
                        result = string.Compare(thisC, otherC);
                    }
                    return result;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        public override string ToString()
        {
            return string.Format("Level={0}, BlockCode={1}, PBlockCode={2}, Data={3}", base.Level, base.BlockCode, base.PBlockCode, this.Data);
        }
    }
}
