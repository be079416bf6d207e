using System.ComponentModel;

namespace WordVstoTest.Entity
{
    /// <summary>
    /// The Description attributes hold display text and can be read through System.ComponentModel
    /// reflection.
    /// </summary>
    public enum TableType
    {
        /// <summary>
        /// 非审核表格
        /// </summary>
        [Description("普通表格")]
        NormalTable,
        /// <summary>
        /// 审核表格
        /// </summary>
        [Description("审核表格")]
        ExaminationTable
    }
}
