/*
 * Builds distribution bands for the filter map. The input is either a column's values across a
 * list of codes or a caller-supplied list of numbers or dates, and the output is a dictionary that
 * maps each band (a MapValue with a start and an end) to the number of samples in it. Each entry
 * path first clears the shared dictionaries. It then collects the distinct values in sorted order
 * while counting repeats in dictNumberCount or dictDateTimeCount, and records each value's
 * position. Finally it either gives every distinct value its own band or splits the sorted values
 * into five percentile regions, each with its own band budget. Every path returns the same shared
 * dict instance, so a returned result is overwritten by the next call, and two overlapping calls
 * would clear and fill the same dictionaries.
 */
using CalveTor.UI.Module.FilterManager;
using CalveTor.Data.DataCore.FilterManager.Entity;
using CalveTor.Data.DataCore;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveTor.UI.Module.FilterManager
{
    /// <summary>
    /// Reached through Intance; all working state lives in instance dictionaries that are reused
    /// from call to call.
    /// </summary>
    public class MapDataHelper
    {
        /// <summary>
        /// Static display height of 175, scaled through DPIHelper for the current DPI.
        /// </summary>
        public static int Height = UI.Base.DPIHelper.Instance.GetDPIValue(175);
        /// <summary>
        /// Lock object used only while the singleton is being created in Intance.
        /// </summary>
        static readonly object objIni = new object();
        static MapDataHelper intance;

        /// <summary>
        /// 数据参数
        /// </summary>
        Dictionary<MapValue, int> dict;
        /// <summary>
        /// Occurrence count for each distinct numeric value; the numeric collectors fill it and the
        /// band builders add these counts up.
        /// </summary>
        Dictionary<double, int> dictNumberCount;
        /// <summary>
        /// Position of each distinct value in the sorted list; it turns a boundary value into a
        /// list index and measures how many distinct values lie between two boundaries.
        /// </summary>
        Dictionary<double, int> dictValueIndex;
        /// <summary>
        /// Date counterpart of dictNumberCount: how often each distinct date occurred.
        /// </summary>
        Dictionary<DateTime, int> dictDateTimeCount;
        /// <summary>
        /// Date counterpart of dictValueIndex: the position of each distinct date in the sorted
        /// list.
        /// </summary>
        Dictionary<DateTime, int> dictDateTimeValueIndex;
        /// <summary>
        /// Min and max of the latest calculation. Numeric runs write its double fields and units,
        /// date runs write its DateTime fields, and the same object is exposed through
        /// MapMinMaxValue.
        /// </summary>
        MapValue mapMinMaxValue;
        /// <summary>
        /// Creates the instance lazily with double-checked locking. The outer null test skips the
        /// lock once the instance exists, and the inner test stops two threads that both passed the
        /// outer test from each building one.
        /// </summary>
        public static MapDataHelper Intance
        {
            get
            {
                if (intance == null)
                {
                    lock (objIni)
                    {
                        if (intance == null)
                            intance = new MapDataHelper();
                    }
                }
                return intance;
            }
        }
        private MapDataHelper()
        {
            mapMinMaxValue = new MapValue();
            dict = new Dictionary<MapValue, int>();
            dictNumberCount = new Dictionary<double, int>();
            dictValueIndex = new Dictionary<double, int>();
            dictDateTimeCount = new Dictionary<DateTime, int>();
            dictDateTimeValueIndex = new Dictionary<DateTime, int>();
        }

        /// <summary>
        /// Calculations write directly into this object, so setting it to null makes the next
        /// non-empty calculation throw; the caller's catch then logs the error.
        /// </summary>
        public MapValue MapMinMaxValue
        {
            get
            {
                return mapMinMaxValue;
            }
            set
            {
                mapMinMaxValue = value;
            }
        }

        /// <summary>
        /// Dispatches on isDate. Both paths read the column's values for the codes in blockList and
        /// return the shared dict, which is empty when col is null.
        /// </summary>
        public Dictionary<MapValue, int> GetIndicatorSection(BrowserType browserType, List<string> blockList, CyviRa col, bool isDate = false)
        {
            if (isDate)
                return CalculSectionForDateTimeNew(browserType, blockList, col);
            else
                return CalculSectionForNumber(browserType, blockList, col);
        }

        /// <summary>
        /// Buckets a caller-supplied list of dates with the same banding rules as the column path.
        /// </summary>
        public Dictionary<MapValue, int> GetIndicatorDateTimeSection(List<DateTime> dateTimes)
        {
            return CalculSectionForDateTimeNew(dateTimes);
        }

        /// <summary>
        /// Buckets a caller-supplied list of numbers; values equal to double.MinValue are dropped,
        /// and band widths are never rounded to whole numbers.
        /// </summary>
        public Dictionary<MapValue, int> GetIndicatorNumberSection(List<double> numList)
        {
            return CalculSectionForNumber(numList);
        }

        /// <summary>
        /// 计算数据样本区间及个数
        /// </summary>
        /// <param name="indicatorDataList"></param>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        private void CalculSectionSampleCount(List<double> indicatorDataList, double startValue, double endValue)
        {
            // Starts one past the start value because the previous band already emitted that value
            // as its own end; the very first band has no previous band, so it starts at the
            // minimum itself.
            int startIndex = dictValueIndex[startValue] == 0 ? 0 : dictValueIndex[startValue] + 1;
            int endIndex = dictValueIndex[endValue];
            // The end position is inclusive, so every distinct value up to and including endValue
            // becomes its own band whose start and end are that value.
            for (int i = startIndex; i <= endIndex; i++)
            {
                double temp = indicatorDataList[i];
                MapValue item = new MapValue() { SDouble = temp, EDouble = temp };
                SetUnit(item);
                // MapValue does not override equality, so each new item is a distinct key and Add
                // cannot collide; the count is how often that exact value occurred.
                dict.Add(item, dictNumberCount[temp]);
            }
        }

        /// <summary>
        /// 给区间平均赋值
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="sectionCount"></param>
        /// <param name="isInt"></param>
        /// <param name="indicatorDataList"></param>
        private void SetSectionSampleForAverage(double startValue, double endValue, int sectionCount, bool isInt, List<double> indicatorDataList)
        {
            // Scanning starts at the start value's own position, so the region's first value is
            // counted in its first band.
            int startIndex = dictValueIndex[startValue];
            // Band width is rounded up to whole numbers for integer data and to two decimals
            // otherwise, e.g. range 0..10 over 3 buckets gives step 3.34 (or 4 for integers).
            double step = isInt ? Math.Ceiling((endValue - startValue) / sectionCount) : Math.Ceiling((endValue - startValue) / sectionCount * 100) / 100;
            double startValueTemp = startValue;
            int endIndex = dictValueIndex[endValue];
            for (int i = 0; i < sectionCount; i++)
            {
                // Each band ends one step after the previous band's end, clamped so that the last
                // band stops exactly at endValue.
                double endValueTemp = startValueTemp + step;
                if (endValueTemp > endValue)
                    endValueTemp = endValue;
                int sampleCount = 0;
                // Adds up the counts of values below the band end, and the first value at or above
                // the end closes the band. Example: values 0,1,2,5,9,10 once each, range 0..10,
                // two integer bands, step 5. The first band [0,5] gets 3, then [5,10] gets 2 from
                // the values 5 and 9, and 10 itself is not counted here.
                for (int j = startIndex; j < endIndex + 1; j++)
                {
                    if (indicatorDataList[j] >= endValueTemp)
                    {
                        MapValue item = new MapValue();
                        item.SDouble = startValueTemp;
                        item.EDouble = endValueTemp;
                        SetUnit(item);
                        // Bands with no samples are left out, so fewer than sectionCount entries
                        // can be added.
                        if (sampleCount > 0)
                            dict.Add(item, sampleCount);
                        sampleCount = 0;
                        if (j > indicatorDataList.Count - 1)
                            j = indicatorDataList.Count - 1;
                        startValueTemp = endValueTemp;
                        // The value that closed the band has not been counted yet; resuming at j
                        // makes it the first sample of the next band.
                        startIndex = j;
                        break;
                    }
                    else
                    {
                        sampleCount += dictNumberCount[indicatorDataList[j]];
                    }
                }
            }
        }

        /// <summary>
        /// 计算数据的分布
        /// </summary>
        /// <param name="blockCodeList"></param>
        /// <returns></returns>
        private Dictionary<MapValue, int> CalculSectionForNumber(BrowserType browserType, List<string> blockCodeList, CyviRa col)
        {
            try
            {
                // Every run starts from empty shared state, including the date dictionaries, so
                // nothing from an earlier call mixes into the result.
                dict.Clear();
                dictDateTimeCount.Clear();
                dictDateTimeValueIndex.Clear();
                dictValueIndex.Clear();
                if (col == null)
                    return dict;
                // Also refills dictNumberCount, which the band builders read.
                List<double> forCalcuList = GetIndicatorDataNoRepeat(browserType, blockCodeList, col);
                // Controls only whether averaged band widths are rounded up to whole numbers; the
                // listed integer types and DateTime qualify.
                bool isInt = col.DataType == EmCore.Utils.DataType.IntNullable || col.DataType == EmCore.Utils.DataType.Int || col.DataType == EmCore.Utils.DataType.DateTime || col.DataType == EmCore.Utils.DataType.Long || col.DataType == EmCore.Utils.DataType.LongNullable || col.DataType == EmCore.Utils.DataType.BigBlockCache;
                Dictionary<MapValue, int> dicTemp;
                // The overload returns true after filling dict in the empty or few-values cases;
                // on the five-region path it returns false and control falls through to the
                // cleanup below.
                if (CalculSectionForNumber(forCalcuList, isInt, out dicTemp))
                    return dicTemp;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("计算分布数据：" + ex);
            }
            // Reached after the five-region path or after an exception. It clears the position
            // index and returns dict as filled so far, so an exception can leave callers with a
            // partial distribution.
            dictValueIndex.Clear();
            return dict;
        }

        /// <summary>
        /// 计算数据的分布
        /// </summary>
        /// <param name="blockCodeList"></param>
        /// <returns></returns>
        private Dictionary<MapValue, int> CalculSectionForNumber(List<double> blockCodeList)
        {
            try
            {
                dict.Clear();
                dictDateTimeCount.Clear();
                dictDateTimeValueIndex.Clear();
                dictValueIndex.Clear();
                // Collects distinct values and their counts from the given list; the false passed
                // below means widths are never rounded to integers.
                List<double> forCalcuList = GetIndicatorNumberDataNoRepeat(blockCodeList);
                Dictionary<MapValue, int> dicTemp;
                if (CalculSectionForNumber(forCalcuList, false, out dicTemp))
                    return dicTemp;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("计算分布数据：" + ex);
            }
            dictValueIndex.Clear();
            return dict;
        }

        /// <summary>
        /// 计算数据分布
        /// </summary>
        /// <param name="indicatorDataList"></param>
        /// <param name="isInt"></param>
        /// <returns></returns>
        private bool CalculSectionForNumber(List<double> indicatorDataList, bool isInt, out Dictionary<MapValue, int> dictionary)
        {
            // This new dictionary is what the out parameter holds only on the false path, where
            // callers ignore it and return dict.
            dictionary = new Dictionary<MapValue, int>();
            for (int i = 0; i < indicatorDataList.Count; i++)
            {
                // Add relies on the values being distinct; both collectors guarantee this by
                // adding a value to the list only when they first count it.
                dictValueIndex.Add(indicatorDataList[i], i);
            }
            // Empty input returns true with the cleared dict and leaves MapMinMaxValue unchanged.
            if (indicatorDataList.Count == 0)
            {
                dictionary = dict;
                return true;
            }
            double startValue = indicatorDataList[0];
            // The list is sorted ascending, so index 0 holds the minimum and the last index holds
            // the maximum.
            mapMinMaxValue.MinDouble = startValue;
            mapMinMaxValue.SDouble = startValue;
            double endValue = indicatorDataList[indicatorDataList.Count - 1];
            mapMinMaxValue.MaxDouble = endValue;
            mapMinMaxValue.EDouble = endValue;
            SetMinMaxUnit(mapMinMaxValue);
            // Total number of bands allowed, derived by Section from the number of distinct
            // values.
            int indicatorCount = Section(indicatorDataList.Count);
            // Below 100 distinct values Section returns the count itself, so this branch always
            // applies. The percentile path therefore runs only with at least 100 values, which
            // keeps indexCount at 2 or more and every computed index inside the list.
            if (indicatorDataList.Count <= indicatorCount)    //数据比较少
            {
                CalculSectionSampleCount(indicatorDataList, startValue, endValue);
                dictionary = dict;
                return true;
            }

            // Position of the 2.5 percent point in integer arithmetic; for 1000 distinct values
            // this is 25.
            int indexCount = indicatorDataList.Count * 25 / 1000;
            double indexOneValue = indicatorDataList[indexCount];
            // Band budget for each outer 2.5 percent tail, never less than 1. For 1000 values
            // Section gives 50, so this is 1, section3Count is 4 and section4Count is 50 - (4 + 1)
            // * 2 = 40; the five regions then total 1 + 4 + 40 + 4 + 1 = 50 bands.
            int section2Count = Math.Max(1, indicatorCount * 25 / 1000);
            int interval = dictValueIndex[indexOneValue] - dictValueIndex[startValue];
            // If the number of distinct-value steps between the region's bounds fits its budget,
            // each value gets its own band; otherwise the region is split into budget-many
            // equal-width bands.
            if (interval <= section2Count)
            {
                CalculSectionSampleCount(indicatorDataList, startValue, indexOneValue);
            }
            else if (section2Count > 0)
            {
                SetSectionSampleForAverage(startValue, indexOneValue, section2Count, isInt, indicatorDataList);
            }

            // Budget for the region from 2.5 to 10 percent, reused for the mirror region from 90
            // to 97.5 percent.
            int section3Count = indicatorCount * 10 / 100 - section2Count;
            int index3Count = indicatorDataList.Count * 10 / 100;
            // Position of the 10 percent point, for example 100 of 1000.
            double indexTwoValue = indicatorDataList[index3Count];
            interval = dictValueIndex[indexTwoValue] - dictValueIndex[indexOneValue];
            if (interval <= section3Count)
            {
                CalculSectionSampleCount(indicatorDataList, indexOneValue, indexTwoValue);
            }
            else if (section3Count > 0)
            {
                SetSectionSampleForAverage(indexOneValue, indexTwoValue, section3Count, isInt, indicatorDataList);
            }

            // The middle 80 percent gets whatever is left of the total budget after both tails and
            // both shoulder regions.
            int section4Count = indicatorCount - (section3Count + section2Count) * 2;
            // The 10 percent point mirrored from the top, for example index 899 of 1000.
            double indexThreeValue = indicatorDataList[indicatorDataList.Count - index3Count - 1];
            interval = dictValueIndex[indexThreeValue] - dictValueIndex[indexTwoValue];
            if (interval <= section4Count)
            {
                CalculSectionSampleCount(indicatorDataList, indexTwoValue, indexThreeValue);
            }
            else if (section4Count > 0)
            {
                SetSectionSampleForAverage(indexTwoValue, indexThreeValue, section4Count, isInt, indicatorDataList);
            }

            // The 2.5 percent point mirrored from the top, for example index 975 of 1000.
            double indexFourValue = indicatorDataList[indicatorDataList.Count - indexCount];
            interval = dictValueIndex[indexFourValue] - dictValueIndex[indexThreeValue];
            if (interval <= section3Count)
            {
                CalculSectionSampleCount(indicatorDataList, indexThreeValue, indexFourValue);
            }
            else if (section3Count > 0)
            {
                SetSectionSampleForAverage(indexThreeValue, indexFourValue, section3Count, isInt, indicatorDataList);
            }

            // The last region runs up to the maximum and reuses the outer-tail budget.
            interval = dictValueIndex[endValue] - dictValueIndex[indexFourValue];
            if (interval <= section2Count)
            {
                CalculSectionSampleCount(indicatorDataList, indexFourValue, endValue);
            }
            else if (section2Count > 0)
            {
                SetSectionSampleForAverage(indexFourValue, endValue, section2Count, isInt, indicatorDataList);
            }
            // false tells the caller to clear the index and return dict.
            return false;
        }

        /// <summary>
        /// 去除重复的
        /// </summary>
        /// <param name="blockList"></param>
        /// <returns></returns>
        private List<double> GetIndicatorDataNoRepeat(BrowserType browserType, List<string> blockList, CyviRa col)
        {
            List<double> listData = new List<double>();
            dictNumberCount.Clear();
            if (col == null)
                return listData;
            // If the indicator carries a CustomIndicator, values come from the customer store,
            // keyed by code concatenated with CustomerId; otherwise the column's data type picks
            // the getter.
            var indicatorEntity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
            if (indicatorEntity.CustomIndicator != null)
            {
                foreach (var code in blockList)
                {
                    var key = code + indicatorEntity.CustomerId;
                    double temp = DataCore.CreateInstance().GetCustomerIndicatorValueByKey(browserType, key, false);
                    // Values equal to double.MinValue count as missing and are left out of both
                    // the list and the counts.
                    if (temp == double.MinValue)
                        continue;
                    // The first time a value is seen it joins the list; repeats only raise its
                    // count, so the list stays distinct.
                    if (dictNumberCount.ContainsKey(temp))
                        dictNumberCount[temp]++;
                    else
                    {
                        dictNumberCount.Add(temp, 1);
                        listData.Add(temp);
                    }
                }
                listData.Sort();
                return listData;
            }

            // Integer-like types, DateTime included, are read as Int64 and double-like types as
            // double; any other type leaves the list empty, which yields an empty distribution.
            switch (col.DataType)
            {
                case EmCore.Utils.DataType.Short:
                case EmCore.Utils.DataType.Int:
                case EmCore.Utils.DataType.IntNullable:
                case EmCore.Utils.DataType.DateTime:
                case EmCore.Utils.DataType.Long:
                case EmCore.Utils.DataType.LongNullable:
                case EmCore.Utils.DataType.BigBlockCache:
                    foreach (var code in blockList)
                    {
                        var key = code;
                        double temp = DataCore.CreateInstance().GetIndicatorInt64Value(key, indicatorEntity);
                        if (temp == double.MinValue)
                            continue;
                        if (dictNumberCount.ContainsKey(temp))
                            dictNumberCount[temp]++;
                        else
                        {
                            dictNumberCount.Add(temp, 1);
                            listData.Add(temp);
                        }
                    }
                    break;
                case EmCore.Utils.DataType.Double:
                case EmCore.Utils.DataType.DoubleC3:
                case EmCore.Utils.DataType.DoubleNullable:
                    foreach (var code in blockList)
                    {
                        var key = code;
                        double temp = DataCore.CreateInstance().GetIndicatorDoubleValue(key, indicatorEntity);
                        if (temp == double.MinValue)
                            continue;
                        if (dictNumberCount.ContainsKey(temp))
                            dictNumberCount[temp]++;
                        else
                        {
                            dictNumberCount.Add(temp, 1);
                            listData.Add(temp);
                        }
                    }
                    break;
            }
            // Ascending order is what the band builders assume for the minimum at index 0 and for
            // the percentile positions.
            listData.Sort();
            return listData;
        }

        /// <summary>
        /// 得到Number的无重复类型的
        /// </summary>
        /// <param name="blockList"></param>
        /// <returns></returns>
        private List<double> GetIndicatorNumberDataNoRepeat(List<double> blockList)
        {
            List<double> listData = new List<double>();
            dictNumberCount.Clear();
            foreach (var code in blockList)
            {
                double temp = code;
                // double.MinValue is skipped here just as in the column reader.
                if (temp == double.MinValue)
                    continue;
                if (dictNumberCount.ContainsKey(temp))
                    dictNumberCount[temp]++;
                else
                {
                    dictNumberCount.Add(temp, 1);
                    listData.Add(temp);
                }
            }
            listData.Sort();
            return listData;
        }

        /// <summary>
        /// 设置单位
        /// </summary>
        /// <param name="mvValue"></param>
        private void SetMinMaxUnit(MapValue mvValue)
        {
            // Chooses a unit for the start value: 100000000 above 1e8, 10000 above 1e4, 1 above
            // -10000 up to 10000, 10000 between -1e8 and -1e4, and otherwise 100000000 unless the
            // value is double.MinValue, which leaves the unit unchanged. Unlike SetUnit, it does
            // not store scaled values.
            if (mvValue.SDouble > 100000000)
            {
                mvValue.UnitValue = 100000000;
                mvValue.UnitString = "亿";
            }
            else if (mvValue.SDouble > 10000 && mvValue.SDouble <= 100000000)
            {
                mvValue.UnitValue = 10000;
                mvValue.UnitString = "万";
            }
            else if (mvValue.SDouble > -10000 && mvValue.SDouble <= 10000)
            {
                mvValue.UnitValue = 1;
                mvValue.UnitString = "";
            }
            else if (mvValue.SDouble > -100000000 && mvValue.SDouble < -10000)
            {
                mvValue.UnitValue = 10000;
                mvValue.UnitString = "万";
            }
            else if (mvValue.SDouble != double.MinValue)
            {
                mvValue.UnitValue = 100000000;
                mvValue.UnitString = "亿";
            }

            // Applies the same rule to the end value and writes the EndUnit fields.
            if (mvValue.EDouble > 100000000)
            {
                mvValue.EndUnitValue = 100000000;
                mvValue.EndUnitString = "亿";
            }
            else if (mvValue.EDouble > 10000 && mvValue.EDouble <= 100000000)
            {
                mvValue.EndUnitValue = 10000;
                mvValue.EndUnitString = "万";
            }
            else if (mvValue.EDouble > -10000 && mvValue.EDouble <= 10000)
            {
                mvValue.EndUnitValue = 1;
                mvValue.EndUnitString = "";
            }
            else if (mvValue.EDouble > -100000000 && mvValue.EDouble < -10000)
            {
                mvValue.EndUnitValue = 10000;
                mvValue.EndUnitString = "万";
            }
            else if (mvValue.EDouble != double.MinValue)
            {
                mvValue.EndUnitValue = 100000000;
                mvValue.EndUnitString = "亿";
            }
        }
        /// <summary>
        /// Sets a unit for the start and end separately and stores the scaled numbers in SuDouble
        /// and EuDouble. For example, 35000 becomes 3.5 with unit 10000, 2500000000 becomes 25 with
        /// unit 100000000, and values from -10000 to 10000 keep unit 1.
        /// </summary>
        public void SetUnit(MapValue mvValue)
        {
            if (mvValue.SDouble > 100000000 || mvValue.SDouble < -100000000)
            {
                mvValue.SuDouble = mvValue.SDouble / 100000000;
                mvValue.UnitValue = 100000000;
                mvValue.UnitString = "亿";
            }
            else if (mvValue.SDouble > 10000 && mvValue.SDouble <= 100000000 || (mvValue.SDouble > -100000000 && mvValue.SDouble < -10000))
            {
                mvValue.SuDouble = mvValue.SDouble / 10000;
                mvValue.UnitValue = 10000;
                mvValue.UnitString = "万";
            }
            else
            {
                mvValue.SuDouble = mvValue.SDouble;
                mvValue.UnitValue = 1;
                mvValue.UnitString = "";
            }

            if (mvValue.EDouble > 100000000 || mvValue.EDouble < -100000000)
            {
                mvValue.EuDouble = mvValue.EDouble / 100000000;
                mvValue.EndUnitValue = 100000000;
                mvValue.EndUnitString = "亿";
            }
            else if (mvValue.EDouble > 10000 && mvValue.EDouble <= 100000000 || (mvValue.EDouble > -100000000 && mvValue.EDouble < -10000))
            {
                mvValue.EuDouble = mvValue.EDouble / 10000;
                mvValue.EndUnitValue = 10000;
                mvValue.EndUnitString = "万";
            }
            else
            {
                mvValue.EuDouble = mvValue.EDouble;
                mvValue.EndUnitValue = 1;
                mvValue.EndUnitString = "";
            }
        }

        /// <summary>
        /// 计算日期分布范围
        /// </summary>
        /// <param name="blockCodeList"></param>
        /// <returns></returns>
        private Dictionary<MapValue, int> CalculSectionForDateTimeNew(List<DateTime> blockCodeList)
        {
            try
            {
                dict.Clear();
                dictDateTimeValueIndex.Clear();
                dictDateTimeCount.Clear();
                dictValueIndex.Clear();
                // This collector does not clear dictDateTimeCount itself, so it relies on the
                // clear just above; dates equal to DateTime.MinValue are kept.
                List<DateTime> forCalcuList = GetIndicatorDataForStringNoRepeat(blockCodeList);
                // An empty list returns before the band builder, which reads result[0] and would
                // throw on an empty list.
                if (forCalcuList.Count == 0)
                    return dict;
                Dictionary<MapValue, int> dicTemp;
                if (CalculSectionForDateTimeNew(forCalcuList, out dicTemp))
                    return dicTemp;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("计算分布数据：" + "CalculSectionForDateTime:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return dict;
        }

        /// <summary>
        /// 计算日期型数据分布范围
        /// </summary>
        /// <param name="blockCodeList"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private Dictionary<MapValue, int> CalculSectionForDateTimeNew(BrowserType browserType, List<string> blockCodeList, CyviRa col)
        {
            try
            {
                dict.Clear();
                dictDateTimeValueIndex.Clear();
                dictDateTimeCount.Clear();
                dictValueIndex.Clear();
                if (col == null)
                    return dict;
                // Also fills dictDateTimeCount, which was cleared above.
                List<DateTime> forCalcuList = GetIndicatorDataForStringNoRepeat(browserType, blockCodeList, col);
                if (forCalcuList.Count == 0)
                    return dict;
                Dictionary<MapValue, int> dicTemp;
                if (CalculSectionForDateTimeNew(forCalcuList, out dicTemp))
                    return dicTemp;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("计算分布数据：" + "CalculSectionForDateTime:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return dict;
        }

        /// <summary>
        /// 计算日期型数据分布范围
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool CalculSectionForDateTimeNew(List<DateTime> result, out Dictionary<MapValue, int> dictionary)
        {
            dictionary = new Dictionary<MapValue, int>();
            for (int i = 0; i < result.Count; i++)
            {
                // The list is already distinct, so each date gets its own position; the guard only
                // matters if an entry repeats.
                if (!dictDateTimeValueIndex.ContainsKey(result[i]))
                    dictDateTimeValueIndex.Add(result[i], i);
            }

            // Same band budget as the numeric path.
            int indicatorCount = Section(result.Count);

            DateTime startValue = result[0];
            DateTime endValue = result[result.Count - 1];
            // Only the DateTime min and max are updated; dates get no units.
            mapMinMaxValue.MinDateTime = startValue;
            mapMinMaxValue.MaxDateTime = endValue;
            if (result.Count <= indicatorCount)  //数据比较少
            {
                CalculSectionSampleCountForDateTime(result, startValue, endValue);
                dictionary = dict;
                return true;
            }

            int indexCount = result.Count * 25 / 1000;
            DateTime indexOneValue = result[indexCount];
            // Without the Math.Max(1, ...) used on the numeric path this can be 0. For example,
            // 200 distinct dates give a budget of 20, and 20 * 25 / 1000 is 0, so a region with
            // this budget and more than one position between its bounds gets no bands.
            int section2Count = indicatorCount * 25 / 1000;
            int interval = dictDateTimeValueIndex[indexOneValue] - dictDateTimeValueIndex[startValue];
            if (interval <= section2Count)
            {
                CalculSectionSampleCountForDateTime(result, startValue, indexOneValue);
            }
            else if (section2Count > 0)
            {
                SetSectionSampleForDataTime(result, startValue, indexOneValue, section2Count);
            }

            int section3Count = indicatorCount * 10 / 100 - section2Count;
            int index3Count = result.Count * 10 / 100;
            DateTime indexTwoValue = result[index3Count];
            interval = dictDateTimeValueIndex[indexTwoValue] - dictDateTimeValueIndex[indexOneValue];
            if (interval <= section3Count)
            {
                CalculSectionSampleCountForDateTime(result, indexOneValue, indexTwoValue);
            }
            else if (section3Count > 0)
            {
                SetSectionSampleForDataTime(result, indexOneValue, indexTwoValue, section3Count);
            }

            int section4Count = indicatorCount - (section3Count + section2Count) * 2;
            DateTime indexThreeValue = result[result.Count - index3Count - 1];
            interval = dictDateTimeValueIndex[indexThreeValue] - dictDateTimeValueIndex[indexTwoValue];
            if (interval <= section4Count)
            {
                CalculSectionSampleCountForDateTime(result, indexTwoValue, indexThreeValue);
            }
            else if (section4Count > 0)
            {
                SetSectionSampleForDataTime(result, indexTwoValue, indexThreeValue, section4Count);
            }

            DateTime indexFourValue = result[result.Count - indexCount];
            interval = dictDateTimeValueIndex[indexFourValue] - dictDateTimeValueIndex[indexThreeValue];
            // In this path the fourth region takes section2Count and the last region takes
            // section3Count.
            if (interval <= section2Count)
            {
                CalculSectionSampleCountForDateTime(result, indexThreeValue, indexFourValue);
            }
            else if (section2Count > 0)
            {
                SetSectionSampleForDataTime(result, indexThreeValue, indexFourValue, section2Count);
            }

            interval = dictDateTimeValueIndex[endValue] - dictDateTimeValueIndex[indexFourValue];
            if (interval <= section3Count)
            {
                CalculSectionSampleCountForDateTime(result, indexFourValue, endValue);
            }
            else if (section3Count > 0)
            {
                SetSectionSampleForDataTime(result, indexFourValue, endValue, section3Count);
            }
            // The caller then returns dict; the date index stays filled until the next call clears
            // it.
            return false;
        }

        /// <summary>
        /// 得到无重复的日期型数据
        /// </summary>
        /// <param name="blockList"></param>
        /// <returns></returns>
        private List<DateTime> GetIndicatorDataForStringNoRepeat(BrowserType browserType, List<string> blockList, CyviRa col)
        {
            List<DateTime> listData = new List<DateTime>();
            // Customer indicators are keyed by code concatenated with IndicatorId and parsed with
            // TryParse, which skips unparsable text and DateTime.MinValue. Other columns use
            // DateTime.Parse, which throws on bad text, so one bad value sends the run to the
            // caller's catch.
            if (col.IsCustomerIndicator)
            {
                foreach (var code in blockList)
                {
                    var key = code + col.IndicatorId;
                    string temp = DataCore.CreateInstance().GetCustomerStringIndicatorValueKeyNoDefault(key);
                    // Empty strings and the placeholder string in this check are treated as having
                    // no date.
                    if (string.IsNullOrEmpty(temp) || temp == "0001-01-01")
                        continue;
                    DateTime dt;
                    if (DateTime.TryParse(temp, out dt))
                    {
                        if (dt == DateTime.MinValue)   //过滤报错后的数据     
                            continue;
                        if (dictDateTimeCount.ContainsKey(dt))
                            dictDateTimeCount[dt]++;
                        else
                        {
                            dictDateTimeCount[dt] = 1;
                            listData.Add(dt);
                        }
                    }
                }
            }
            else
            {
                foreach (var code in blockList)
                {
                    string temp = DataCore.CreateInstance().GetIndicatorStringValue(code, col.IndicatorId);
                    if (string.IsNullOrEmpty(temp) || temp == "0001-01-01")
                        continue;
                    DateTime dt = DateTime.Parse(temp);
                    if (dictDateTimeCount.ContainsKey(dt))
                        dictDateTimeCount[dt]++;
                    else
                    {
                        dictDateTimeCount[dt] = 1;
                        listData.Add(dt);
                    }
                }
            }
            // Ascending order puts the earliest date at index 0 and the latest at the end.
            listData.Sort();
            return listData;
        }

        /// <summary>
        /// 剔除重复数据
        /// </summary>
        /// <param name="listtimes"></param>
        /// <returns></returns>
        private List<DateTime> GetIndicatorDataForStringNoRepeat(List<DateTime> listtimes)
        {
            List<DateTime> listData = new List<DateTime>();
            foreach (var time in listtimes)
            {
                var dt = time;
                if (dictDateTimeCount.ContainsKey(dt))
                    dictDateTimeCount[dt]++;
                else
                {
                    dictDateTimeCount[dt] = 1;
                    listData.Add(dt);
                }
            }
            listData.Sort();
            return listData;
        }

        /// <summary>
        /// 计算数据样本区间及个数 日期型使用
        /// </summary>
        /// <param name="result"></param>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        private void CalculSectionSampleCountForDateTime(List<DateTime> result, DateTime startDateTime, DateTime endDateTime)
        {
            // Both bounds are taken from their own positions, with no skip of the start value as
            // in the numeric version.
            int startIndex = dictDateTimeValueIndex[startDateTime];
            int endIndex = dictDateTimeValueIndex[endDateTime];
            for (int i = startIndex; i <= endIndex; i++)
            {
                DateTime temp = result[i];
                // Only the date fields are set; dates get no units or scaled values.
                MapValue item = new MapValue() { SDateTime = temp, EDateTime = temp };
                dict.Add(item, dictDateTimeCount[temp]);
            }
        }

        /// <summary>
        /// 设置日期数据的样本平均区间及个数
        /// </summary>
        /// <param name="result"></param>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="sectionCount"></param>
        private void SetSectionSampleForDataTime(List<DateTime> result, DateTime startDateTime, DateTime endDateTime, int sectionCount)
        {
            int startIndex = dictDateTimeValueIndex[startDateTime];
            // Band width in whole days, rounded up. Days drops any part of a day, then any
            // remainder adds one day, so 10 days over 3 bands gives 4.
            int value = (endDateTime - startDateTime).Days;
            int step = value / sectionCount;
            if (value % sectionCount > 0)
                step += 1;
            DateTime startValueTemp = startDateTime;
            int endIndex = dictDateTimeValueIndex[endDateTime];
            for (int i = 0; i < sectionCount; i++)
            {
                // Each band ends one step of days later, clamped to endDateTime.
                DateTime endValueTemp = startValueTemp.AddDays(step);
                if (endValueTemp > endDateTime)
                    endValueTemp = endDateTime;
                int sampleCount = 0;
                for (int j = startIndex; j < endIndex + 1; j++)
                {
                    // Same scan as the numeric version: the date that closes a band is not counted
                    // in it and becomes the start of the next band.
                    if (result[j] >= endValueTemp)
                    {
                        MapValue item = new MapValue();
                        item.SDateTime = startValueTemp;
                        item.EDateTime = endValueTemp;
                        if (sampleCount > 0)
                            dict.Add(item, sampleCount);
                        sampleCount = 0;
                        if (j > result.Count - 1)
                            j = result.Count - 1;
                        startValueTemp = endValueTemp;
                        startIndex = j;
                        break;
                    }
                    else
                    {
                        sampleCount += dictDateTimeCount[result[j]];
                    }
                }
            }
        }

        /// <summary>
        /// Maps the number of distinct values to a band budget: from 3000 up the count / 50, from
        /// 2000 the count / 25, from 1000 the count / 20, from 200 the count / 10, from 100 the
        /// count / 2, and below 100 the count itself. For example, 5000 gives 100, 500 gives 50 and
        /// 150 gives 75.
        /// </summary>
        private int Section(int count)
        {
            int SectionCount = 0;
            if (count >= 3000)
            {
                SectionCount = count / 50;
            }
            else if (count < 3000 && count >= 2000)
            {
                SectionCount = count / 25;
            }
            else if (count < 2000 && count >= 1000)
            {
                SectionCount = count / 20;
            }
            else if (count < 1000 && count >= 200)
            {
                SectionCount = count / 10;
            }
            else if (count < 200 && count >= 100)
            {
                SectionCount = count / 2;
            }
            else
            {
                SectionCount = count;
            }
            return SectionCount;
        }

        /// <summary>
        /// Nulls every field and the static singleton, so the next Intance read builds a new
        /// helper; any calculation on this old instance afterwards would meet null dictionaries.
        /// </summary>
        public void Dispose()
        {
            mapMinMaxValue = null;
            dict = null;
            dictNumberCount = null;
            dictValueIndex = null;
            dictDateTimeCount = null;
            dictDateTimeValueIndex = null;
            intance = null;
        }
    }

    /// <summary>
    /// Serves both as a band (start, end, units) and as the min/max holder; it has no equality
    /// override, so each instance is a separate dictionary key.
    /// </summary>
    public class MapValue
    {
        /// <summary>
        /// Numeric band start and end; a band for a single value has both equal.
        /// </summary>
        public double SDouble { get; set; }
        public double EDouble { get; set; }
        public long UnitValue { get; set; }
        public string UnitString { get; set; }

        /// <summary>
        /// Start and end divided by their units; only SetUnit fills these.
        /// </summary>
        public double SuDouble { get; set; }
        public double EuDouble { get; set; }
        public double MaxDouble { get; set; }
        public double MinDouble { get; set; }
        public long EndUnitValue { get; set; }
        public string EndUnitString { get; set; }

        /// <summary>
        /// Date band start and end; only the date paths set these.
        /// </summary>
        public DateTime SDateTime { get; set; }
        public DateTime EDateTime { get; set; }
        public DateTime MaxDateTime { get; set; }
        public DateTime MinDateTime { get; set; }
    }
}
