/*
 * Holds one copied association bookmark and replays it at paste time. Assigning
 * AssociateEntityItem copies the item's flags, name, state and remark onto this object and stores
 * a CloneByPaste of its choice association. PasteAssociation later builds a fresh association from
 * that stored copy and binds it to the pasted bookmark. It registers the result with
 * BookmarkDataCore and, when a title bookmark was captured, pastes and links that title bookmark
 * too.
 */
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using System;
using System.Security.AccessControl;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;

namespace WordVstoTest
{
    public partial class AssociationRangeInfo : RangeInfo
    {
		private AssociateEntityItem _associateEntityItem;

		public string SourceRemark { get; set; }

		public AssociateEntityItem AssociateEntityItem
        {
            get{ return _associateEntityItem; }
            set
			{
				// A null assignment is ignored, so the previous item and every copied flag stay as
				// they were.
				if (value != null)
				{
					IsThreeTableType = value.IsThreeTableType;
					IsOnlyText = value.IsOnlyText;
					AssociateEntityItemName = value.Name;
					AssociateState = value.AssociateState;
					SourceRemark = value.SourceRemark;
					_associateEntityItem = value;
					// PasteAssociation reads this stored copy; when the item has no
					// ChoiceAssociation it becomes null, and PasteAssociation then returns null.
					ChoiceAssociationInfoEntity = value.ChoiceAssociation?.CloneByPaste();
				}
			}
        }

        /// <summary>
        /// 表格是否是三个以上,复选使用
        /// </summary>
        /// <value></value>
        public bool IsThreeTableType { get; set; }

        public bool IsOnlyText { get; set; }

        public AssociateState AssociateState { get; set; }

        public TitleBookRangeInfo TitleBookRangeInfo { get; set; }

		//暂存关联信息
		public ChoiceAssociationInfoEntity ChoiceAssociationInfoEntity { get; private set; }

		/// <summary>
		/// bookmark and bookMarkRange describe the pasted association bookmark; baseRange is the
		/// whole paste range and is only passed on to the title bookmark paste.
		/// </summary>
		public AssociateEntityItem PasteAssociation(Bookmark bookmark, Range bookMarkRange, Range  baseRange)
        {            
            if (ChoiceAssociationInfoEntity != null)
            {
                var choiceAssociationInfoEntity = new ChoiceAssociationInfoEntity();
                if (IsThreeTableType)
                {
                    choiceAssociationInfoEntity.Name = this.AssociateEntityItemName;
                }
                else
                {
                    choiceAssociationInfoEntity.Name = this.AssociateEntityItemName;
                }

                this.ChoiceAssociationInfoEntity.AssociateFiles.ForEach(file => {
                   choiceAssociationInfoEntity.AssociateFiles.Add(file.CloneByPaste());
                });
                var  newPastedassociate = new AssociateEntityItem(choiceAssociationInfoEntity, true);
                Document doc = Globals.ThisAddIn.Application.ActiveDocument;
				Range bookmarkRange, validateRange;

				// The range is rebuilt on the active document from the given start and end
				// positions, so bookmarkRange belongs to the active document.
				bookmarkRange = doc.Range(bookMarkRange.Start, bookMarkRange.End);
				validateRange = bookmarkRange;
				// For text-only associations the page is read from the range returned by
				// GetRangeExpandAndReturnPreRange over paragraphs; otherwise it is read from the
				// bookmark range itself.
				if (this.IsOnlyText)
				{
					validateRange = ClipHistoryItem.GetRangeExpandAndReturnPreRange(bookmarkRange, WdUnits.wdParagraph);
				}

				choiceAssociationInfoEntity.BMark = bookmark;
				choiceAssociationInfoEntity.BKRange = bookmarkRange;

				newPastedassociate.BookMKName = choiceAssociationInfoEntity.BMark.Name;
				newPastedassociate.IsOnlyText = IsOnlyText;
                newPastedassociate.AssociateState = AssociateState;
                newPastedassociate.IsThreeTableType = IsThreeTableType;
				newPastedassociate.SourceRemark = SourceRemark;
                // Registration comes before the title link is added, so AddTitleBMark works on an
                // item already held by BookmarkDataCore.
                BookmarkDataCore.GetInstance().AddItem(newPastedassociate);

                if (this.TitleBookRangeInfo != null)
                {
                    var titleBookmark = this.TitleBookRangeInfo.PasteBookMark(baseRange);
                    newPastedassociate.AddTitleBMark(titleBookmark);
                }

				// wdActiveEndPageNumber gives the page that holds the end of validateRange.
				choiceAssociationInfoEntity.PageNo = validateRange.Information[WdInformation.wdActiveEndPageNumber];
				return newPastedassociate;
            }
            return null;
        }
    }
}
