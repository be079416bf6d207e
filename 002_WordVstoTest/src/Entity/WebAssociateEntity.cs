using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;

namespace WordVstoTest.Entity
{
    /// <summary>
    /// choice文件关联信息对象
    /// </summary>
    public class ChoiceAssociationInfoEntity
    {
        /// <summary>
        /// 唯一编号
        /// </summary>
        private string _id;

        /// <summary>
        /// 书签对象
        /// </summary>
        public Bookmark BMark { get; set; }
        /// <summary>
        /// 书签范围
        /// </summary>
        public Range BKRange { get; set; }
        /// <summary>
        /// 页号
        /// </summary>
        public int PageNo { get; set; }

        /// <summary>
        /// Starts with a fresh Guid and an empty file list.
        /// </summary>
        public ChoiceAssociationInfoEntity()
        {
            this.ID = Guid.NewGuid().ToString();
            this.AssociateFiles = new List<SourceInfoEntity>();
        }
        /// <summary>
        /// 唯一编号
        /// </summary>
        public string ID
        {
            get
            {
                // A null or empty id gets a new Guid on first read, so ID is never empty.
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
        /// 关联状态
        /// </summary>
        public AssociateState Associate { get; set; }

        /// <summary>
        /// 控件的名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 文件备注说明
        /// </summary>
        public string SourceRemark { get; set; }
        /// <summary>
        /// 审核状态
        /// </summary>
        public AuditingState Auditing { get; set; }
        /// <summary>
        /// 审核描述
        /// </summary>
        public string AuditingDesc { get; set; }
        /// <summary>
        /// 关联文件集合
        /// </summary>
        public List<SourceInfoEntity> AssociateFiles { get; set; }

        /// <summary>
        /// 判断当前数据是否来自审核对象
        /// </summary>
        public bool IsFromAuditing { get; set; }
        /// <summary>
        /// 是否是证券三表 true为是
        /// </summary>
        public bool IsThreeTableType { get; set; }

    }

    /// <summary>
    /// 文件标记信息
    /// </summary>
    public class MarkInfo
    {
        /// <summary>
        /// Each mark gets its own Guid when created.
        /// </summary>
        public MarkInfo()
        {
            this.ID = Guid.NewGuid().ToString();
        }
        /// <summary>
        /// 唯一编号
        /// </summary>
        private string _id;
        /// <summary>
        /// 唯一编号
        /// </summary>
        public string ID
        {
            get
            {
                // An empty id set later is replaced by a new Guid on the next read.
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
        /// 展示的字符串
        /// </summary>
        public string DescStr { get; set; }

        /// <summary>
        /// 是否需要从网络中下载文件
        /// </summary>
        public bool IsWebUrl { get; set; }

        /// <summary>
        /// 下载文件的本地路径
        /// </summary>
        public string DownLoadPath { get; set; }
    }
}
