/*
 * Copy-and-paste handler: copying collects the range's association bookmarks and resolves each
 * against the document's associations, and pasting re-creates every collected bookmark at the
 * target range.
 */
using Microsoft.Office.Interop.Word;
using System.Collections.Generic;

namespace WordVstoTest
{
	public class CopyPaste : CopyPasteBase
	{
		public CopyPaste(WordVstoTest.Common.DocumentData data) : base(data)
		{

		}
		public override void CopyFromRange(Range range)
		{
			List<AssociationRangeInfo> list = CreateBookmarkRangeInfo(range);
			AssociationRangeInfos = list;
			// This must run after CreateBookmarkRangeInfo, which fills the title bookmark table
			// that the lookup reads.
			GetAssociationFromAssociationRangeInfos(_documentData.AllAssociationViewModel.AllAssociation);

		}

		/// <summary>
		/// 直接粘贴不同文档的情况下，需要根据信息创建书签并从当前文件添加书签信息到本地
		/// </summary>
		/// <param name="range"></param>
		public override void Pasted(Range range)
		{
			AssociationRangeInfos.ForEach(info =>
			{
				info.PasteBookMark(range);
			});
		}


	}
}
