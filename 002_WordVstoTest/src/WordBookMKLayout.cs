/*
 * Maps each association's bookmark to a vertical pixel band in the active document and turns a
 * scroll position back into an association. RefreshBooksLayout lays out page start offsets and
 * lets IsNeedRefreshBookInfo pick the bookmarks whose character range moved. It recomputes their
 * LayoutInfo through SetLayoutInfoByAssociation, then rebuilds MatchInfos with a margin of
 * deltaHeigh pixels. GetMatchAssociation consults ForcePxIds first, then MatchInfos, then the
 * nearest band start. DoCheckBooksChanged, queued by CheckBooksChanged, drops associations whose
 * bookmark is gone or, when asked, empty. BookMKLayoutDic, MatchInfos, ForcePxIds and TotalHeigh
 * are the state all these steps share.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WordVstoTest.Common;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;

namespace WordVstoTest
{
    public class WordBookMKLayout : OnlyUseAssociationViewModelBase
    {
        public Window ActiveWindow => Globals.ThisAddIn.Application.ActiveWindow;
        public Pages ActiveWindowPages => ActiveWindow.ActivePane.Pages;
        public ICollection<AssociateEntityItem> AllAssociations { get { return Datas.AllAssociation; } }
        public SequentialOnlyTaskManager SequentialRefreshDeleteTaskManager { get; set; }
        object _lockObj = new object();
        /// <summary>
        /// Pixel height of the whole document as last computed by RefreshBooksLayout: page count
        /// times the height of page 1.
        /// </summary>
        public int TotalHeigh = 0;
        public List<MatchInfo> MatchInfos = new List<MatchInfo>();
        public Dictionary<string, LayoutInfo> BookMKLayoutDic = new Dictionary<string, LayoutInfo>();
        /// <summary>
        /// Margin in pixels added above and below each bookmark band in BuildMatchInfos.
        /// </summary>
        int deltaHeigh = 10;
        /// <summary>
        /// Pixel position to association ID pairs set by SetLayoutItemPx; these take priority over
        /// MatchInfos in GetMatchAssociation.
        /// </summary>
        Dictionary<int, string> ForcePxIds = new Dictionary<int, string>();
        public WordBookMKLayout(AllAssociationViewModel data) : base(data)
        {
            SequentialRefreshDeleteTaskManager = new SequentialOnlyTaskManager("CheckWorkbookDelete");
        }
        private class RangeLineInfo
        {
            public int PageNum { get; set; }
            public int RangeStart { get; set; }
            public int StartPx { get; set; }
            public int EndPx { get; set; }
        }
        /// <summary>
        /// Returns one fifth of the window height, using UsableHeight under WPS and Height
        /// otherwise. For example, a height of 1000 gives 200. If the WPS call throws, Height is
        /// used instead.
        /// </summary>
        public int HalfPageHeigh
        {
            get
            {
                int heigh = 0;
                try
                {
                    if (Globals.ThisAddIn.AppType == AppType.Wps)
                    {
                        heigh = ActiveWindow.UsableHeight / 5;
                    }
                    else
                    {
                        heigh = ActiveWindow.Height / 5;
                    }
                }
                catch (Exception ex)
                {
                    heigh = ActiveWindow.Height / 5;
                    LogHelper.Info($"HalfPageHeigh exception：{ex}");
                }
                return heigh;
            }
        }
        public void RefreshBooksLayout()
        {
            Dictionary<int, int> pagePx;
            try
            {
                LogHelper.Info($"开始进行书签位置刷新 [ThreadId:{Thread.CurrentThread.ManagedThreadId}]");
                int heigh = 0;
                // The whole dictionary update and MatchInfos rebuild happens under _lockObj, so
                // two refreshes cannot interleave.
                lock (_lockObj)
                {
                    // Set of bookmark names currently in the document, built once so the parallel
                    // check below does not query the document for each association.
                    Dictionary<string, bool> bookMaps = new Dictionary<string, bool>(WordHelper.ActiveDoc.Bookmarks.Count);
                    foreach (Bookmark item in WordHelper.ActiveDoc.Bookmarks)
                    {
                        bookMaps[item.Name] = true;
                    }
                    // 初始化字典
                    foreach (var item in AllAssociations)
                    {
                        if (!BookMKLayoutDic.TryGetValue(item.ID, out LayoutInfo layoutInfo))
                        {
                            layoutInfo = new LayoutInfo { Id = item.ID };
                            BookMKLayoutDic.Add(item.ID, layoutInfo);
                        }
                    }
                    LogHelper.Info("底稿关联字典相关初始化完成");
                    pagePx = new Dictionary<int, int>();
                    // TotalHeigh and MatchInfos are only rebuilt when at least one bookmark's
                    // character range changed; otherwise the previous layout stays.
                    if (IsNeedRefreshBookInfo(out var needrefreshs, bookMaps))
                    {
                        Dictionary<int, RangeLineInfo> pageChangeInfo = new Dictionary<int, RangeLineInfo>();

                        // 获取总共多少页
                        int page = ActiveWindow.Document.ComputeStatistics(WdStatistic.wdStatisticPages);
                        LogHelper.Info("获取总页数获取完成！");
                        // 单页多少像素
                        int everyPageHeigh = ActiveWindowPages[1].Height;
                        LogHelper.Info("单页高度获取完成！");
                        heigh = 0;
                        // Every page is taken to have page 1's height. With 3 pages of 800 px,
                        // pagePx becomes {1:0, 2:800, 3:1600} and TotalHeigh becomes 2400.
                        for (int i = 1; i <= page; i++)
                        {
                            int start = heigh;
                            heigh += everyPageHeigh;
                            pagePx.Add(i, start);
                        }
                        needrefreshs.ToList().ForEach(info =>
                        {
                            try
                            {
                                // A failure on one bookmark is logged and skipped so the remaining
                                // bookmarks are still laid out.
                                SetLayoutInfoByAssociation(info.Item1, info.Item2, pagePx);
                            }
                            catch (Exception ex)
                            {

                                LogHelper.Info($"RefreshBooksLayout exception {ex}");
                            }
                        });
                        LogHelper.Info("旧方法获取结束！");
                        TotalHeigh = heigh;
                        BuildMatchInfos();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info($"RefreshBooksLayout exception {ex}");
            }

        }
        public bool IsNeedRefreshBookInfo(out List<Tuple<LayoutInfo, Bookmark>> needRefreshs, Dictionary<string, bool> booksDic)
        {
            var needRefreshResult = new ConcurrentBag<Tuple<LayoutInfo, Bookmark>>();
            // Runs on up to four threads. An association qualifies only if it has a LayoutInfo and
            // a bookmark whose name is in booksDic, and that bookmark's Start or End differs from
            // the stored RangeStart/RangeEnd.
            AllAssociations.AsParallel().WithDegreeOfParallelism(4).ForAll(association =>
            {
                try
                {
                    // 存在变化
                    if (BookMKLayoutDic.TryGetValue(association.ID, out var layoutInfo))
                    {
                        Bookmark bookMKToSave = association.BMark;
                        if (bookMKToSave != null)
                        {
                            if (booksDic.ContainsKey(association.BookMKName))
                            {
                                if (layoutInfo.RangeStart != bookMKToSave.Range.Start || layoutInfo.RangeEnd != bookMKToSave.Range.End)
                                {
                                    needRefreshResult.Add(new Tuple<LayoutInfo, Bookmark>(layoutInfo, bookMKToSave));
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info($"RefreshBooksLayout exception {ex}");
                }

            });
            // 获取需要更新的底稿信息
            needRefreshs = needRefreshResult.ToList();
            if (needRefreshs.Count() > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取倒排页数范围
        /// </summary>
        /// <param name="points">倒排的分割点 x:起始行 y：结束行</param>
        /// <param name="totalRange">总行数</param>
        /// <returns></returns>
        Dictionary<int, int> GetRangeInPageDic(List<Tuple<int, int>> points, int totalRange)
        {
            Dictionary<int, int> result = new Dictionary<int, int>();
            // Walks positions downward from totalRange, giving each one the Item2 of the current
            // point until its Item1 is reached. With totalRange 10 and points [(7,3),(1,1)],
            // positions 10..7 map to 3 and 6..1 map to 1. Points must come in descending Item1
            // order; a later point with a higher Item1 adds nothing. Because the index only
            // decreases, no key is added twice.
            int rangeIndex = totalRange;
            foreach (var item in points)
            {
                for (; rangeIndex >= item.Item1; rangeIndex--)
                {
                    result.Add(rangeIndex, item.Item2);
                }
            }
            return result;
        }
        /// <summary>
        /// 设置布局信息映射
        /// </summary>
        /// <param name="layoutInfo"></param>
        /// <param name="bookmark"></param>
        /// <param name="pageDic"></param>
        private void SetLayoutInfoByAssociation(LayoutInfo layoutInfo, Bookmark bookmark, Dictionary<int, int> pageDic)
        {
            // Does nothing when the stored range already equals the bookmark's range, so unchanged
            // bookmarks keep their computed heights.
            if (layoutInfo.RangeStart != bookmark.Range.Start || layoutInfo.RangeEnd != bookmark.Range.End)
            {
                layoutInfo.RangeStart = bookmark.Range.Start;
                layoutInfo.RangeEnd = bookmark.Range.End;
                // 重置关联
                var startRange = Globals.ThisAddIn.Application.ActiveDocument.Range(layoutInfo.RangeStart, layoutInfo.RangeStart);
                var endRange = Globals.ThisAddIn.Application.ActiveDocument.Range(layoutInfo.RangeEnd, layoutInfo.RangeEnd);
                layoutInfo.StartPangeNo = startRange.Information[WdInformation.wdActiveEndPageNumber];
                layoutInfo.PageStartOffVerticalPosition = startRange.Information[WdInformation.wdVerticalPositionRelativeToPage];
                layoutInfo.PageEndOffVerticalPosition = endRange.Information[WdInformation.wdVerticalPositionRelativeToPage];
                layoutInfo.EndPageNo = endRange.Information[WdInformation.wdActiveEndPageNumber];

                // 解决209bug：从doc复制的对象，无法获取到top值
                if (layoutInfo.PageEndHeigh == layoutInfo.PageStartHeigh)
                {
                    foreach (InlineShape inlineShape in bookmark.Range.InlineShapes)
                    {
                        layoutInfo.ImageHeigh = (int)inlineShape.Height;
                    }
                }

                // A missing page number throws KeyNotFoundException, which RefreshBooksLayout
                // catches and logs. For example, page 2 starting at 800 with an offset of 120
                // gives 920; with a 50 px image, the end becomes 970.
                layoutInfo.PageStartHeigh = pageDic[layoutInfo.StartPangeNo] + layoutInfo.PageStartOffVerticalPosition;
                // 如果是图片，则按视为1行,image类型top值无法获取
                if (layoutInfo.ImageHeigh == 0)
                {
                    layoutInfo.PageEndHeigh = pageDic[layoutInfo.EndPageNo] + layoutInfo.PageEndOffVerticalPosition;
                }
                else
                {
                    layoutInfo.PageEndHeigh = layoutInfo.PageStartHeigh + layoutInfo.ImageHeigh;
                }
                LogHelper.Info($"layoutInfo {layoutInfo.Id}：{layoutInfo.StartPangeNo}，{layoutInfo.PageStartOffVerticalPosition}，{layoutInfo.EndPageNo}，{layoutInfo.PageEndOffVerticalPosition}");
            }
        }
        /// <summary>
        /// 设置布局信息映射
        /// </summary>
        /// <param name="layoutInfo"></param>
        /// <param name="bookmark"></param>
        /// <param name="pageDic"></param>
        private void SetLayoutInfoByAssociation(LayoutInfo layoutInfo, Bookmark bookmark, Dictionary<int, int> pageDic, Dictionary<int, RangeLineInfo> rangeinfos)
        {
            if (layoutInfo.RangeStart != bookmark.Range.Start || layoutInfo.RangeEnd != bookmark.Range.End)
            {
                layoutInfo.RangeStart = bookmark.Range.Start;
                layoutInfo.RangeEnd = bookmark.Range.End;
                // 重置关联
                var startRange = Globals.ThisAddIn.Application.ActiveDocument.Range(layoutInfo.RangeStart, layoutInfo.RangeStart);
                var endRange = Globals.ThisAddIn.Application.ActiveDocument.Range(layoutInfo.RangeEnd, layoutInfo.RangeEnd);
                layoutInfo.PageStartOffVerticalPosition = startRange.Information[WdInformation.wdVerticalPositionRelativeToPage];
                layoutInfo.PageEndOffVerticalPosition = endRange.Information[WdInformation.wdVerticalPositionRelativeToPage];
                // 解决209bug：从doc复制的对象，无法获取到top值
                if (layoutInfo.PageEndHeigh == layoutInfo.PageStartHeigh)
                {
                    foreach (InlineShape inlineShape in bookmark.Range.InlineShapes)
                    {
                        layoutInfo.ImageHeigh = (int)inlineShape.Height;
                    }
                }

                // Unlike the three-argument overload, page numbers come from pageDic keyed by
                // character position, as built by GetRangeInPageDic. Pixel starts come from
                // rangeinfos for that page.
                layoutInfo.StartPangeNo = pageDic[layoutInfo.RangeStart];
                layoutInfo.EndPageNo = pageDic[layoutInfo.RangeEnd];
                //记录行的信息
                layoutInfo.PageStartHeigh = rangeinfos[layoutInfo.StartPangeNo].StartPx + layoutInfo.PageStartOffVerticalPosition;
                // 如果是图片，则按视为1行,image类型top值无法获取
                if (layoutInfo.ImageHeigh == 0)
                {
                    layoutInfo.PageEndHeigh = rangeinfos[layoutInfo.EndPageNo].StartPx + layoutInfo.PageEndOffVerticalPosition;
                }
                else
                {
                    layoutInfo.PageEndHeigh = layoutInfo.PageStartHeigh + layoutInfo.ImageHeigh;
                }
                LogHelper.Info($"layoutInfo {layoutInfo.Id}：{layoutInfo.StartPangeNo}，{layoutInfo.PageStartOffVerticalPosition}，{layoutInfo.EndPageNo}，{layoutInfo.PageEndOffVerticalPosition}");
            }
        }
        public void CheckBooksChanged(bool isCheckZeroRange = false)
        {
            // The check is handed to SequentialRefreshDeleteTaskManager instead of running on the
            // caller's thread.
            Action action = () =>
            {
                DoCheckBooksChanged(isCheckZeroRange);
            };
            SequentialRefreshDeleteTaskManager.AddAction(action, "");
        }
        public void DoCheckBooksChanged(bool isCheckZeroRange = false)
        {
            var id = Globals.ThisAddIn.DocumentDataManager.CurrentDocId;
            var curDoc = Globals.ThisAddIn.GetDocumentById(id.Item1, id.Item2);
            HashSet<string> adds = new HashSet<string>();
            foreach (var item in AllAssociations)
            {
                if (!BookMKLayoutDic.TryGetValue(item.ID, out LayoutInfo layoutInfo))
                {
                    layoutInfo = new LayoutInfo();
                    BookMKLayoutDic.Add(item.ID, layoutInfo);
                    adds.Add(item.ID);
                }
            }
            List<AssociateEntityItem> needRemoveInfos = new List<AssociateEntityItem>();
            foreach (var association in AllAssociations)
            {
                // 存在变化
                if (BookMKLayoutDic.TryGetValue(association.ID, out var layoutInfo))
                {
                    Bookmark bkOld = association.BMark;
                    if (bkOld != null)
                    {
                        if (curDoc.Bookmarks.Exists(association.BookMKName))
                        {
                            // 计算是否范围为0
                            if (isCheckZeroRange && association.BKRange.End - association.BKRange.Start <= 0)
                            {
                                needRemoveInfos.Add(association);
                            }
                        }
                        else
                        {
                            needRemoveInfos.Add(association);
                        }
                    }
                    else
                    {
                        needRemoveInfos.Add(association);
                    }
                }
            }
            if (needRemoveInfos.Count() > 0)
            {
                try
                {
                    // Removal runs through Globals.Dispatcher because it changes the association
                    // collection. Any exception here is swallowed.
                    Globals.Dispatcher.Invoke(() =>
                    {
                        bool needSwitch = false;
                        if (Globals.ThisAddIn.AssociateViewModel != null)
                        {
                            // Checked before removal: if the association shown in the panel is
                            // among those removed, the panel is switched to its static view
                            // afterwards.
                            needSwitch = needRemoveInfos.Any(x => Globals.ThisAddIn.AssociateViewModel.AssociateEntityItem?.ID == x.ID);
                        }

                        BookmarkDataCore.GetInstance().NeedRemoveAssociation.AddRange(needRemoveInfos);
                        needRemoveInfos.ForEach(info =>
                        {
                            RemoveAssociationById(info.ID);
                        });

                        // 已经删除关联，需要进行关闭
                        if (needSwitch)
                        {
                            Globals.ThisAddIn.Current.CustomTaskPanelManager.AssociationTaskPanelInfo.SwitchStaticView();
                        }
                    });
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// 建立匹配infos
        /// </summary>
        void BuildMatchInfos()
        {
            // One entry per BookMKLayoutDic item, including entries never laid out, whose 0/0
            // heights give a band of -10..10.
            MatchInfos.Clear();
            foreach (var item in BookMKLayoutDic)
            {
                // A band of 920..970 becomes 910..980 with the 10 px margin.
                MatchInfos.Add(new MatchInfo
                {
                    MinPx = item.Value.PageStartHeigh - deltaHeigh,
                    MaxPx = item.Value.PageEndHeigh + deltaHeigh,
                    AssociationId = item.Key
                });
                LogHelper.Info($"BuildMatchInfos {item.Key}：{item.Value.PageStartHeigh - deltaHeigh}，{item.Value.PageEndHeigh + deltaHeigh}");
            }
        }
        /// <summary>
        /// 获取偏移量
        /// </summary>
        /// <param name="scrolled"></param>
        /// <param name="totalHeigh"></param>
        /// <param name="halfPageHeigh"></param>
        /// <returns></returns>
        public static int GetScrolledPx(int scrolled, int totalHeigh, int halfPageHeigh)
        {
            // The integer division happens before the float cast, and scrolled acts as a
            // percentage. Total 2450, scrolled 40 and half-height 200 give 24*40 + 200 = 1160.
            return Convert.ToInt32((float)(totalHeigh / 100) * (float)scrolled) + halfPageHeigh;
        }
        /// <summary>
        /// 设置指定位置放置的关联
        /// </summary>
        /// <param name="scrolled"></param>
        /// <param name="associationId"></param>
        public void SetLayoutItemPx(int scrolled, string associationId)
        {
            var matchPx = GetScrolledPx(scrolled, TotalHeigh, HalfPageHeigh);
            // A later call landing on the same pixel replaces the earlier ID.
            ForcePxIds[matchPx] = associationId;
        }
        /// <summary>
        /// Removes the association with this ID from the list and its layout.
        /// </summary>
        public void RemoveAssociationById(string id)
        {
            var item = Datas.AllAssociation.FirstOrDefault(x => x.ID == id);
            if (item != null)
            {
                Datas.RemoveItem(item);
            }
            // The layout entry is removed even when no association matches. MatchInfos keeps its
            // old band until BuildMatchInfos runs again.
            BookMKLayoutDic.Remove(id);
        }
        public bool GetMatchAssociation(int matchPx, out string associationId)
        {
            bool result = false;
            // A forced ID wins only on an exact pixel match. On a miss, associationId is reset to
            // null, which is what is returned when nothing matches.
            if (ForcePxIds.TryGetValue(matchPx, out associationId))
            {
                return true;
            }
            var matchCount = MatchInfos.Count(x => x.IsMatch(matchPx));
            // When bands overlap, the first one in BookMKLayoutDic enumeration order wins.
            var match = MatchInfos.FirstOrDefault(x => x.IsMatch(matchPx));
            var unmatchDeltaPx = HalfPageHeigh / 4;
            if (match != null)
            {
                result = true;
                associationId = match.AssociationId;
            }
            if (!result)
            {
                var orderby = MatchInfos.OrderBy(x => Math.Abs(x.MinPx - matchPx));
                var first = orderby.FirstOrDefault();
                // Counts band starts closer than HalfPageHeigh/4. If more than one is that close
                // the result is treated as ambiguous and false is returned. With threshold 50,
                // starts at 960 and 1030 around pixel 1000 (distances 40 and 30) give false.
                var secondcount = orderby.Select(x => Math.Abs(x.MinPx - matchPx)).Where(x => x < unmatchDeltaPx).Count();
                if (first != null)
                {
                    if (secondcount > 1)
                    {
                        return false;
                    }
                    var minAbs = Math.Abs(first.MinPx - matchPx);
                    if (minAbs < unmatchDeltaPx)
                    {
                        result = true;
                        associationId = first.AssociationId;
                    }
                }
            }
            return result;
        }
    }
    public class LayoutInfo
    {
        /// <summary>
        /// rang范围
        /// </summary>
        public int RangeStart { get; set; }
        public int RangeEnd { get; set; }
        /// <summary>
        /// 行范围
        /// </summary>
        public int PageStart { get; set; }
        public int PageEnd { get; set; }
        /// <summary>
        /// 所在页码
        /// </summary>
        public int StartPangeNo { get; set; }
        public int EndPageNo { get; set; }
        /// <summary>
        /// 关联ID
        /// </summary>
        public string Id { get; set; }

        public int PageStartOffVerticalPosition { get; set; }
        public int PageEndOffVerticalPosition { get; set; }

        /// <summary>
        /// Absolute pixel positions from the document top: the page's start offset plus the
        /// vertical offset within the page.
        /// </summary>
        public int PageStartHeigh { get; set; }
        public int PageEndHeigh { get; set; }
        public int ImageHeigh { get; set; }
    }
    public class MatchInfo
    {
        public int MinPx { get; set; }
        public int MaxPx { get; set; }
        public bool IsMatch(int toppx)
        {
            // Both bounds are inclusive.
            return toppx >= MinPx && toppx <= MaxPx;
        }
        public string AssociationId { get; set; }
    }
}
