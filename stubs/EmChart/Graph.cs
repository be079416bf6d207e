// Stand-in for the terminal's EmChart chart library: the objects a user draws on a chart (boxes,
// arrows, lines, rounded boxes, labels). Each holds the ZedGraph object that draws it.
using System.Drawing;
using System.Text;

namespace EmChart
{
    public abstract class GraphObj
    {
        /// <summary>Whether the user has the object selected.</summary>
        public bool Focused { get; set; }

        /// <summary>The ZedGraph object that draws this one.</summary>
        public abstract ZedGraph.GraphObj Zed { get; }

        /// <summary>Where the object stands on its pane, kept with a saved chart.</summary>
        public ZedGraph.Location Location { get { return Zed.Location; } set { Zed.Location = value; } }
    }

    /// <summary>A box (square or rounded) with a text.</summary>
    public abstract class BoxShapeObj : GraphObj
    {
        private readonly ZedGraph.BoxObj box;

        protected BoxShapeObj(ZedGraph.BoxObj box)
        {
            this.box = box;
            textBuider = new StringBuilder();
        }

        /// <summary>The text written in the box.</summary>
        public StringBuilder textBuider { get; set; }
        public ZedGraph.Border Border { get { return box.Border; } }
        public ZedGraph.Fill Fill { get { return box.Fill; } }
        public override ZedGraph.GraphObj Zed { get { return box; } }
    }

    public class BoxObj : BoxShapeObj
    {
        public BoxObj() : this(0, 0, 0, 0) { }

        public BoxObj(double x, double y, double width, double height) : base(new ZedGraph.BoxObj(x, y, width, height)) { }
    }

    public class LineObj : GraphObj
    {
        protected readonly ZedGraph.LineObj line;

        public LineObj() : this(0, 0, 0, 0) { }

        public LineObj(double x1, double y1, double x2, double y2) : this(new ZedGraph.LineObj(x1, y1, x2, y2)) { }

        protected LineObj(ZedGraph.LineObj line)
        {
            this.line = line;
        }

        public ZedGraph.LineBase Line { get { return line.Line; } }
        public override ZedGraph.GraphObj Zed { get { return line; } }
    }

    public class ArrowObj : LineObj
    {
        public ArrowObj() : this(0, 0, 0, 0) { }

        public ArrowObj(double x1, double y1, double x2, double y2) : base(new ZedGraph.ArrowObj(x1, y1, x2, y2)) { }
    }
}

namespace EmChart.Graph
{
    /// <summary>A box with rounded corners and a text.</summary>
    public class RoundedRectangleObj : BoxShapeObj
    {
        public RoundedRectangleObj() : this(0, 0, 0, 0) { }

        public RoundedRectangleObj(double x, double y, double width, double height) : base(new ZedGraph.EllipseObj(x, y, width, height)) { }
    }

    /// <summary>A text placed on the chart.</summary>
    public class LableObj : GraphObj
    {
        private readonly ZedGraph.TextObj text;

        public LableObj() : this(string.Empty, 0, 0) { }

        public LableObj(string content, double x, double y)
        {
            text = new ZedGraph.TextObj(content, x, y);
            textBuider = new StringBuilder(content);
        }

        public StringBuilder textBuider { get; set; }
        public ZedGraph.FontSpec fontSpec { get { return text.FontSpec; } }

        public override ZedGraph.GraphObj Zed
        {
            get
            {
                text.Text = textBuider.ToString();
                return text;
            }
        }
    }
}
