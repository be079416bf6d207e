/*
 * Base for objects bound to an OLE object or file path that write their content into a worksheet.
 * Callers go through DoGenerate, which checks IsReady and then calls the subclass's Generate.
 * DoGenerate logs failures rather than rethrowing them, so one object cannot stop a run. Init,
 * CreateOleObj and Generate are left to subclasses.
 */
using System;
using WordVstoTest.Entity;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// Ole对象父类
    /// </summary>
    public abstract class OleObjectBase: DisposableObj
    {
        /// <summary>
        /// 所对应的Id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// OLE对象
        /// </summary>
        public OleObj OleObject { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 对象类型
        /// </summary>
        public abstract string WOleObjectType { get; }
        /// <summary>
        /// 获取对象描述（用于日志输出）
        /// </summary>
        public virtual string Description { get { return WOleObjectType; } }
        protected override void FinalizeResource()
        {
            // Only drops the reference; the OLE object itself is not disposed here.
            if(OleObject != null)
            {
                OleObject = null;
            }
        }
        /// <summary>
        /// 是否为网站
        /// </summary>
        public bool IsWebUrl = false;
        /// <summary>
        /// OLE对象保存进工作簿
        /// </summary>
        public virtual void BindSaveWorkBook(Spire.Xls.Workbook workbook)
        { }
        /// <summary>
        /// 是否已经为生成底稿做好准备工作
        /// </summary>
        public virtual bool IsReady { get { return true; } }
        /// <summary>
        /// 进行生成准备
        /// </summary>
        public void DoGenerate(GenerateLinkSheeetHelper generateLinkSheeetHelper, Spire.Xls.Worksheet worksheet,
            int beginRow, out int savedRow)
        {
            // If the object is not ready, savedRow stays beginRow. Generate receives this same out
            // variable, so after an exception it holds whatever Generate last assigned, or
            // beginRow if Generate assigned nothing.
            savedRow = beginRow;//默认保存行数为起始行
            try
            {
                if(IsReady)
                {
                    Generate(generateLinkSheeetHelper, worksheet, beginRow, out savedRow);
                }
                else
                {
                    LogHelper.Error("[" + Description + "] [" + FilePath + "] 未能准备好，跳过底稿生成！");
                }
            }
            catch(Exception ex)
            {
                LogHelper.Error(string.Format("[{0}] [{1}]Generate Exception：{2}", Description, FilePath, ex));
            }
        }
        /// <summary>
        /// 以Sheet的方式生成底稿   继承类重写该方法
        /// </summary>
        protected abstract void Generate(GenerateLinkSheeetHelper workbook, Spire.Xls.Worksheet worksheet,
            int beginRow, out int savedRow);
        /// <summary>
        /// 初始化取值到内存  继承类重写该方法
        /// </summary>
        public abstract void Init();
        /// <summary>
        /// 生成Ole对象  继承类重写该方法
        /// </summary>
        public abstract void CreateOleObj();
    }
}
