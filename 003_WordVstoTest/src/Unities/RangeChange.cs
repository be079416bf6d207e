/*
 * Regex helpers that rewrite Excel formula text in steps, plus the data classes and address
 * arithmetic they use. Three helpers swap a pattern for a numbered key such as #&F&1# or #&R&1#,
 * keep the original in a per-instance dictionary, and later put back the original or a rewritten
 * reference, so the matching and restoring calls must use the same instance. CellRangeChangeHelper
 * expands ranges into the listed cells that hold data, CellToRepeateHelper marks single addresses
 * as ~A1~, and RepeatUnHaveDataCellHelper deletes markers that were not replaced. RangeHelper
 * converts between A1 addresses and 1-based row and column numbers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 单元格范围参数转换类，用于解析公式范围转换具体的单元格地址
    /// </summary>
    public class ColumnRangeChangeHelper
    {
        // 用于匹配类似 "A:A" 或 "A:C" 这样的公式范围
        private const string pattern = @"(.+!)?[a-zA-Z]{1,3}((:[a-zA-Z]{1,3})|(\\d+))";
        private Regex regex = new Regex(pattern);


        /// <summary>
        /// Turns whole-column references into row-bounded ranges. Only matches that contain a colon
        /// are changed, and the last row is the row of the used range's last cell. Example: with
        /// that row at 20, A:C becomes A1:C20.
        /// </summary>
        public void MatchAndChangeInput(ref string input, Worksheet sheet)
        {
            var matches = regex.Matches(input);
            foreach (Match item in matches)
            {
                var matchstr = item.Value;
                var strs = matchstr.Split(':');
                if (strs.Length == 2)
                {
                    var start = strs[0];
                    var end = strs[1];
                    var rows = sheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
                    // Replace rewrites every occurrence of the matched text, not just this match.
                    input = input.Replace(matchstr, start + "1:" + end + $"{rows}");
                }
            }
        }
    }
    /// <summary>
    /// 单元格范围参数转换类，用于解析公式范围转换具体的单元格地址
    /// </summary>
    public class CellRangeChangeHelper
    {
        // 用于匹配公式中的范围部分，例如 "A1:B2"
        private const string pattern = @"[a-zA-Z]{1,3}[0-9]+(:[a-zA-Z]{1,3}[0-9]+)?";
        private Regex regex = new Regex(pattern);
        /// <summary>
        /// Marker character; it must stay equal to the ~ hard-coded in CellToRepeateHelper, since
        /// RepeatUnHaveDataCellHelper builds its pattern from this constant.
        /// </summary>
        public const string RepeatChar = "~";

        /// <summary>
        /// 获取公式中的所有单元格地址
        /// </summary>
        /// <param name="input">公式字符串</param>
        /// <returns>单元格地址列表</returns>
        public List<string> GetFormulaCells(string input)
        {
            // Returns only single-cell references; matches with a colon are skipped, so
            // A1+SUM(B1:B3) yields just A1.
            var matches = regex.Matches(input);

            var list = new List<string>();
            foreach (Match item in matches)
            {
                var matchstr = item.Value;
                var strs = matchstr.Split(':');
                if (strs.Length != 2)
                {
                    list.Add(strs[0]);
                }
            }
            return list;
        }
        /// <summary>
        /// 匹配并替换公式中的单元格范围为具体的单元格地址
        /// </summary>
        /// <param name="input">公式字符串</param>
        /// <param name="sheetCells">工作表中的单元格信息字典</param>
        /// <returns>解析成功的单元格列表</returns>
        public List<CellInfo> MatchAndChangeInput(ref string input, Dictionary<Tuple<int, int>, CellInfo> sheetCells)
        {
            // Each range is replaced by a comma list of its cells that have data, while every cell
            // found in sheetCells, with or without data, goes into the returned list; single cells
            // are added when found but left in the text. Example: if A1:A3 has entries for A1, A2
            // and A3 and only A2 is empty, the text becomes A1,A3 and all three cells are
            // returned.
            var matches = regex.Matches(input);
            var list = new List<CellInfo>();

            foreach (Match item in matches)
            {
                var matchstr = item.Value;
                var strs = matchstr.Split(':');


                if (strs.Length == 2)
                {
                    var start = strs[0];
                    var end = strs[1];


                    var cellList = RangeHelper.GetRange(start, end).Select(key =>
                    {
                        if (sheetCells.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                        return null;
                    }).Where(x => x != null).ToList();


                    // If no cell in the range has data, the range text is replaced by an empty
                    // string.
                    var addressstr = string.Join(",", cellList.Where(x => x.IsHaveData).Select(x => x.CellAddress));

                    list.AddRange(cellList);

                    input = input.Replace(matchstr, addressstr);
                }
                else
                {
                    // Single addresses are looked up as (row, column), the order
                    // GetRowAndColumnIndices returns.
                    var key = RangeHelper.GetRowAndColumnIndices(strs[0]);
                    if (sheetCells.TryGetValue(key, out var value))
                    {
                        list.Add(value);
                    }
                }
            }
            return list;
        }
    }
    /// <summary>
    /// 对具有范围公式进行重复标记，主要是由于解析后的公式会恢复具体的区域编号当前引用对象区域并不确定
    /// 所以使用重复执行方式来达到，主要框架就是记录区域到自定义的key中，完成后重复恢复
    /// 做到同sheet会创建简化公式，跨sheet进行绝对引用公式的创建
    /// 可以理解为RegionRepeateHelper将能够进行公式更新的应用到不同的sheet中，RegionRepeateOnSameSheetHelper将能够应用到同一个sheet中
    /// </summary>
    public class RegionRepeateHelper
    {
        // 定义用于匹配类似 "A1:B2" 这样的单元格区域的正则表达式
        private const string pattern = @"([a-zA-Z]{1,3})([0-9]*):([a-zA-Z]{1,3})([0-9]*)";
        private const string RepeateChart = "#";
        public const string SheetChart = "@sheetName@";
        /// <summary>
        /// Keys look like #&amp;R&amp;1#; the R here and the F in FunctionRepeateHelper keep region
        /// and function keys apart, and no key has a letter followed directly by a digit, so the
        /// cell regexes leave keys alone.
        /// </summary>
        private string GetKey(int num)
        {
            return RepeateChart + "&R&" + num.ToString() + RepeateChart;
        }


        /// <summary>
        /// Maps each key to (original range text, restored text); together with Num it lives as
        /// long as the instance, so key numbers keep counting across calls.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> _dic = new Dictionary<string, Tuple<string, string>>();

        // 创建一个正则表达式对象
        Regex regex = new Regex(pattern);

        // 计数器，用于生成唯一的键
        int Num = 1;
        public RegionRepeateHelper()
        {
        }

        /// <summary>
        /// 匹配并将输入字符串中的单元格范围替换为对应的键
        /// </summary>
        /// <param name="input">输入字符串（引用传递）</param>
        /// <returns>如果找到匹配项返回true，否则返回false</returns>
        public bool MatchAndChangeInput(ref string input)
        {
            // Each range becomes an absolute reference on the @sheetName@ placeholder: A1:B2 is
            // stored as @sheetName@!$A$1:$B$2 and A:C as @sheetName@!$A:$C, and the range text is
            // swapped for a key such as #&R&1#.
            bool isBingo = false;

            // 遍历输入字符串中的所有匹配项
            var groups = regex.Matches(input);
            foreach (Match item in groups)
            {
                // 获取匹配到的单元格区域值
                var value = item.Value;
                if (!string.IsNullOrEmpty(value))
                {
                    LogHelper.Info("发现区域需要记录:" + value + "，进行替换");

                    string addStr = "";
                    if (string.IsNullOrEmpty(item.Groups[2].Value))
                    {
                        addStr = addStr + "$" + item.Groups[1].Value;
                    }
                    else
                    {
                        addStr = addStr + "$" + item.Groups[1].Value + "$" + item.Groups[2].Value;
                    }
                    if (string.IsNullOrEmpty(item.Groups[4].Value))
                    {
                        addStr = addStr + ":$" + item.Groups[3].Value;
                    }
                    else
                    {
                        addStr = addStr + ":$" + item.Groups[3].Value + "$" + item.Groups[4].Value;
                    }

                    // 生成唯一的键
                    var key = GetKey(Num++);

                    var keyValue = SheetChart + "!" + addStr;


                    // 将匹配到的区域与对应的键存储在字典中


                    _dic.Add(key, new Tuple<string, string>(value, keyValue));
                }
            }

            // 如果字典中有数据，则将原始的单元格区域替换为字典中的键
            var isNull = _dic.Count() > 0;
            // Replacement runs over every stored key, including keys from earlier calls on this
            // instance, and the result is true whenever any key is stored, even if this call
            // matched nothing. If the same range text occurs twice, the first key already replaces
            // every occurrence.
            if (isNull)
            {
                // 将原始的单元格区域替换为字典中的键
                foreach (var key in _dic.Keys)
                {
                    input = input.Replace(_dic[key].Item1, key);
                }
                isBingo = true;
            }
            return isBingo;  // 返回标记，表示是否找到匹配项
        }

        /// <summary>
        /// 这是精髓！！！！
        /// 将输入字符串中之前生成的键恢复为原始的重复公式区域
        /// </summary>
        /// <param name="input">输入字符串（引用传递）</param>
        public void RepeatBackFunction(ref string input)
        {
            // 如果字典中有数据，则将字典中的键替换回原始的单元格区域
            var isNull = _dic.Count() > 0;
            // Puts the absolute references back; the @sheetName@ placeholder is left for the
            // caller to replace with a real sheet name.
            if (isNull)
            {
                // 将字典中的键替换回原始的单元格区域
                foreach (var key in _dic.Keys)
                {
                    input = input.Replace(key, _dic[key].Item2);
                }
            }
        }
    }
    /// <summary>
    /// 对具有范围公式进行重复标记，主要是由于解析后的公式会恢复具体的区域编号当前引用对象区域并不确定
    /// 所以使用重复执行方式来达到，主要框架就是记录区域到自定义的key中，完成后重复恢复
    /// 做到同sheet会创建简化公式，跨sheet进行绝对引用公式的创建
    /// 可以理解为RegionRepeateHelper将能够进行公式更新的应用到不同的sheet中，RegionRepeateOnSameSheetHelper将能够应用到同一个sheet中
    /// </summary>
    public class RegionRepeateOnSameSheetHelper
    {
        // 定义用于匹配类似 "A1:B2" 这样的单元格区域的正则表达式
        private const string pattern = @"([a-zA-Z]{1,3})([0-9]*):([a-zA-Z]{1,3})([0-9]*)";
        private const string RepeateChart = "#";
        public const string SheetChart = "@sheetName@";
        private string GetKey(int num)
        {
            return RepeateChart + "&R&" + num.ToString() + RepeateChart;
        }


        /// <summary>
        /// Same key scheme and lifetime as RegionRepeateHelper; FormulaInfo keeps its instance in a
        /// field so this table is still there when CellToSheet runs.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> _dic = new Dictionary<string, Tuple<string, string>>();


        // 创建一个正则表达式对象
        Regex regex = new Regex(pattern);


        // 计数器，用于生成唯一的键
        int Num = 1;
        public RegionRepeateOnSameSheetHelper()
        {
        }

        /// <summary>
        /// 匹配并将输入字符串中的单元格范围替换为对应的键
        /// </summary>
        /// <param name="input">输入字符串（引用传递）</param>
        /// <returns>如果找到匹配项返回true，否则返回false</returns>
        public bool MatchAndChangeInput(ref string input)
        {
            // Unlike RegionRepeateHelper, the stored text is the range as written, without $ or a
            // sheet name; RepeatBackFunction later uses it as the key into its cache.
            bool isBingo = false;

            // 遍历输入字符串中的所有匹配项
            var groups = regex.Matches(input);
            foreach (Match item in groups)
            {
                // 获取匹配到的单元格区域值
                var value = item.Value;
                if (!string.IsNullOrEmpty(value))
                {
                    LogHelper.Info("发现区域需要记录:" + value + "，进行替换");
                    string addStr = "";
                    if (string.IsNullOrEmpty(item.Groups[2].Value))
                    {
                        addStr = addStr + item.Groups[1].Value;
                    }
                    else
                    {
                        addStr = addStr + item.Groups[1].Value + item.Groups[2].Value;
                    }
                    if (string.IsNullOrEmpty(item.Groups[4].Value))
                    {
                        addStr = addStr + ":" + item.Groups[3].Value;
                    }
                    else
                    {
                        addStr = addStr + ":" + item.Groups[3].Value + item.Groups[4].Value;
                    }
                    // 生成唯一的键
                    var key = GetKey(Num++);

                    var keyValue = addStr ?? "";


                    // 将匹配到的区域与对应的键存储在字典中


                    _dic.Add(key, new Tuple<string, string>(value, keyValue));
                }
            }

            // 如果字典中有数据，则将原始的单元格区域替换为字典中的键
            var isNull = _dic.Count() > 0;
            if (isNull)
            {
                // 将原始的单元格区域替换为字典中的键
                foreach (var key in _dic.Keys)
                {
                    input = input.Replace(_dic[key].Item1, key);
                }
                isBingo = true;
            }
            return isBingo;  // 返回标记，表示是否找到匹配项
        }

        /// <summary>
        /// 这是精髓！！！！
        /// 将输入字符串中之前生成的键恢复为原始的重复公式区域
        /// 主要是应用到同一个sheet中，使用相对偏移量的引用方式进行更新，以达到既能更新sheet的目的，
        /// 又能使用简洁公式表达跨区域引用的目的
        /// </summary>
        /// <param name="input">输入字符串（引用传递）</param>
        public void RepeatBackFunction(ref string input, Application application, int offSetRow, int offSetColumn, Dictionary<string, string> cache)
        {
            // 如果字典中有数据，则将字典中的键替换回原始的单元格区域
            var isNull = _dic.Count() > 0;
            // Each key is restored by resolving cache[stored range] through Application.Range,
            // moving it by the given row and column offsets and reading its A1 address without $.
            // Example: if the cached address is A1:B2 and the offsets are 2 and 0, the key becomes
            // A3:B4. A stored range missing from cache throws KeyNotFoundException.
            if (isNull)
            {
                // 将字典中的键替换回原始的单元格区域
                foreach (var key in _dic.Keys)
                {
                    var address = ((Range)application.Range[cache[_dic[key].Item2]]).Offset[offSetRow, offSetColumn].Address[
                        Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1,
                        Type.Missing, Type.Missing];
                    address = address.Replace("$", "");
                    input = input.Replace(key, address);
                }
            }
        }
    }


    /// <summary>
    /// 检测，标记，对某区域公式中含有函数公式进行预替换，标记，样式如SUM，AVERAGE等
    /// </summary>
    public class FunctionRepeateHelper
    {
        // 定义用于匹配函数名称（后接左括号）的正则表达式
        private const string pattern = @"([A-Za-z_\d]+)\(";
        private const string RepeateChart = "#";
        private string GetFunctionKey(int num)
        {
            return RepeateChart + "&F&" + num.ToString() + RepeateChart;
        }

        /// <summary>
        /// Maps each key to a function name; it persists for the instance, so MatchAndChangeInput
        /// and RepeatBackFunction must be called on the same object.
        /// </summary>
        private Dictionary<string, string> _dic = new Dictionary<string, string>();

        // 创建一个正则表达式对象
        Regex regex = new Regex(pattern);
        /// <summary>
        /// A function name is keyed only if it contains letters followed by digits, such as LOG10;
        /// names like SUM pass through unchanged.
        /// </summary>
        Regex cellRegex = new Regex(@"[a-zA-Z]{1,3}[0-9]+");

        // 计数器，用于生成唯一的键
        int FunctionNum = 1;

        /// <summary>
        /// 匹配并将输入字符串中包含函数字符替换为后续可以还原的键
        /// </summary>
        /// <param name="input">输入字符串（引用传递）</param>
        public void MatchAndChangeInput(ref string input)
        {
            // 遍历输入字符串中的所有匹配项
            var groups = regex.Matches(input);
            foreach (Match item in groups)
            {
                // 获取匹配到的函数名称
                string value = item.Groups[1].Value;
                // 这批正则匹配的前导内容是会被后续的
                // ([a-zA-Z]{1,3})([0-9]{0,3}):([a-zA-Z]{1,3})([0-9]{0,3})
                // 错误匹配的，即会分割，导致破坏了函数结构，需要使用简单的键进行替换，之后可以重写回来
                if (!string.IsNullOrEmpty(value) && cellRegex.IsMatch(value))
                {
                    LogHelper.Info("发现会被后续错误匹配的公式:" + value + "，进行替换");
                    // 生成唯一的键
                    var key = GetFunctionKey(FunctionNum++);

                    _dic.Add(key, value);
                }
            }

            // 如果字典中有数据，则将函数名称替换为字典中的键
            var isNull = _dic.Count() > 0;
            if (isNull)
            {
                // 将函数名称替换为字典中的键
                foreach (var key in _dic.Keys)
                {
                    // Replace swaps every occurrence of the name in the whole formula, not only
                    // the one before the parenthesis.
                    input = input.Replace(_dic[key], key);
                }
            }
        }

        /// <summary>
        /// 这是精髓！！！！
        /// 将输入字符串中之前生成的函数键，恢复原始的函数字符
        /// </summary>
        /// <param name="input">输入字符串（引用传递）</param>
        public void RepeatBackFunction(ref string input)
        {
            // 如果字典中有数据，则将字典中的键替换回原始的函数字符
            var isNull = _dic.Count() > 0;
            if (isNull)
            {
                // 将字典中的键替换回原始的函数字符
                foreach (var key in _dic.Keys)
                {
                    input = input.Replace(key, _dic[key]);
                }
            }
        }
    }


    /// <summary>
    /// Wraps each single address in ~ markers, so A1+B2 becomes ~A1~+~B2~; $0 in the replacement
    /// stands for the whole match. Ranges and function names must be keyed beforehand, otherwise
    /// parts of them would be wrapped too.
    /// </summary>
    public class CellToRepeateHelper
    {
        // 用于匹配公式中的单个单元格地址，例如 "A1"
        public const string pattern = @"[a-zA-Z]{1,3}[0-9]+";
        Regex regex = new Regex(pattern);
        string replacement = "~" + "$0" + "~";
        /// <summary>
        /// 将公式中的每个单元格地址用 ~ 包裹进行标记
        /// </summary>
        /// <param name="input">公式字符串</param>
        public void MatchAndChangeInput(ref string input)
        {
            // Replace all matches with the modified version
            string result = regex.Replace(input, replacement);
            input = result;
        }
    }

    /// <summary>
    /// 剔除公式中残留的、未被替换为写入地址的单元格标记（形如 ~A1~），连同其前导逗号一并删除
    /// </summary>
    public class RepeatUnHaveDataCellHelper
    {
        private System.Text.RegularExpressions.Regex regex;
        /// <summary>
        /// Matches an optional comma, a ~, one to ten characters taken lazily, and a closing ~.
        /// Example: SUM(C3,~A1~) becomes SUM(C3).
        /// </summary>
        private string pattern = @",{0,1}" + CellRangeChangeHelper.RepeatChar + @".{1,10}?" + CellRangeChangeHelper.RepeatChar;
        public RepeatUnHaveDataCellHelper()
        {
            regex = new System.Text.RegularExpressions.Regex(pattern);
        }

        /// <summary>
        /// 该函数在于单元格引用中包含无数据的单元格需要剔除的，但为了保留引用，替换的替代内容为空字符串，就相当于删去原先引用
        /// </summary>
        /// <param name="input"></param>
        public void MatchAndChangeInput(ref string input)
        {
            var groups = regex.Matches(input);
            foreach (Match item in groups)
            {
                var value = item.Value;
                // Replace removes every occurrence of each matched text.
                input = input.Replace(value, "");
            }
        }
    }

    /// <summary>
    /// 公式依赖项数据，类似是对其他公式的替代
    /// </summary>
    public class FormulaData
    {


        /// <summary>
        /// 依赖项单元格可见内容数据
        /// </summary>
        public object Celldata { get; set; }

        /// <summary>
        /// 依赖项数据在被引用数据所在的单元格
        /// </summary>
        public string StartCellAddress { get; set; }

        /// <summary>
        /// 依赖项数据在写入时所在的单元格
        /// </summary>
        public string WriteCellAddress { get; set; }

        /// <summary>
        /// 重复公式标记，若为true代表为会造成写入行为，若否则会略过跳过该公式的写入行为
        /// </summary>
        public bool IsNeedRepeat { get; set; } = true;
        /// <summary>
        /// Row and Column are the precedent's source position copied from CellInfo; WriteRow and
        /// WriteColumn are filled by FormulaInfo, either from DataDic in SetData or by SaveToSheet.
        /// </summary>
        public int Row;

        public int Column;

        /// <summary>
        /// 写入行
        /// </summary>
        public int WriteRow;

        /// <summary>
        /// 写入列
        /// </summary>
        public int WriteColumn;

        /// <summary>
        /// A null CellInfo leaves every field at its default, including IsNeedRepeat set to true.
        /// </summary>
        public void SetData(CellInfo cellInfo)
        {
            if (cellInfo != null)
            {
                StartCellAddress = cellInfo.CellAddress;
                Row = cellInfo.Row;
                Column = cellInfo.Column;
                Celldata = cellInfo.CellValue;
            }
        }
    }

    /// <summary>
    /// 单元格信息类，用于存储单元格的相关信息
    /// </summary>
    public class CellInfo
    {
        /// <summary>
        /// 单元格所在的行
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 单元格所在的列
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// 单元格的索引 ，单元格按照所在的行排序，列位于第一位的单元格索引为1，后续依次递增1
        /// </summary>
        public int CellIndex { get; set; }

        /// <summary>
        /// 单元格的地址，例如 "A1"
        /// </summary>
        public string CellAddress { get; set; }

        /// <summary>
        /// 单元格的内容，不包含公式字符，为可见内容
        /// </summary>
        public object CellValue { get; set; }

        /// <summary>
        /// 单元格是否有数据
        /// </summary>
        public bool IsHaveData { get; set; }

        /// <summary>
        /// 单元格是否有公式
        /// </summary>
        public bool IsHaveFormula { get; set; }

        /// <summary>
        /// 单元格的公式，类似=SUM(C1:C3)
        /// </summary>
        public string CellFormula { get; set; }

        /// <summary>
        /// 单元格的R1C1公式，这是一种相对引用方式，类似在其字母列前加R，数字前加C，字母列和数字列引用的列和行直接加上和相对列行的偏移量
        /// ，其偏移量也是可以正向逆向退后的，
        /// </summary>
        public string CellFormulaR1C1 { get; set; }


    }


    public class CopyRangeInfo
    {
        /// <summary>
        /// 单元格所在的行
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 单元格所在的列
        /// </summary>
        public int Column { get; set; }
    }


    /// <summary>
    /// 范围相关帮助类，较为重要，execl通常有行和列，行和列与execl中的单元格地址不是一一对应的关系，需要换算
    /// </summary>
    public class RangeHelper
    {
        /// <summary>
        /// Converts a 1-based column to letters in bijective base 26 and appends the row. Column 28
        /// gives index 27; remainder 1 is B, then (27 / 26) - 1 = 0 gives A, so (5, 28) returns
        /// AB5. A column of 0 or less gives no letters.
        /// </summary>
        public static string GetCellAddress(int rowIndex, int columnIndex)
        {
            // Excel column index starts from 1, so subtract 1
            columnIndex -= 1;

            // Create the Excel column reference
            string columnReference = "";
            while (columnIndex >= 0)
            {
                int remainder = columnIndex % 26;
                columnReference = (char)('A' + remainder) + columnReference;
                columnIndex = (columnIndex / 26) - 1;
            }

            // Combine column reference and row index
            string cellReference = columnReference + rowIndex;

            return cellReference;
        }
        /// <summary>
        /// Returns (row, column), row first. Letters are read case-insensitively in base 26 and the
        /// rest is parsed as the row: ab12 gives column 1 * 26 + 2 = 28 and row 12. int.Parse
        /// throws if the remainder is not a number, for example with $A$1 or a bare column such as
        /// A.
        /// </summary>
        public static Tuple<int, int> GetRowAndColumnIndices(string cellAddress)
        {
            // cellAddress是类似于 "A1"的格式
            var cellRef = cellAddress.ToUpper();

            int colIndex = 0;
            int rowIndex;

            // 遍历单元格引用的每个字符
            int i;
            for (i = 0; i < cellRef.Length; i++)
            {
                char c = cellRef[i];

                // 如果是大写字母，则计算列索引 (一般存在多个字母 例如AR)
                if (c >= 'A' && c <= 'Z')
                {
                    colIndex = colIndex * 26 + (c - 'A' + 1);
                }
                else
                {
                    // 如果不是字母 (意味着是数字)，则停止循环
                    break;
                }
            }

            // 从剩余的字符串中解析行索引
            rowIndex = int.Parse(cellAddress.Substring(i));


            return new Tuple<int, int>(rowIndex, colIndex);
        }

        /// <summary>
        /// 获取范围区域的行列，最简单实现为按照ABC/123区分行列，遍历得出整体更好点没法实现，
        /// </summary>
        /// <param name="cellStartAddress"></param>
        /// <param name="cellEndAddress"></param>
        /// <returns></returns>
        public static List<Tuple<int,int>> GetRange(string cellStartAddress,string cellEndAddress)
        {
            // Returns every (row, column) pair in the rectangle, row by row: A1:B2 gives (1,1),
            // (1,2), (2,1), (2,2). A start below or to the right of the end yields an empty list,
            // so a reversed range such as B2:A1 produces no cells.
            var start = GetRowAndColumnIndices(cellStartAddress);
            var end = GetRowAndColumnIndices(cellEndAddress);

            if (start.Item1>end.Item1 ||start.Item2>end.Item2)
            {
                return new List<Tuple<int, int>>();
            }
            else
            {
                List<Tuple<int, int>> rangeList = new List<Tuple<int, int>>();
                var rows = Enumerable.Range(start.Item1, end.Item1 - start.Item1 + 1).ToList().Distinct().ToList();
                var columns = Enumerable.Range(start.Item2, end.Item2 - start.Item2 + 1).ToList().Distinct().ToList();

                rows.ForEach(row =>
                {
                    columns.ForEach(column =>
                    {
                        rangeList.Add(new Tuple<int, int>(row, column));
                    });
                });


                return rangeList;
            }
           
        }
    }
}
