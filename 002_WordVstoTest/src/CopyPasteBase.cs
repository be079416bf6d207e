/*
 * Shared copy and paste logic for association bookmarks. At copy time CreateBookmarkRangeInfo
 * records the copied range, and GroupBookMarks splits its bookmarks into association bookmarks and
 * title bookmarks. Each association bookmark becomes an AssociationRangeInfo holding offsets
 * measured back from the range end. Title bookmarks go into _titleInfos by association id, which
 * GetAssociationFromAssociationRangeInfo reads afterwards, so grouping must come first.
 * MergeOleObj carries the copied associations' OLE objects into the target document when it
 * differs from the source document.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using WordVstoTest.Common;
using WordVstoTest.ViewModels;

namespace WordVstoTest
{
	public abstract class CopyPasteBase : NotifyPropertyObject, IPasteOperation
	{
        protected DocumentData _documentData;

        public CopyPasteBase(DocumentData data)
        {
            _documentData = data;
        }

		private bool _isCurrent;

		public bool IsCurrent
		{
			get { return _isCurrent; }
			set
			{
				_isCurrent = value; OnpropertyChanged("IsCurrent");
			}
		}


		public abstract void CopyFromRange(Range range);
		public abstract void Pasted(Range range);

		/// <summary>
		/// 自己拷贝并粘贴到文档B再粘贴到A文档特殊情况下使用?
		/// </summary>
		public int CurrentDocId { get; set; }
		/// <summary>
		/// 一次复制的范围起始范围
		/// </summary>
		public int RangeStart { get; set; }
		/// <summary>
		/// 一次复制的范围结束范围
		/// </summary>
		public int RangeEnd { get; set; }
		/// <summary>
		/// 获取一次复制的OLE对象，加入缓存OLE对象的标识
		/// </summary>
		public bool IsHaveCacheOleObj { get; set; }

		/// <summary>
		/// 这次粘贴的OLE Objs 语它用于，当文档A复制到文档B中，
		/// OLE对象要手动移动到资源文档B中
		/// </summary>
		protected List<OleObj> _pastedOleObj = new List<OleObj>();
		/// <summary>
		/// Filled at copy time and read by the subclasses' Pasted; CutPaste may replace it at paste
		/// time.
		/// </summary>
		public List<AssociationRangeInfo> AssociationRangeInfos { get; set; }=new List<AssociationRangeInfo>();
        /// <summary>
        /// Keyed by association id; entries are only ever added, so it gathers title bookmarks
        /// across every grouping run on this instance.
        /// </summary>
        protected Dictionary<string, TitleBookRangeInfo> _titleInfos = new Dictionary<string, TitleBookRangeInfo>();

        public bool IsCurrentDocPaste(Range range)
		{
			if (_documentData.Doc == range.Document) { return true; }
			return false;
		}

		/// <summary>
		/// 点击复制 只会执行一次
		/// </summary>
		public void GetCopyOleObj()
		{
			// Collects the ids of OLE objects referenced by the copied associations; infos with no
			// resolved AssociateEntityItem are skipped.
			var keys = Unities.SpireGenerateHelper.GetAssociationsOleObject(this.AssociationRangeInfos.Select(x => x.AssociateEntityItem).Where(x => x != null)).SelectMany(x => x.Item2).Select(x => x.Id).ToList();
            Dictionary<string, OleObj> dic = DocumentData.GetOleObjs(_documentData.Doc).ToDictionary(x => x.Name, u => u);
            // Ids with no same-named OLE object in the source document are dropped.
            List<OleObj> needItems = keys.Select(x => {
				dic.TryGetValue(x,out var result);
                return result;
			}).Where(x =>x !=null).ToList();
			this._pastedOleObj = needItems;
        }

		/// <summary>
		/// 创建自复制动作之后，再执行粘贴动作调用该方法合并OLE对象
		/// </summary>
		public void MergeOleObj(Range range)
		{
			// The source objects are looked up once per copy, and later pastes of the same copy
			// reuse _pastedOleObj.
			if (!this.IsHaveCacheOleObj)
			{
				GetCopyOleObj();

				this.IsHaveCacheOleObj = true;
			}

			if (this._pastedOleObj.Count() > 0)
			{
				// Pasting into the source document needs no merge, so only a different target
				// document is written to.
				if (!this.IsCurrentDocPaste(range))
				{
					var doc = range.Document;
					Dictionary<string, OleObj> dic =  WordVstoTest.Common.DocumentData.GetOleObjs(doc).ToDictionary(x => x.Name, u => u);

					this._pastedOleObj.ForEach(item =>
					{
						//因为文件名称中包含时间信息，因此影响到这里
						if (!dic.TryGetValue(item.Name, out OleObj self))
						{
							// Objects already in the target under the same name are kept as they
							// are; only missing names are added, and the whole set is saved back.
							dic.Add(item.Name, item);
						}
					});
					var array = dic.Values.ToList();
					DocumentData.SaveWorkBook(array, doc);
				}
			}
		}

		/// <summary>
		/// 安全性校验，分组非复制范围内的书签、非以embookmark开头的书签，返回书签列表
		/// </summary>
		/// <param name="bookmarks"></param>
		/// <returns></returns>
		public List<Bookmark> GroupBookMarks(int rangeStart, int rangeEnd, Bookmarks bookmarks)
		{
			var _bookMarks = new List<Bookmark>();
			foreach (Bookmark bookmark in bookmarks)
			{
				//非embookmark开头的书签不再检查
				if (IsUnNeedCopyBookmark(bookmark))
				{
					continue;
				}
				else
				{
					LogHelper.Info("当前包含书签:" + bookmark.Name);
					// Title bookmarks are never returned. One is kept only when the title helper
					// maps it to an association id, and a second one for the same id would make
					// Dictionary.Add throw.
					if (bookmark.Name.StartsWith("titleBMark", System.StringComparison.OrdinalIgnoreCase))
					{
						var id = Globals.ThisAddIn.Current.AllAssociationViewModel.AssociationTitleBookmarkHelper.GetAssociationId(bookmark.Name);
						if (!string.IsNullOrEmpty(id))
						{
							TitleBookRangeInfo titleBookRangeInfo = new TitleBookRangeInfo();
							titleBookRangeInfo.InitRangeInfo(rangeStart, rangeEnd, bookmark);
							_titleInfos.Add(id, titleBookRangeInfo);
						}
					}
					else
					{
						_bookMarks.Add(bookmark);
					}
				}
			}
			return _bookMarks;
		}

		/// <summary>
		/// 从servic中获取对应的关联信息集合
		/// </summary>
		protected void GetAssociationFromAssociationRangeInfos(ICollection<AssociateEntityItem> collection)
		{
			this.AssociationRangeInfos.ForEach(x =>
			{
				GetAssociationFromAssociationRangeInfo(collection, x);
			});
		}

		protected void GetAssociationFromAssociationRangeInfo(ICollection< AssociateEntityItem> collection,
			AssociationRangeInfo rangeInfo
			)
		{
			// Matches by bookmark name and takes the first hit; with no match the info keeps a
			// null AssociateEntityItem.
			var item = collection.FirstOrDefault(z => z.BookMKName == rangeInfo.BookMKName);
			if (item != null)
			{
                  if(this._titleInfos.TryGetValue(item.ID, out var btInfo))
				{
					rangeInfo.TitleBookRangeInfo = btInfo;
				}
				rangeInfo.AssociateEntityItem = item;
			}
		}

		/// <summary>
		/// 复制时获取当前文档含有的所有书签信息，书签信息是经过处理后的，包括开始索引、Service信息
		/// </summary>
		public List<AssociationRangeInfo> CreateBookmarkRangeInfo(Range range)
		{
			var bookmarks = range.Bookmarks;
			int rangeStart = range.Start;
			int rangeEnd = range.End;

			//记录复制时的范围
			RangeStart = rangeStart;
			RangeEnd = rangeEnd;

			var lists = new List<AssociationRangeInfo>();
			var needCopyBookmarks = GroupBookMarks(rangeStart, rangeEnd, bookmarks);

			needCopyBookmarks.ForEach(bookmark =>
			{
				AssociationRangeInfo rangeInfo = CreateBookmarkRangeInfo(rangeStart, rangeEnd, bookmark);
				
				lists.Add(rangeInfo);
			});


			return lists;
		}

		/// <summary>
		/// 安全性检查判断是否为指定类型的书签，于描述一致则清空service里对应的计数
		/// </summary>
		public void PrePaste()
		{
			this.AssociationRangeInfos.ForEach(info =>
			{
				info.PreCheckNeedCreateBookMark();
			});

		}

		protected bool IsUnNeedCopyBookmark(Bookmark bookmark)
		{
			// Names starting with embookmark or titleBMark, in any letter case, are kept; empty
			// names and all other names are skipped.
			if (string.IsNullOrEmpty(bookmark.Name) || (!bookmark.Name.StartsWith("embookmark", System.StringComparison.OrdinalIgnoreCase) && !bookmark.Name.StartsWith("titleBMark", System.StringComparison.OrdinalIgnoreCase)))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 创建书签范围信息:开始位置、结束位置
		///  拷贝并粘贴主文档时该方法不会被执行
		/// </summary>
		/// <param name="bookmark"></param>
		/// <returns></returns>
		public AssociationRangeInfo CreateBookmarkRangeInfo(int rangeStart, int rangeEnd, Bookmark bookmark)
		{
			AssociationRangeInfo info = new AssociationRangeInfo();
			info.BookMKName = bookmark.Name;
			#region 优化几百KB文档大概快1-3秒
			// Offsets count back from the copied range's end. For a range 100..200 and a bookmark
			// 120..150, the end offset is 50 and the start offset is min(80, 100) = 80. A bookmark
			// ending after 200 gets end offset 0, and one starting before 100 is capped at the
			// range length, 100.
			info.BookMarkRangeEndOffSet = rangeEnd - bookmark.End < 0 ? 0 : rangeEnd - bookmark.End;
			var start = rangeEnd - bookmark.Start;
			info.BookMarkRangeStartOffSet = Math.Min(start, rangeEnd - rangeStart);
			#endregion
			return info;
		}
	}
}
