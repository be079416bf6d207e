// Stand-in for VSTO's add-in runtime (Microsoft.Office.Tools: AddInBase, CustomTaskPane,
// CustomTaskPaneCollection; Microsoft.Office.Tools.Word: ApplicationFactory, Document, SaveEventArgs):
// the host (here the example or a test) builds a factory over a Word application, creates the
// add-in, and starts and stops it; task panes are kept in a list with their size, dock and
// visibility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        readonly Word.ApplicationFactory _factory;
        readonly IServiceProvider _serviceProvider;

        protected AddInBase(Word.ApplicationFactory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _factory = factory;
            _serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual void Initialize() { }

        protected virtual void FinishInitialization() => OnStartup();

        protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        /// <summary>The host object of the given type: the service provider's, else the factory's Word application.</summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            var fromProvider = _serviceProvider?.GetService(type);
            if (fromProvider is T t) return t;
            if (_factory.Application is T app) return app;
            return default(T);
        }

        /// <summary>What the host does when it loads the add-in: initialize, then start.</summary>
        public void InitializeAddIn()
        {
            Initialize();
            FinishInitialization();
        }

        /// <summary>The add-in's ribbons: one of each ribbon class in its assembly, as Office creates them.</summary>
        protected virtual Ribbon.RibbonBase[] CreateRibbonObjects()
        {
            Type[] types;
            try { types = GetType().Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            return types.Where(t => t.IsSubclassOf(typeof(Ribbon.RibbonBase)) && !t.IsAbstract)
                .Select(t => _factory.GetRibbonFactory().GetRibbon(t)).ToArray();
        }

        /// <summary>What the host does after loading the add-in: asks for its ribbons to show them.</summary>
        public Ribbon.RibbonBase[] GetRibbons() => CreateRibbonObjects();

        /// <summary>What the host does when it unloads the add-in.</summary>
        public void ShutdownAddIn() => OnShutdown();
    }

    /// <summary>A task pane: a WinForms control shown docked beside a document window.</summary>
    public class CustomTaskPane : IDisposable
    {
        bool _visible;

        internal CustomTaskPane(System.Windows.Forms.UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
        }

        public System.Windows.Forms.UserControl Control { get; }
        public string Title { get; }
        public object Window { get; }
        public int Width { get; set; } = 300;
        public int Height { get; set; } = 600;
        public MsoCTPDockPosition DockPosition { get; set; } = MsoCTPDockPosition.msoCTPDockPositionRight;
        public MsoCTPDockPositionRestrict DockPositionRestrict { get; set; } = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNone;
        public event EventHandler VisibleChanged;

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible == value) return;
                _visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {

            Control?.Dispose();
        }
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
    {
        readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        internal CustomTaskPaneCollection() { }

        public int Count => _panes.Count;
        public CustomTaskPane this[int index] => _panes[index];

        public CustomTaskPane Add(System.Windows.Forms.UserControl control, string title) => Add(control, title, null);

        public CustomTaskPane Add(System.Windows.Forms.UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane(control, title, window);
            _panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane)
        {
            if (!_panes.Remove(customTaskPane)) return false;
            customTaskPane.Visible = false;
            customTaskPane.Dispose();
            return true;
        }

        public void RemoveAt(int index) => Remove(_panes[index]);

        public void Dispose()
        {
            foreach (var p in _panes.ToList()) Remove(p);
        }

        public IEnumerator<CustomTaskPane> GetEnumerator() => _panes.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Microsoft.Office.Tools.Word
{
    /// <summary>Made by the host over its Word application; hands out the add-in's helpers.</summary>
    public class ApplicationFactory
    {
        readonly Ribbon.RibbonFactory _ribbonFactory = new Ribbon.RibbonFactory();

        public ApplicationFactory(Microsoft.Office.Interop.Word.Application application)
        {
            Application = application;
        }

        public Microsoft.Office.Interop.Word.Application Application { get; }

        public Ribbon.RibbonFactory GetRibbonFactory() => _ribbonFactory;

        /// <summary>The one VSTO document object of a Word document.</summary>
        public Document GetVstoObject(Microsoft.Office.Interop.Word._Document document)
        {
            var doc = (Microsoft.Office.Interop.Word.Document)document;
            if (!(doc.VstoObject is Document vsto)) doc.VstoObject = vsto = new Document();
            return vsto;
        }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItem, string primaryCookie, string identifier, object containerComponent)
            => new CustomTaskPaneCollection();
    }

    public delegate void SaveEventHandler(object sender, SaveEventArgs e);

    public class SaveEventArgs : EventArgs
    {
        public SaveEventArgs(bool showSaveAsDialog, bool cancel)
        {
            ShowSaveAsDialog = showSaveAsDialog;
            Cancel = cancel;
        }

        public bool ShowSaveAsDialog { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>The VSTO view of a Word document: raises BeforeSave, BeforeClose and Shutdown as Word saves and closes it.</summary>
    public class Document
    {
        internal Document() { }

        public event EventHandler Shutdown;
        public event CancelEventHandler BeforeClose;
        public event SaveEventHandler BeforeSave;

        internal bool OnBeforeClose()
        {
            var e = new CancelEventArgs();
            BeforeClose?.Invoke(this, e);
            return e.Cancel;
        }

        internal bool OnBeforeSave()
        {
            var e = new SaveEventArgs(false, false);
            BeforeSave?.Invoke(this, e);
            return e.Cancel;
        }

        internal void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);
    }
}
