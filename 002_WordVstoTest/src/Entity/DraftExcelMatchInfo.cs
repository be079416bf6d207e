/*
 * Tracks one generated draft workbook: its current path, its earlier paths, a draft number
 * starting at 1, the generation time string and a GUID. ToString joins the time, GUID and number
 * with SplitStr. AddHistory collects previous paths without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WordVstoTest.Entity
{
    public class DraftExcelMatchInfo
    {
        /// <summary>
        /// Separator used by ToString; if a time string or GUID contains it, the joined text can no
        /// longer be split back into three parts.
        /// </summary>
        public const string SplitStr = "#";

        /// <summary>
        /// 创建新草稿excel 缓存匹配信息
        /// </summary>
        /// <param name="excelPath"></param>
        /// <param name="timeStr"></param>
        /// <param name="guid"></param>
        public DraftExcelMatchInfo(string excelPath, string timeStr, string guid)
        {
            DraftExcelNo = 1;
            ExcelPath = excelPath;
            GenerateDateTime = timeStr;
            Guid = guid;
            AssociateLinkExcelLocDic = new Dictionary<string, string>();
            HistoryExcelPath = new List<string>();
        }

        /// <summary>
        /// Excel路径
        /// </summary>
        public string ExcelPath { get; set; }
        /// <summary>
        /// 历史excelPath集合
        /// </summary>
        public List<string> HistoryExcelPath { get; set; }
        /// <summary>
        /// 草稿excel编号
        /// </summary>
        public int DraftExcelNo { get; set; }
        /// <summary>
        /// 生成excel时间
        /// </summary>
        public string GenerateDateTime { get; set; }
        /// <summary>
        /// 唯一编号
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// 关联的书签信息集合
        /// </summary>
        public Dictionary<string, string> AssociateLinkExcelLocDic { get; set; }

        public override string ToString()
        {
            // For GenerateDateTime "t", Guid "g" and DraftExcelNo 1, this returns "t#g#1".
            return GenerateDateTime + SplitStr + Guid + SplitStr + DraftExcelNo;
        }

        /// <summary>
        /// 添加历史文件
        /// </summary>
        /// <param name="path"></param>
        public void AddHistory(string path)
        {
            // Null or empty paths are ignored, and a list set to null through the property is
            // recreated before adding. Contains compares strings exactly, so two paths that differ
            // only in case are both added.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (this.HistoryExcelPath == null)
            {
                this.HistoryExcelPath = new List<string>();
            }
            if (!this.HistoryExcelPath.Contains(path))
            {
                this.HistoryExcelPath.Add(path);
            }
        }

    }
}
