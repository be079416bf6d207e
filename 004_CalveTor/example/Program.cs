// The terminal's part for the data centre page: a window that hosts CalveTor's ViewLoader for an
// EM://stockdatacenter?... address, the host registered as the page's IApp (its folders, its data
// query, and the pages the page asks it to open).
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CalveTor.UI.Base;
using EmAppBase;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        Host host = new Host();
        ServiceHelper.Register<IApp>(host);
        Directory.CreateDirectory(Path.Combine(AppSettings.Home, "Log"));  // the terminal's log folder, where the page writes its logs
        Application.EnableVisualStyles();
        string address = args.Length > 0 ? args[0] : "EM://stockdatacenter?type=browser&modType=stock";
        Form page = host.Open("数据中心", address);
        if (page == null)
        {
            Console.Error.WriteLine("not a data centre address: " + address);
            return;
        }
        Application.Run(page);
    }
}

/// <summary>The terminal: its folders under the terminal folder, and one window per page.</summary>
class Host : IApp
{
    private DorsaTec.DataQuery dataQuery;

    public Form MainForm { get; private set; }
    public string BinDir { get { return Folder("bin"); } }
    public string ConfigDir { get { return Folder("config"); } }
    public string DataDir { get { return Folder("data"); } }
    public string MdataDir { get { return Folder(Path.Combine("data", "mdata")); } }
    public string SdataDir { get { return Folder(Path.Combine("data", "sdata")); } }
    public DorsaTec.DataQuery DataQuery { get { return dataQuery ?? (dataQuery = new DorsaTec.DataQuery()); } }

    /// <summary>A folder under the terminal folder (EmTerminalHome, else "terminal" beside the program), made when missing.</summary>
    private static string Folder(string name)
    {
        string dir = Path.Combine(AppSettings.Home, name);
        Directory.CreateDirectory(dir);
        return dir + Path.DirectorySeparatorChar;
    }

    public void OpenPage(string title, string url, bool newWindow, IntPtr parent = default(IntPtr))
    {
        Form page = Open(title, url);
        if (page != null) page.Show();
        else Console.Error.WriteLine("no page here for " + url);
    }

    /// <summary>
    /// A window holding a ViewLoader whose Parameters are the address's query, LoadIn raised once
    /// it shows and LoadOut when it closes; null for an address that is not the data centre's.
    /// </summary>
    public Form Open(string title, string url)
    {
        const string prefix = "EM://stockdatacenter";
        if (!url.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return null;
        ViewLoader loader = new ViewLoader();
        loader.Dock = DockStyle.Fill;
        int query = url.IndexOf('?');
        if (query >= 0)
            foreach (string pair in url.Substring(query + 1).Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                loader.Parameters[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
        PageForm form = new PageForm();
        form.Text = title;
        form.Size = new Size(1280, 800);
        form.Controls.Add(loader);
        form.Loader = loader;
        form.Shown += delegate { loader.RaiseLoadIn(); };
        form.FormClosed += delegate { loader.RaiseLoadOut(); };
        if (MainForm == null) MainForm = form;
        return form;
    }

    public DialogResult ShowMessageBox(string title, string text, MessageBoxButtonType buttons, MessageBoxFormType formType)
    {
        return MessageBox.Show(MainForm, text, title);
    }
}

/// <summary>A page's window.</summary>
class PageForm : Form
{
    public ViewLoader Loader;

    /// <summary>
    /// The terminal hands the page each key pressed in its window first, arrow keys too (the key
    /// alone: the page reads the modifiers held), as ViewLoader.ProcessKeyPreview does for its own
    /// keys; keys typed into a text box are the box's.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (!(Control.FromHandle(msg.HWnd) is TextBoxBase) && Loader.ProcessGlobeCmdKey(keyData & Keys.KeyCode)) return true;
        return base.ProcessCmdKey(ref msg, keyData);
    }
}
