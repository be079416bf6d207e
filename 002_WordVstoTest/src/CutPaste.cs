/*
 * Cut-and-paste handler, where copying only logs the bookmark count. At paste, if nothing was
 * collected and the pasted range holds bookmarks, the infos are built from the bookmarks now at
 * the paste location and resolved against BookmarkDataCore.NeedRemoveAssociation. Otherwise the
 * collected infos paste their bookmarks.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using WordVstoTest.Entity;

namespace WordVstoTest
{
	public class CutPaste : CopyPasteBase
	{
		public CutPaste(WordVstoTest.Common.DocumentData data) : base(data)
		{

		}

		/// <summary>
		/// 安全性校验 同一个文档之内剪切并粘贴，不应该出现重复的书签，若出现了不应该是处理逻辑的BUG?
		/// </summary>
		/// <param name="range"></param>
		public override void CopyFromRange(Range range)
		{
			LogHelper.Info("当前书签数量:" + Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Count.ToString());
		}

		/// <summary>
		/// 安全性检查，若当前该文档已复制过并且还存在当前Service中，不会再走该流程，若粘贴次数大于1则说明存在异常，直接返回，不执行自动创建书签流程
		/// 因为当前业务逻辑没有在右键菜单中呈现粘贴选项，当直接执行粘贴操作时Service中所有书签目标语!=0了，不太好区分
		/// </summary>
		/// <param name="range"></param>
		public override void Pasted(Range range)
		{
			var bookmarks = range.Bookmarks;
			if (AssociationRangeInfos.Count() == 0 && bookmarks.Count > 0)
			{
				//剪切并粘贴时，初始化时记录的范围信息已经发生改变了
				List<AssociationRangeInfo> lists = new List<AssociationRangeInfo>();
				int rangeStart = range.Start;
				int rangeEnd = range.End;

				var needCopyBookmarks = GroupBookMarks(rangeStart, rangeEnd, bookmarks);
				needCopyBookmarks.ForEach(bookmark =>
				{

					LogHelper.Info("当前包含书签:" + bookmark.Name);
					AssociationRangeInfo rangeInfo = CreateBookmarkRangeInfo(rangeStart, rangeEnd, bookmark);
					
					GetAssociationFromAssociationRangeInfo(BookmarkDataCore.GetInstance().NeedRemoveAssociation,rangeInfo);
					
					lists.Add(rangeInfo);
					// The bookmark already exists in the pasted text, so its own range is passed;
					// if no association matched, PasteAssociation returns null and nothing is
					// registered.
					rangeInfo.PasteAssociation(bookmark,bookmark.Range, range);
				});

				this.AssociationRangeInfos = lists;
				// Cleared after the loop so that each bookmark is matched against the full list
				// first.
				BookmarkDataCore.GetInstance().NeedRemoveAssociation.Clear();
			}
			else
			{
				this.AssociationRangeInfos.ForEach(info =>
				{
					info.PasteBookMark(range);
				});
			}


		}
	}
}
