/*
 * Hands out worksheets of one save workbook for linked data. Each distinct pair of key and hash
 * code gets one new empty sheet, named with a running number suffix. Later requests with the same
 * pair return that same sheet, and isneedCopy reports whether the sheet was just created. A second
 * map keeps one set of formula cell strings per pair, created empty on first request and returned
 * by reference afterwards.
 */
using System;
using System.Collections.Generic;
using Spire.Xls;

namespace WordVstoTest.Unities;

public class GenerateLinkSheeetHelper : DisposableObj
{
    public GenerateLinkSheeetHelper(Workbook saveWorkbook)
    {
        _saveWorkbook = saveWorkbook;
    }

    private Workbook _saveWorkbook;

    public const string LinkDataSheetName = "公式关联sheet";
        
    private string GetLinkDataKey(int index)
    {
        var str = SpireGenerateHelper.GetRemaider(index);
        return $"{LinkDataSheetName}{str}";
    }

    /// <summary>
    /// Counter for sheet names. It starts at 1 and is read before it is incremented, so the first
    /// new sheet is named with GetRemaider(1) and the next with GetRemaider(2).
    /// </summary>
    private int _num = 1;
        
    private Dictionary<Tuple<string, int>, string> LinkDataSheetKeyDir = new Dictionary<Tuple<string, int>, string>();

    private Dictionary<Tuple<string,int>,HashSet<string>> LinkDataSheetFormulaCellDir = new Dictionary<Tuple<string, int>, HashSet<string>>();

    /// <summary>
    /// Chart sheets are created unnamed and are not recorded in either map, so each call adds
    /// another sheet.
    /// </summary>
    public Worksheet CreateChartLinkDataSheet()
    {
        var worksheet = _saveWorkbook.CreateEmptySheet();
        return worksheet;
    }
    public HashSet<string> CreateOrGetFormulaCells(Tuple<string, int> key)
    {
        if (LinkDataSheetFormulaCellDir.TryGetValue(key, out var result))
        {
            return result;
        }
        result = new HashSet<string>();
        LinkDataSheetFormulaCellDir.Add(key,result);
        return result;
    }
    public Worksheet CreateFormulaLinkDataSheet(string key,int hashCode,out bool isneedCopy)
    {
        var tuple = new Tuple<string,int>(key, hashCode);
        isneedCopy = false;
        // For a known pair, the sheet is found again by its stored name and isneedCopy stays
        // false.
        if (LinkDataSheetKeyDir.TryGetValue(tuple, out var sheetName))
        {
            return _saveWorkbook.Worksheets[sheetName];
        }

        sheetName = GetLinkDataKey(_num++);
        var worksheet = _saveWorkbook.CreateEmptySheet(sheetName);
        LinkDataSheetKeyDir.Add(tuple,sheetName);
        isneedCopy = true;
        return worksheet;
    }

    protected override void FinalizeResource()
    {
        base.FinalizeResource();
        _saveWorkbook = null;
    }
}
