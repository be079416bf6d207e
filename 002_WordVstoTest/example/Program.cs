using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Tools.Ribbon;
using WordVstoTest;
using Word = Microsoft.Office.Interop.Word;

/// <summary>
/// Word's part: opens a document with the text of the given file, loads the add-in and its ribbon,
/// clicks the named ribbon button (answering its message boxes with OK), then prints what the
/// document holds. The terminal's sign-in service stand-in runs meanwhile.
/// Usage: WordVstoTest.Example.exe TEXTFILE BUTTON (btnWLgoin, btnCLogin, btnWrite, btnCheck, btnHelpWrite, btnHelpCheck, btnDocRecord)
/// The tests start Word's part with the same Start and StartTerminal.
/// </summary>
public static class Program
{
    static int _messages;

    static void Main(string[] args)
    {
        var terminal = StartTerminal();
        try
        {
            var word = new Word.Application();
            var doc = word.Documents.Open(Path.GetFullPath(args[0]));
            var ribbon = Start(word, (title, texts) =>
            {
                Console.WriteLine($"message box: {title}: {string.Join(" ", texts)}");
                _messages++;
            }, out _);
            var button = (RibbonToggleButton)ribbon.AllControls().Single(c => c.Name == args[1]);
            Console.WriteLine($"click {button.Name} ({button.Label.Trim()})" + (button.Enabled ? "" : ": the button is disabled, Word ignores the click"));
            var signIn = ribbon.AllControls().Where(c => c.Name == "btnWLgoin" || c.Name == "btnCLogin").ToList();
            bool clickable = button.Enabled;
            button.PerformClick();
            // A sign-in disables both sign-in buttons until it is over (a refusal enables them after its message box).
            for (int i = 0; clickable && i < 200 && (_messages == 0 && button.Enabled || !signIn.All(c => c.Enabled)); i++) Thread.Sleep(100);
            Thread.Sleep(1000);
            Console.WriteLine($"document {doc.Name}: {doc.Content.Text.Length} characters");
            foreach (Word.Bookmark b in doc.Bookmarks) Console.WriteLine($"bookmark {b.Name}: {b.Range.Text}");
            for (int i = 1; i <= doc.CustomXMLParts.Count; i++) Console.WriteLine($"custom XML part: {doc.CustomXMLParts[i].XML}");
            foreach (Word.Table t in doc.Tables) Console.WriteLine($"table {t.Rows.Count}x{t.Columns.Count}");
        }
        finally
        {
            terminal.Kill();
        }
    }

    /// <summary>Word loads the add-in (the tasklist stand-in on PATH) and its ribbon; read gets its message boxes.</summary>
    public static RibbonBase Start(Word.Application word, Action<string, string[]> read, out ThisAddIn addIn)
    {
        new Thread(() => AnswerMessageBoxes(read)) { IsBackground = true }.Start();
        var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "tasklist"))) dir = dir.Parent;
        if (dir != null) Environment.SetEnvironmentVariable("PATH", Path.Combine(dir.FullName, "stubs", "tasklist") + ":" + Environment.GetEnvironmentVariable("PATH"));
        addIn = new ThisAddIn(new Microsoft.Office.Tools.Word.ApplicationFactory(word), null);
        addIn.InitializeAddIn();
        var ribbon = addIn.GetRibbons().Single();
        ribbon.PerformLoad();
        return ribbon;
    }

    /// <summary>The terminal's sign-in service stand-in, given time to open its pipe.</summary>
    public static Process StartTerminal()
    {
        var terminal = Process.Start(new ProcessStartInfo("mono", '"' + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Choice.exe") + '"') { UseShellExecute = false });
        Thread.Sleep(1500);
        return terminal;
    }

    /// <summary>The user's part: reads each message box (its title and texts) and presses OK.</summary>
    static void AnswerMessageBoxes(Action<string, string[]> read)
    {
        while (true)
        {
            Thread.Sleep(200);
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
            {
                if (!form.IsHandleCreated) continue;
                var texts = form.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(form)).Where(t => !string.IsNullOrEmpty(t));
                read(form.Text, texts.ToArray());
                form.BeginInvoke(new Action(form.Close));
            }
        }
    }
}
