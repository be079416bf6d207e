using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Tools.Ribbon;
using WordVstoTest;
using Word = Microsoft.Office.Interop.Word;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Word's part for the tests: one Word stand-in with the add-in loaded; message boxes are answered with OK and kept.</summary>
static class Host
{
    public static readonly List<string> Messages = new List<string>();
    static readonly Lazy<ThisAddIn> _addIn = new Lazy<ThisAddIn>(() =>
    {
        // Started on a thread of its own, as Word's main thread, without the test runner's synchronization context.
        ThisAddIn addIn = null;
        var start = new Thread(() => addIn = Start());
        start.Start();
        start.Join();
        return addIn;
    });
    public static Word.Application Word;
    public static RibbonBase Ribbon;
    static System.Windows.Threading.Dispatcher _ui;
    public static ThisAddIn AddIn => _addIn.Value;

    /// <summary>Word's part as the example starts it (its Program).</summary>
    static ThisAddIn Start()
    {
        Word = new Word.Application();
        Open("第一段正文。\n第二段正文，含数据 12.5。");
        Ribbon = Program.Start(Word, (title, texts) => { lock (Messages) Messages.Add(title + "|" + string.Join("|", texts)); }, out var addIn);
        _ui = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        return addIn;
    }

    public static Word.Document Open(string text)
    {
        if (Word == null) _ = AddIn;
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        File.WriteAllText(path, text);
        return Word.Documents.Open(path);
    }

    /// <summary>The document made the add-in's current one; its data.</summary>
    public static WordVstoTest.Common.DocumentData Current(Word.Document doc)
    {
        AddIn.DocumentDataManager.SetCurrentDoc(doc, doc.ActiveWindow, true);
        return AddIn.DocumentDataManager.Current;
    }

    /// <summary>The writer's steps: opens the document in the add-in, copies a clip and links it to the chosen text.</summary>
    public static WordVstoTest.Common.DocumentData Associate(Word.Document doc, int start, int end)
    {
        var data = Current(doc);
        var panes = data.CustomTaskPanelManager;
        panes.CreateAssociationTaskPanelInfo(doc.ActiveWindow);
        panes.AssociationTaskPanelVisible = true;
        Copy(doc.Range(start, end).Text);
        AddIn.HistoryViewModel.AddClip(out var clip, false);
        doc.Range(start, end).Select();
        clip.AddInAssociateCommand.Execute(null);
        AddIn.AssociateViewModel.SureCommand.Execute(null);
        return data;
    }

    /// <summary>Runs a command on the add-in's UI thread, as a click in a pane does.</summary>
    public static void OnUiThread(Action action)
    {
        _ = AddIn;
        _ui.Invoke(action);
    }

    public static RibbonToggleButton Button(string name) => (RibbonToggleButton)Ribbon.AllControls().First(c => c.Name == name);

    public static bool WaitFor(Func<bool> done, int seconds = 30)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100)) if (done()) return true;
        return done();
    }

    public static void Copy(string text)
    {
        var package = new Windows.ApplicationModel.DataTransfer.DataPackage();
        package.SetText(text);
        Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);
    }

    /// <summary>A page on this machine that answers every request with the given html, counting the requests; site is its address.</summary>
    public static System.Net.HttpListener Serve(string html, string contentType, out string site, Action asked = null)
    {
        var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        free.Start();
        site = $"http://127.0.0.1:{((System.Net.IPEndPoint)free.LocalEndpoint).Port}/";
        free.Stop();
        var listener = new System.Net.HttpListener();
        listener.Prefixes.Add(site);
        listener.Start();
        System.Threading.Tasks.Task.Run(() =>
        {
            var page = System.Text.Encoding.UTF8.GetBytes(html);
            while (listener.IsListening)
            {
                var ctx = listener.GetContext();
                asked?.Invoke();
                ctx.Response.ContentType = contentType;
                ctx.Response.OutputStream.Write(page, 0, page.Length);
                ctx.Response.Close();
            }
        });
        return listener;
    }
}
