// Stand-in for the Word application object (Microsoft.Office.Interop.Word: Application, Window,
// Windows, Pane, Pages, Page, Dialogs, UndoRecord and the application events): keeps the open
// documents and their windows, the active window and its selection, and raises the document and
// window events the add-in listens to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_NewDocumentEventHandler(Document Doc);
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_WindowActivateEventHandler(Document Doc, Window Wn);

    internal class DocumentBeforeSaveArgs { public bool SaveAsUI; public bool Cancel; }

    /// <summary>The part of the application object that names itself.</summary>
    public abstract class _Application
    {
        public Application Application => (Application)this;
    }

    public class Application : _Application
    {
        internal readonly List<Document> DocumentList = new List<Document>();
        internal readonly List<Window> WindowList = new List<Window>();
        Window _active;
        /// <summary>
        /// Hwnd values are counted up from one fixed start shared by every Application in this
        /// stub; they are not real window handles as they are in Word.
        /// </summary>
        static int _nextHwnd = 0x1000;

        public Application()
        {
            Documents = new Documents(this);
            Windows = new Windows(this);
            Dialogs = new Dialogs();
            UndoRecord = new UndoRecord();
        }

        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_NewDocumentEventHandler NewDocument;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;

        public string Name => "Microsoft Word";
        public Documents Documents { get; }
        public Windows Windows { get; }
        public Dialogs Dialogs { get; }
        public UndoRecord UndoRecord { get; }

        public Document ActiveDocument
        {
            get
            {
                if (_active == null) throw new System.Runtime.InteropServices.COMException("No document is open.");
                return _active.Document;
            }
        }

        public Window ActiveWindow
        {
            get
            {
                if (_active == null) throw new System.Runtime.InteropServices.COMException("No window is open.");
                return _active;
            }
        }

        public Selection Selection => ActiveWindow.Selection;

        public float CentimetersToPoints(float Centimeters) => Centimeters * 72f / 2.54f;

        internal void OpenDocument(Document doc, bool isNew)
        {
            DocumentList.Add(doc);
            var w = new Window(this, doc, _nextHwnd++);
            WindowList.Add(w);
            if (isNew) NewDocument?.Invoke(doc);
            else DocumentOpen?.Invoke(doc);
            ActivateWindow(w);
        }

        internal void ActivateWindow(Window w)
        {
            if (_active == w) return;
            _active = w;
            WindowActivate?.Invoke(w.Document, w);
        }

        internal void RaiseBeforeSave(Document doc, DocumentBeforeSaveArgs args)
        {
            DocumentBeforeSave?.Invoke(doc, ref args.SaveAsUI, ref args.Cancel);
            if (!args.Cancel && doc.VstoObject is Microsoft.Office.Tools.Word.Document vsto) args.Cancel = vsto.OnBeforeSave();
        }

        internal void CloseDocument(Document doc)
        {
            bool cancel = false;
            DocumentBeforeClose?.Invoke(doc, ref cancel);
            var vsto = doc.VstoObject as Microsoft.Office.Tools.Word.Document;
            if (!cancel && vsto != null) cancel = vsto.OnBeforeClose();
            if (cancel) return;
            vsto?.OnShutdown();
            DocumentList.Remove(doc);
            WindowList.RemoveAll(w => w.Document == doc);
            if (_active != null && _active.Document == doc)
            {
                _active = null;
                var next = WindowList.LastOrDefault();
                if (next != null) ActivateWindow(next);
            }
        }
    }

    /// <summary>A document window; owns the selection shown in it.</summary>
    public class Window
    {
        readonly Application _app;
        internal Window(Application app, Document doc, int hwnd)
        {
            _app = app;
            Document = doc;
            Hwnd = hwnd;
            Selection = new Selection(doc, this);
            ActivePane = new Pane(doc);
        }

        public Document Document { get; }
        public int Hwnd { get; }
        public Selection Selection { get; }
        public Pane ActivePane { get; }
        public int Height { get; set; } = 800;
        /// <summary>
        /// Usable height here is always the height less 120, whereas Word measures it from the
        /// window's actual layout.
        /// </summary>
        public int UsableHeight => Height - 120;
        public int VerticalPercentScrolled { get; set; }
        public WdWindowState WindowState { get; set; } = WdWindowState.wdWindowStateMaximize;
        public void Activate() => _app.ActivateWindow(this);
        public void SetFocus() => _app.ActivateWindow(this);
    }

    public class Windows : Items<Window>
    {
        readonly Application _app;
        readonly Document _doc;
        internal Windows(Application app, Document doc = null)
        {
            _app = app;
            _doc = doc;
        }

        internal override List<Window> List => _app.WindowList.Where(w => _doc == null || w.Document == _doc).ToList();
    }

    /// <summary>The pane of a window; its pages follow the document's page count.</summary>
    public class Pane
    {
        readonly Document _doc;
        internal Pane(Document doc) { _doc = doc; }
        public Pages Pages => new Pages(_doc);
    }

    public class Pages : IEnumerable
    {
        readonly Document _doc;
        internal Pages(Document doc) { _doc = doc; }
        public int Count => _doc.ComputeStatistics(WdStatistic.wdStatisticPages);
        /// <summary>
        /// Any index gives a page in this stub, even zero or one past Count, where Word raises an
        /// error for an index out of range.
        /// </summary>
        public Page this[int Index] => new Page(Index);
        public IEnumerator GetEnumerator() { for (int i = 1; i <= Count; i++) yield return new Page(i); }
    }

    /// <summary>One page; its size in pixels is fixed (A4 at 96 dpi).</summary>
    public class Page
    {
        internal Page(int index) { Index = index; }
        internal int Index { get; }
        public int Height => 1123;
        public int Width => 794;
        public int Top => (Index - 1) * Height;
        public int Left => 0;
    }

    /// <summary>Built-in dialogs: showing one answers "closed without change".</summary>
    public class Dialogs
    {
        public Dialog this[WdWordDialog Index] => new Dialog(Index);
    }

    public class Dialog
    {
        internal Dialog(WdWordDialog type) { Type = type; }
        public WdWordDialog Type { get; }
        public int Show(object TimeOut = null) => 0;
    }

    /// <summary>Groups edits into one undo step; here it only keeps whether a record is open.</summary>
    public class UndoRecord
    {
        internal bool IsRecordingCustomRecord { get; private set; }
        internal int RecordNumber { get; private set; }
        /// <summary>
        /// The Name argument is ignored in this stub; Word shows it as the label of the entry in
        /// the undo list.
        /// </summary>
        public void StartCustomRecord(string Name = "") { IsRecordingCustomRecord = true; RecordNumber++; }
        public void EndCustomRecord() { IsRecordingCustomRecord = false; }
    }
}
