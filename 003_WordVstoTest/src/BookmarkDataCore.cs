/*
 * Provides one shared instance that the add-in uses to read content out of the active Word
 * document and to reach the association list of the current document. Content is read through the
 * Word object model and the clipboard: a range is selected and copied as a picture, and a chart is
 * also written to a PNG file on disk from the clipboard bitmap. Association edits are passed on to
 * the current document's view model, and saving writes the add-in configuration into the
 * document's custom XML. Members that touch the document expect an active document to exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Streams;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using WordVstoTest.WordVsto.XmlDocHelper;
using Word = Microsoft.Office.Interop.Word;

namespace WordVstoTest
{
    //引用
    public class BookmarkDataCore : NotifyPropertyObject
    {
        /// <summary>
        /// Lock object used only while the single instance is being created in GetInstance.
        /// </summary>
        private static object objLock = new object();
        private static BookmarkDataCore instance = null;
        public static string CurrentClipboardDataID = null;
        public static string CurrentExcelChipeParam = null;

        /// <summary>
        /// The need remove association
        /// </summary>
        public List<AssociateEntityItem> NeedRemoveAssociation { get; set; }

        /// <summary>
        /// When no document data is current this returns a new, unattached collection, so items
        /// added to that result are not kept anywhere shared.
        /// </summary>
        public ObservableCollection<AssociateEntityItem> AllAssociation
        {
            get { return Globals.ThisAddIn.DocumentDataManager.Current != null ? Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.AssociationTaskPanelInfo.AllAssociationViewModel.AllAssociation : new ObservableCollection<AssociateEntityItem>(); }
        }

        /// <summary>
        /// Unlike AllAssociation this has no fallback: Current must be non-null when it is read,
        /// and RemoveItem and both AddItem overloads go through it.
        /// </summary>
        public AllAssociationViewModel AllAssociationViewModel
        {
            get
            {
                return Globals.ThisAddIn.DocumentDataManager.Current.AllAssociationViewModel;
            }
        }

        private BookmarkDataCore()
        {
            NeedRemoveAssociation = new List<AssociateEntityItem>();
        }

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both passed the outer check from each building an
        /// instance.
        /// </summary>
        public static BookmarkDataCore GetInstance()
        {
            if (instance == null)
            {
                lock (objLock)
                {
                    if (instance == null)
                    {
                        instance = new BookmarkDataCore();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Returns the text of the document's first table of contents, or an empty string when
        /// there is none.
        /// </summary>
        public string GetWordMenu()
        {
            // wod menu
            Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            string tableOfContents = string.Empty;
            if (doc.TablesOfContents.Count > 0)
            {
                // Word collections are 1-based, so index 1 is the first table of contents.
                Word.TableOfContents toc = doc.TablesOfContents[1];
                // Updating first makes the returned text match the current headings and page
                // numbers, not the last time the table was built.
                toc.Update();
                tableOfContents = toc.Range.Text;
            }

            return tableOfContents;
        }

        /// <summary>
        /// Same approach as GetWordMenu, but for the first table of figures.
        /// </summary>
        public string GetWordFigureMenu()
        {
            Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            string tableOfContents = string.Empty;
            if (doc.TablesOfFigures.Count > 0)
            {
                Word.TableOfFigures toc = doc.TablesOfFigures[1];
                toc.Update();
                tableOfContents = toc.Range.Text;
            }

            return tableOfContents;
        }

        /// <summary>
        /// Sorts the range into chart, picture, table or text, in that order of precedence, and
        /// leaves a picture of it on the clipboard; only a chart also yields a ChartImage in
        /// contentObject. When the range has no shapes, no table and no text, the outputs keep
        /// their defaults of Na, null and empty.
        /// </summary>
        public void GetBookmarkContent(Word.Range range, out RangeContentType rangeContentType, out object contentObject, out string title, Word.Application application = null)
        {
            rangeContentType = RangeContentType.Na;
            contentObject = null;
            title = string.Empty;

            if (application == null)
                application = Globals.ThisAddIn.Application;

            try
            {
                // The later copies go through application.Selection, so the range must be the
                // selection first.
                range.Select();
                //图片+图表
                if (range.InlineShapes.Count > 0)
                {
                    //补充复杂表格的内容
                    if (range.Tables.Count > 0)
                    {
                        title = WordHelper.GetThreeStyleTalbeTitle(range);
                    }

                    // Each shape overwrites the outputs, so with several shapes the last chart or
                    // picture decides the type that is returned.
                    foreach (Word.InlineShape inlineShape in range.InlineShapes)
                    {
                        switch (inlineShape.Type)
                        {
                            //图表中的Chart转换为图片存储
                            case Word.WdInlineShapeType.wdInlineShapeChart:
                                inlineShape.Select();
                                application.Selection.CopyAsPicture();
                                var imgChart = new ChartImage();
                                imgChart.ImagePath = AppDomain.CurrentDomain.BaseDirectory + @"tmp.png";
                                // Adding 0.5 before the int cast rounds to the nearest point, for
                                // example a width of 120.6 becomes 121.1 and then 121.
                                imgChart.ImageWidth = (int)(inlineShape.Width + 0.5f);
                                imgChart.ImageHeight = (int)(inlineShape.Height + 0.5f);
                                contentObject = imgChart;
                                rangeContentType = RangeContentType.Chart;
                                // Short pause so the clipboard holds the copied picture before it
                                // is read back.
                                Thread.Sleep(100);

                                DataPackageView data = Clipboard.GetContent();
                                // The PNG is re-encoded from the clipboard bitmap only when a
                                // bitmap format is offered; otherwise the chart exports itself to
                                // the same path.
                                if (data != null && data.AvailableFormats.Contains(System.Windows.Forms.DataFormats.Bitmap))
                                {
                                    Task task = null;
                                    CommonHelper.RunAwait(data.GetBitmapAsync(), (image) => 
                                    {
                                        Task readTask = null;
                                        CommonHelper.RunAwait(image.OpenReadAsync(), (stream) => {
                                            using (Stream imageStream = stream.AsStream())
                                            {
                                                using (FileStream outputStream = new FileStream(imgChart.ImagePath, FileMode.Create))
                                                {
                                                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                                                    // OnLoad reads the whole stream now, so the frame
                                                    // stays usable after imageStream is disposed.
                                                    BitmapFrame frame = BitmapFrame.Create(imageStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                                                    encoder.Frames.Add(frame);
                                                    encoder.Save(outputStream);
                                                }

                                            }
                                        }, out readTask);
                                        // Blocks until the inner read task finishes, so the PNG
                                        // file is complete before the outer callback returns.
                                        Task.WaitAll(new[] { readTask });
                                    }, out task);
                                    // Blocks the calling thread until the bitmap has been fetched
                                    // and written, so callers can use ImagePath straight after
                                    // this method.
                                    Task.WaitAll(new[] { task });
                                }
                                else
                                    inlineShape.Chart.Export(imgChart.ImagePath, "PNG");
                                break;
                            case Word.WdInlineShapeType.wdInlineShapePicture:
                                // Copies whatever is currently selected, which is the whole range
                                // unless an earlier chart in the loop selected its own shape.
                                application.Selection.CopyAsPicture();
                                rangeContentType = RangeContentType.Picture;
                                break;
                        }
                    }
                }
                //表格
                else if (range.Tables.Count > 0)
                {
                    // A table with no inline shapes is copied as a picture, and its title is read
                    // from the table range.
                    rangeContentType = RangeContentType.Table;
                    range.Select();
                    application.Selection.CopyAsPicture();
                    // 补充表格的data信息
                    title = WordHelper.GetThreeStyleTalbeTitle(range);
                    Thread.Sleep(100);
                }
                else if (!string.IsNullOrEmpty(range.Text) && range.Text.Length > 0)
                {
                    rangeContentType = RangeContentType.Text;
                    range.Select();
                    // Text is copied straight from the range, not through the selection.
                    range.CopyAsPicture();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the outputs keep whatever values were set before the
                // failure.
                LogHelper.Info($"GetBookmarkContent Exception：{ex}");
            }
        }

        /// <summary>
        /// Builds a stream reference from the range's enhanced metafile bytes, which Word renders
        /// as a picture of the range; a null range throws.
        /// </summary>
        public RandomAccessStreamReference GetRangeRealImage(Word.Range range)
        {
            if (range == null) throw new Exception("range is empty");
            string[] ss = range.Text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            string.Join(Environment.NewLine, ss);
            var stream = new MemoryStream((byte[])range.EnhMetaFileBits).AsRandomAccessStream();

            return RandomAccessStreamReference.CreateFromStream(stream);
        }

        /// <summary>
        /// Writes the add-in configuration into the active document's custom XML, then saves the
        /// detail settings through CommonHelper.
        /// </summary>
        public void SaveToCustomXML()
        {
            WordConfigerCustomXmlHelper.SaveToCustomXML(WordHelper.ActiveDoc, Globals.ThisAddIn.ConfigInfo, null);
            CommonHelper.SaveDetailSetInfo(Globals.ThisAddIn.ConfigInfo);
        }

        public void RemoveItem(AssociateEntityItem item)
        {
            AllAssociationViewModel.RemoveItem(item);
        }

        /// <summary>
        /// Scans the active document's bookmarks one by one for an exact, case-sensitive name match
        /// and returns null when none matches.
        /// </summary>
        private Word.Bookmark FindBookmark(string id)
        {
            Word.Bookmark result = null;
            foreach (Word.Bookmark bookmark in Globals.ThisAddIn.Application.ActiveDocument.Bookmarks)
            {
                if (bookmark.Name == id)
                {
                    result = bookmark;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps the choice in a new AssociateEntityItem flagged true, then refreshes the ribbon's
        /// total count; always returns true.
        /// </summary>
        public bool AddItem(ChoiceAssociationInfoEntity item)
        {
            AllAssociationViewModel.AddItem(new AssociateEntityItem(item, true));
            Globals.Ribbons.RibbonDesigner.SetTotalNum();// 增加数据后需要设置计数器里面的全部片段的TotalNum 值
            return true;
        }

        /// <summary>
        /// Adds an existing item without touching the ribbon counter, unlike the overload above.
        /// </summary>
        public void AddItem(AssociateEntityItem item)
        {
            AllAssociationViewModel.AddItem(item);
        }
    }
}
