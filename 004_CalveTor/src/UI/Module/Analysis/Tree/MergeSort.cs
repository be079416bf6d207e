/*
 * Sorts a list with a recursive merge sort, ordering items by an integer read through reflection
 * from a property named by the caller. GetSortedList stores the key and direction in static
 * fields, then Sort halves the list until single items remain and Merge joins the sorted halves.
 * Because the key, direction and merge counter are static, every sort over the same T shares them,
 * and each call overwrites the settings of the previous one.
 */
using System;
using System.Collections.Generic;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.Tree
{
    //排序类
    public class MergeSort<T>
    {
        private static string _sortKey; //排序属性key
        private static ESortType _sortType;//排序类型 
        /// <summary>
        /// Counts every Merge call across all sorts for this T. It is never reset.
        /// </summary>
        private static int _mergeCount;
        /// <summary>
        /// 获取归并排序算法的合并次数
        /// </summary>
        /// <returns>归并排序算法的合并次数</returns>
        private static int GetMergeCount()
        {
            return _mergeCount;
        }
        /// <summary>
        /// 归并排序
        /// </summary>
        /// <param name="originList">集合</param>
        /// <param name="sortKey">排序属性key</param>
        /// <param name="sortType">排序类型 升序或者降序</param>
        /// <returns>排序集合</returns>
        public static List<T> GetSortedList(List<T> originList, string sortKey,ESortType sortType)
        {
            _sortKey = sortKey;
            _sortType = sortType;
            // The key and direction must be stored before Sort runs, because Merge reads them from
            // the static fields.
            return Sort(originList);
        }
        /// <summary>
        /// 将所有的无序分割到不可继续分割 即分割到一个元素
        /// </summary>
        /// <param name="numList">原集合</param>
        /// <returns>归并排序过后的集合</returns>
        private static List<T> Sort(List<T> numList)
        {
            // A single item or an empty list is already sorted, so it is returned as the same
            // instance rather than a copy.
            if (numList.Count == 1)
                return numList;
            else if (numList.Count > 1)
            {
                // Split example: for 5 items, GetLeft takes the first 2 and GetRight takes the
                // last 3.
                return Merge(Sort(GetLeft(numList)), Sort(GetRight(numList)));
            }
            else
            {
                return numList;
            }
        }
        /// <summary>
        /// 将原先分割到最小部分通过判断排序合并成一个集合
        /// </summary>
        /// <param name="leftList">左边</param>
        /// <param name="rightList">右边</param>
        /// <returns>排序过后的集合</returns>
        private static List<T> Merge(List<T> leftList, List<T> rightList)
        {
            try
            {
                _mergeCount++;
                // An empty side ends the recursion. Merge is called once per output item, so the
                // recursion depth grows with the combined length of both lists.
                if (leftList.Count == 0)
                    return rightList;
                if (rightList.Count == 0)
                    return leftList;

                List<T> listTmp = new List<T>();
                
                int leftNum = 0;
                int rightNum = 0;
                var left = leftList[0];
                // If the named property does not exist, GetProperty returns null and the next call
                // throws, which lands in the catch. A null property value counts as 0.
                var leftValue = left.GetType().GetProperty(_sortKey).GetValue(left, null);
                if (leftValue != null)
                {
                    // Convert.ToInt32 throws on a value that cannot be read as a number. That also
                    // falls into the catch.
                    leftNum = Convert.ToInt32(leftValue);
                }
                var right = rightList[0];
                var rightValue = right.GetType().GetProperty(_sortKey).GetValue(right, null);
                if (rightValue != null)
                {
                    rightNum = Convert.ToInt32(rightValue);
                }

                if (_sortType == ESortType.Asc)
                {
                    // Ascending example: left [3] and right [1]. Since 3 > 1, 1 is taken first,
                    // then Merge([], [3]) returns [3], giving [1,3]. On equal keys the first
                    // argument's item is taken. The arguments swap order when recursing, so which
                    // item wins a tie depends on the merge path.
                    if (leftNum > rightNum)
                    {
                        listTmp.Add(rightList[0]);
                        listTmp.AddRange(Merge(rightList.GetRange(1, rightList.Count - 1), leftList));
                        return listTmp;
                    }
                    else
                    {
                        listTmp.Add(leftList[0]);
                        listTmp.AddRange(Merge(leftList.GetRange(1, leftList.Count - 1), rightList));
                        return listTmp;
                    }
                }
                else
                {
                    // Descending order takes the first argument's item only when its key is
                    // strictly larger. On equal keys the second argument's item goes first.
                    if (leftNum > rightNum)
                    {
                        listTmp.Add(leftList[0]);
                        listTmp.AddRange(Merge(leftList.GetRange(1, leftList.Count - 1), rightList));
                        return listTmp;
                    }
                    else
                    {
                        listTmp.Add(rightList[0]);
                        listTmp.AddRange(Merge(rightList.GetRange(1, rightList.Count - 1), leftList));
                        return listTmp;
                    }
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message+ e.StackTrace);
                // A failure in any nested Merge returns null. AddRange(null) in the caller then
                // throws as well, so each level logs again and the whole sort returns null.
                return null;
            }
        }
        /// <summary>
        /// 获取分割过后的左边集合
        /// </summary>
        /// <param name="numList"></param>
        /// <returns></returns>
        private static List<T> GetLeft(List<T> numList)
        {
            return numList.GetRange(0, numList.Count / 2);
        }
        /// <summary>
        /// 获取分割过后的右边集合
        /// </summary>
        /// <param name="numList"></param>
        /// <returns></returns>
        private static List<T> GetRight(List<T> numList)
        {
            return numList.GetRange(numList.Count / 2, numList.Count - numList.Count / 2);
        }
    }
}
