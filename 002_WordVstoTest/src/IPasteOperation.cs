using Microsoft.Office.Interop.Word;

namespace WordVstoTest
{
    /// <summary>
    /// 复制粘贴书签操作
    /// </summary>
    public interface IPasteOperation
    {
        /// <summary>
        /// 记录复制(剪切)区域内的书签
        /// </summary>
        void CopyFromRange(Range range);

        /// <summary>
        /// 粘贴前处理
        /// </summary>
        void PrePaste();

        /// <summary>
        /// 粘贴后处理
        /// </summary>
        void Pasted(Range range);
    }
}
