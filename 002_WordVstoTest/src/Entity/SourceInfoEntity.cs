using System;
using System.Collections.Generic;

namespace WordVstoTest.Entity
{
    /// <summary>
    /// One linked source range from a workbook, with its marks and cell data.
    /// </summary>
    public class SourceInfoEntity
    {
        /// <summary>
        /// 唯一编号
        /// </summary>
        private string _id;

        /// <summary>
        /// A new instance gets a fresh Guid id.
        /// </summary>
        public SourceInfoEntity()
        {
            this.ID = Guid.NewGuid().ToString();
        }
        /// <summary>
        /// 路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// sheet名称 
        /// </summary>
        public string SheetName { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        public string Area { get; set; }

        /// <summary>
        /// 标记 
        /// </summary>
        public string SourceMark { get; set; }

        /// <summary>
        /// 标记集合
        /// </summary>
        public List<MarkInfo> MarkInfoList { get; set; }

        /// <summary>
        /// WPS/Excel
        /// </summary>
        public SourceType SourceType { get; set; }

        /// <summary>
        /// excel mac 平台关联类型
        /// </summary>
        public AssociateType AssociateType { get; set; }

        /// <summary>
        /// 剪切板数据
        /// </summary>
        public object ClipBoardData { get; set; }

        /// <summary>
        /// 自定义数据
        /// </summary>
        public object CustomData { get; set; }

        /// <summary>
        /// 数据集合
        /// </summary>
        public List<ExcelData> Data { get; set; }

        /// <summary>
        /// 唯一编号
        /// </summary>
        public string ID
        {
            get
            {
                // An empty id is replaced by a new Guid on read, so ID is never null or empty.
                if (string.IsNullOrEmpty(this._id))
                {
                    this._id = Guid.NewGuid().ToString();
                }
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

         /// <summary>
        /// 文件备份地址
        /// </summary>
        public string FileCopyPath { get; set; }

        /// <summary>
        /// 判断当前的文件是否为一个图表的数据
        /// </summary>
        public bool IsChartData { get; set; }
    }

    /// <summary>
    /// One cell value, by row and column.
    /// </summary>
    public class ExcelData
    {
        public int Row;
        public int Column;
        public string Value;
    }
}
