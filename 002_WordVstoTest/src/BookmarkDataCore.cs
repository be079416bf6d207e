/*
 * Keeps one shared BookmarkDataCore object that links the add-in's association list for the
 * current Word document to Word content and the clipboard. Association reads and edits go through
 * the current document's AllAssociationViewModel, reached through
 * Globals.ThisAddIn.DocumentDataManager. The Word-facing methods work on the active document or a
 * given Range: they refresh and read its first table of contents or table of figures, and copy a
 * range as a picture to the clipboard. For charts they also save a PNG file. SaveToCustomXML
 * writes the add-in configuration both into the document and into a separate detail file.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage.Streams;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using static WordVstoTest.WordVsto.XmlDocHelper;

namespace WordVstoTest
{
    /// <summary>
    /// Callers get the single instance through GetInstance, because the constructor is private.
    /// </summary>
    public class BookmarkDataCore : NotifyPropertyObject
    {

        /// <summary>
        /// 带有截图的剪贴板实例化数据ID
        /// </summary>
        public static string CurrentClipboardDataID;

        /// <summary>
        /// 向excel插入新图片时需要知道当前使用的图片源及数据位置
        /// </summary>
        public static string CurrentExcelChipeParam;

        /// <summary>
        /// Lock object used only by GetInstance when it creates the instance for the first time.
        /// </summary>
        private static object objLock = new object();
        private static BookmarkDataCore instance = null;

        /// <summary>
        /// Starts as an empty list in the constructor; nothing in this class adds to it or reads
        /// from it.
        /// </summary>
        public List<AssociateEntityItem> NeedRemoveAssociation { get; set; }

        /// <summary>
        /// Reads the live collection from the current document's association task panel, so changes
        /// to it show in that panel.
        /// </summary>
        public ObservableCollection<AssociateEntityItem> AllAssociation
        {
            get
            {
                // When no document is current, a new empty collection is returned on each call,
                // and items added to it are not kept anywhere.
                if (Globals.ThisAddIn.DocumentDataManager.Current != null)
                {
                    return Globals.ThisAddIn.DocumentDataManager
                        .Current.CustomTaskPanelManager
                        .AssociationTaskPanelInfo
                        .AllAssociationViewModel.AllAssociation;
                }
                return new ObservableCollection<AssociateEntityItem>();
            }
        }

        /// <summary>
        /// 所有的测控设备数据
        /// </summary>
        public AllAssociationViewModel AllAssociationViewModel
        {
            get
            {
                // Unlike AllAssociation, this reads Current without a null check, so it needs a
                // current document.
                return Globals.ThisAddIn.DocumentDataManager.Current.AllAssociationViewModel;
            }
        }

        private BookmarkDataCore()
        {
            NeedRemoveAssociation = new List<AssociateEntityItem>();
        }

        /// <summary>
        /// Uses double-checked locking: the outer null test avoids taking the lock after the
        /// instance exists, and the inner test stops two threads that both passed the outer test
        /// from each creating an instance.
        /// </summary>
        public static BookmarkDataCore GetInstance()
        {
            if (null == instance)
            {
                lock (objLock)
                {
                    if (null == instance)
                    {
                        instance = new BookmarkDataCore();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// 获得目录条款
        /// </summary>
        /// <returns></returns>
        public string GetWordMenu()
        {
            Microsoft.Office.Interop.Word.Application application = Globals.ThisAddIn.Application;
            Microsoft.Office.Interop.Word.Document document = application.ActiveDocument;
            string content = string.Empty;
            // Word collections start at index 1, so this refreshes and reads only the first table
            // of contents. It returns an empty string when the document has none.
            if (document.TablesOfContents.Count > 0)
            {
                Microsoft.Office.Interop.Word.TableOfContents table = document.TablesOfContents[1];
                table.Update();
                
                content = table.Range.Text;
            }
            return content;
        }

        /// <summary>
        /// 获得图表条款
        /// </summary>
        /// <returns></returns>
        public string GetWordFigureMenu()
        {
            Microsoft.Office.Interop.Word.Application application = Globals.ThisAddIn.Application;
            Microsoft.Office.Interop.Word.Document document = application.ActiveDocument;
            string content = string.Empty;
            // Same pattern as GetWordMenu, applied to the first table of figures.
            if (document.TablesOfFigures.Count > 0)
            {
                Microsoft.Office.Interop.Word.TableOfFigures table = document.TablesOfFigures[1];

                table.Update();
                
                content = table.Range.Text;
            }
            return content;
        }

        /// <summary>
        ///获得书签标签内容 
        /// </summary>
        /// <param name="bookmark"></param>
        /// <returns></returns>
        public void GetBookmarkContent(Range range, out RangeContentType rangeContentType, out object contentObject, out string title, Microsoft.Office.Interop.Word.Application application = null)
        {
            rangeContentType = RangeContentType.Na;
            contentObject = null;
            title = "";
            if (application == null)
            {
                application = Globals.ThisAddIn.Application;
            }

            try
            {
                // Selection matters here, because the picture and table branches copy
                // application.Selection rather than the range itself.
                range.Select();
                if (range.InlineShapes.Count > 0)
                {
                    if (range.Tables.Count > 0)
                    {
                        title = WordHelper.GetThreeStyleTalbeTitle(range);
                    }

                    // Each inline shape overwrites rangeContentType, so with mixed shapes the last
                    // picture or chart decides the result. Shapes of any other type leave it
                    // unchanged.
                    foreach (InlineShape item in range.InlineShapes)
                    {
                        switch (item.Type)
                        {
                            case WdInlineShapeType.wdInlineShapePicture:
                                {
                                    application.Selection.CopyAsPicture();
                                    rangeContentType = RangeContentType.Picture;
                                    break;
                                }
                            case WdInlineShapeType.wdInlineShapeChart:
                                {
                                    // The chart shape itself is selected so that only the chart,
                                    // not the whole range, goes to the clipboard.
                                    item.Select();
                                    application.Selection.CopyAsPicture();
                                    ChartImage imgChart = new ChartImage();
                                    // Every chart writes to the same tmp.png in the application
                                    // base directory, so a later chart overwrites an earlier file.
                                    imgChart.ImagePath = AppDomain.CurrentDomain.BaseDirectory + "tmp.png";
                                    //设置截图宽高
                                    imgChart.ImageWidth = (int)(item.Width + 0.5f);
                                    imgChart.ImageHeight = (int)(item.Height + 0.5f);
                                    contentObject = imgChart;
                                    rangeContentType = RangeContentType.Chart;
                                    // A short pause after CopyAsPicture before the clipboard is
                                    // read through the Windows Runtime clipboard API.
                                    Thread.Sleep(100);
                                    var datapackage = Windows.ApplicationModel.DataTransfer.Clipboard.GetContent();
                                    if (datapackage!=null && datapackage.AvailableFormats.Contains(System.Windows.Forms.DataFormats.Bitmap))
                                    {
                                        System.Threading.Tasks.Task bitmapTask;
                                        // The two nested RunAwait calls chain getting the bitmap
                                        // and opening its stream. Each WaitAll blocks this thread
                                        // until that step's callback has written the PNG, so
                                        // imgChart.ImagePath exists when the method returns.
                                        CommonHelper.RunAwait(datapackage.GetBitmapAsync(), (RandomAccessStreamReference image) =>
                                        {
                                            //WPS中如果从图表导入到Excel会清除剪贴板，从剪贴板中保存数据在WPS中会报错，只能先从剪贴板保存到文件
                                            System.Threading.Tasks.Task readTask;
                                            CommonHelper.RunAwait(image.OpenReadAsync(), (stream) =>
                                            {
                                                using (Stream s = stream.AsStream())
                                                {
                                                    using (FileStream fs = new FileStream(imgChart.ImagePath, FileMode.Create))
                                                    {
                                                        BitmapEncoder enc = new PngBitmapEncoder();
                                                        // OnLoad caching reads the whole frame before the
                                                        // source stream is disposed by the using block.
                                                        var bf = BitmapFrame.Create(s, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                                                        enc.Frames.Add(bf);
                                                        enc.Save(fs);
                                                    }
                                                }
                                            }, out readTask);
                                            System.Threading.Tasks.Task.WaitAll(readTask);
                                        }, out bitmapTask);
                                        System.Threading.Tasks.Task.WaitAll(bitmapTask);
                                    }
                                    else
                                    {
                                        // When the clipboard holds no bitmap, the chart is
                                        // exported straight to the same path through Word's chart
                                        // API.
                                        item.Chart.Export(imgChart.ImagePath,"PNG");

                                    }
                                    break;
                                }
                        }
                    }
                }
                else if (range.Tables.Count > 0)
                {
                    rangeContentType = RangeContentType.Table;
                    range.Select();
                    application.Selection.CopyAsPicture();
                    // For tables the title is read after the copy, and the range is selected
                    // again, because the earlier select may differ from the table selection.
                    title = WordHelper.GetThreeStyleTalbeTitle(range);
                    Thread.Sleep(100);
                }
                else if (!String.IsNullOrEmpty(range.Text) && range.Text.Length > 0)
                {
                    rangeContentType = RangeContentType.Text;
                    range.Select();
                    range.CopyAsPicture();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so a caller finds out about failure only through the
                // default or partial output values.
                LogHelper.Info(string.Format("GetBookmarkContent Exception：{0}", ex));
            }
        }

        public RandomAccessStreamReference GetRangeRealImage(Range range)
        {
            if (range ==null)
            {
                throw new Exception("range is empty");
            }

            string[] lines = range.Text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            string result = string.Join(Environment.NewLine, lines);
            // The range's enhanced metafile bytes are wrapped in a memory stream and returned as a
            // Windows Runtime stream reference for clipboard or image use.
            byte[] ptr = range.EnhMetaFileBits;
            Stream stream = new MemoryStream(ptr);
            RandomAccessStreamReference image = RandomAccessStreamReference.CreateFromStream(stream.AsRandomAccessStream());
            return image;
        }

        public void SaveToCustomXML()
        {

            // Writes the configuration into the active document's custom XML first, then into the
            // detail file, so both hold the same settings.
            WordConfigerCustomXmlHelper.SaveToCustomXML(WordHelper.ActiveDoc, Globals.ThisAddIn.ConfigInfo);

            //明细文件中保存设置的xml和保存到文档中的久一致
            CommonHelper.SaveDetailSetInfo(Globals.ThisAddIn.ConfigInfo);
        }


        public void RemoveItem(AssociateEntityItem item)
        {
            AllAssociationViewModel.RemoveItem(item);
        }

        /// <summary>
        /// Linear search over the active document's bookmarks. It returns the first bookmark whose
        /// name equals id exactly, or null when none matches.
        /// </summary>
        private Bookmark FindBookmark(string id)
        {
            Bookmark selectBookmark = null;
            Document nativeDoc = Globals.ThisAddIn.Application.ActiveDocument;
            foreach (Bookmark book in nativeDoc.Bookmarks)
            {
                if (book.Name == id)
                {
                    selectBookmark = book;
                    break;
                }
            }
            return selectBookmark;
        }

        public bool AddItem(ChoiceAssociationInfoEntity item)
        {
            // Wraps the chosen entity with the flag true, then refreshes the ribbon's total count.
            // It always returns true.
            AllAssociationViewModel.AddItem(new AssociateEntityItem(item, true));
            Globals.Ribbons.RibbonDesigner.SetTotalNum();
            return true;
        }

        /// <summary>
        /// Unlike the other overload, this one does not refresh the ribbon total.
        /// </summary>
        public void AddItem(AssociateEntityItem item)
        {
            AllAssociationViewModel.AddItem(item);
        }
    }
}
