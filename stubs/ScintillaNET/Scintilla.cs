// Stand-in for the ScintillaNET editor control, over a WinForms TextBox: the text, its selection,
// text insertion, word wrapping and the margins the formula editor sets.
using System.Text;
using System.Windows.Forms;

namespace ScintillaNET
{
    public enum LineWrappingMode { None, Word, Char }

    public class LineWrapping
    {
        private readonly TextBox box;

        internal LineWrapping(TextBox box)
        {
            this.box = box;
        }

        public LineWrappingMode Mode
        {
            get { return box.WordWrap ? LineWrappingMode.Word : LineWrappingMode.None; }
            set { box.WordWrap = value != LineWrappingMode.None; }
        }
    }

    /// <summary>A margin beside the text (line numbers, markers); a text box has none, so only the width is kept.</summary>
    public class Margin
    {
        public int Width { get; set; }
    }

    public class MarginCollection
    {
        public Margin Margin0 { get; } = new Margin();
        public Margin Margin1 { get; } = new Margin();
        public Margin Margin2 { get; } = new Margin();
        public Margin Margin3 { get; } = new Margin();
        public Margin Margin4 { get; } = new Margin();
    }

    /// <summary>The selected range; Start moves the caret, Length extends the selection from it.</summary>
    public class Selection
    {
        private readonly TextBox box;

        internal Selection(TextBox box)
        {
            this.box = box;
        }

        public int Start
        {
            get { return box.SelectionStart; }
            set { box.SelectionStart = value; box.SelectionLength = 0; }
        }

        public int Length
        {
            get { return box.SelectionLength; }
            set { box.SelectionLength = value; }
        }

        public int End { get { return box.SelectionStart + box.SelectionLength; } }

        /// <summary>The colours of selected text; a text box draws them with the system's.</summary>
        public System.Drawing.Color BackColor { get; set; }
        public System.Drawing.Color ForeColor { get; set; }
    }

    public class Scintilla : TextBox
    {
        public Scintilla()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Vertical;
            Encoding = Encoding.UTF8;
            LineWrapping = new LineWrapping(this);
            Margins = new MarginCollection();
            Selection = new Selection(this);
        }

        public Encoding Encoding { get; set; }
        public LineWrapping LineWrapping { get; private set; }
        public MarginCollection Margins { get; private set; }
        public Selection Selection { get; private set; }

        public void InsertText(int position, string text)
        {
            if (position < 0 || position > TextLength) position = TextLength;
            Text = Text.Insert(position, text ?? string.Empty);
        }
    }
}
