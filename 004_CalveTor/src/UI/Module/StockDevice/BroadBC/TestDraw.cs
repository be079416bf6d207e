/*
 * Plots a curve of paired values, read from two text files with one value per line, on a chart
 * control with labelled axes whose origin shifts to make room for negative ticks. The constructor
 * loads the data once. ReadData pairs the two files' values by line into points, and samples the
 * sorted distinct values of each file into tick-label lists. On each size change, BuildPoint
 * places the origin (GetBasePoint) and maps the points to pixels (ConvertToPointF). DrawBackground
 * then draws the axes, curve, ticks and labels from that shared state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using System.IO;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.StockDevice.BroadBC
{
    public class TestDraw : ChartBase
    {
        /// <summary>
        /// Count of sampled tick values below zero on each axis. GetBasePoint moves the origin that
        /// many tick steps, and the label loops use it to split ticks into those before and after
        /// the origin.
        /// </summary>
        private int xLessZero = 0;
        private int yLessZero = 0;
        /// <summary>
        /// Each axis has xSpec + 1 (or ySpec + 1) ticks, and the plot width or height is split into
        /// that many equal integer steps.
        /// </summary>
        private int xSpec = 20;
        private int ySpec = 20;
        private int padding = 10;
        /// <summary>
        /// Pixel origin of the data axes. GetBasePoint sets it, and ConvertToPointF and
        /// DrawBackground read it.
        /// </summary>
        private System.Drawing.PointF basePoint = new PointF();
        private int lineLength = 6;

        /// <summary>
        /// Largest value from each file, floored at 0. ConvertToPointF uses these to scale data to
        /// the plot width and height.
        /// </summary>
        private float maxX = 0;
        private float maxY = 0;

        /// <summary>
        /// Distinct (x, y) pairs in data units. convertPointFList holds the same points in pixels,
        /// in the same order.
        /// </summary>
        List<PointF> pointFList = new List<PointF>();
        List<PointF> convertPointFList = new List<PointF>();

        List<float> xList = new List<float>();
        List<float> yList = new List<float>();

        float minY = 0;
        public TestDraw(Control con)
        {
            ParentControl = con;
            ReadData();
        }

        /// <summary>
        /// Returns every parsed value in file order, duplicates included. noRepeatList gets the
        /// first occurrence of each distinct value, and maxCount gets the largest of them.
        /// </summary>
        private List<float> ReadData(string path,out List<float> noRepeatList, out float maxCount)
        {
            maxCount = 0;
            noRepeatList = new List<float>();

            List<float> list = new List<float>();
            using (StreamReader reader = new StreamReader(path))
            {
                var str = reader.ReadToEnd();
                string[] strArr = str.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<double, int> dic = new Dictionary<double, int>();

                foreach (string s in strArr)
                {
                    float f;
                    // Lines that do not parse as a float are dropped, so they do not count toward
                    // the pairing by index done later.
                    if (float.TryParse(s, out  f))
                    {
                        list.Add(f);
                        if (dic.ContainsKey(f))
                        {
                            continue;
                        }
                        // Because maxCount starts at 0, a file holding only negative values leaves
                        // it at 0.
                        if (f > maxCount) maxCount = f;
                        dic[f] = 0;
                        noRepeatList.Add(f);
                    }
                 
                }
            }

            return list;
        }


        private void ReadData()
        {
            pointFList = new List<PointF>();
            maxX = 0;
            maxY = 0;

            List<float> priceList, sunyiList;
            // Prices become x values and the second file's values become y values. The out
            // parameters fill maxX and maxY directly.
            List<float> priceValues = ReadData(@"D:\test\price.txt", out priceList, out maxX);
            List<float> sunyiValues = ReadData(@"D:\test\sunyi.txt", out sunyiList, out maxY);
            priceList.Sort();
            sunyiList.Sort();

            xLessZero = 0;
            yLessZero = 0;
            // Samples about xSpec labels from the sorted distinct values. With 100 values, xTick
            // is 100 / 20 = 5, so indexes 0, 5, …, 95 give 20 labels, each rounded to one decimal.
            int xTick = Math.Max(1, priceList.Count / xSpec);
            for (int i=0;i<priceList.Count;i += xTick)
            {
                if (priceList[i] < 0) xLessZero++;
                xList.Add((float)Math.Round(priceList[i],1));
            }
            int yTick = Math.Max(1, sunyiList.Count / ySpec);
            for (int i = 0; i < sunyiList.Count; i += yTick)
            {
                if (sunyiList[i] < 0) yLessZero++;
                yList.Add((float)Math.Round(sunyiList[i],1));
            }
            // Points are only built when both files yield the same number of values. Otherwise the
            // axes are drawn with no curve.
            if (priceValues.Count != sunyiValues.Count) return;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            for (int i=0;i<priceValues.Count;i++)
            {
                // Identical price/value pairs produce the same key, so only the first one becomes
                // a point.
                string key = priceValues[i].ToString() + "." + sunyiValues[i].ToString();
                if (dic.ContainsKey(key))
                {
                    continue;
                }
                dic[key] = key;
                pointFList.Add(new PointF(priceValues[i], sunyiValues[i]));
            }

           
        }

        /// <summary>
        /// Calculate the zero basePoint
        /// </summary>
        private void GetBasePoint()
        {
            // Width 500 with padding 10 gives 440 usable pixels. splitMore is then 440 / 21 = 20,
            // and three negative x ticks put the origin 60 pixels right of the plot's left edge.
            int heigth = Height - padding * 2;
            int width = Width - padding * 2-40;

            PointF zeroPoint = new PointF(Left + padding+40, Top + padding);
            PointF point = new PointF(zeroPoint.X, zeroPoint.Y + heigth);

            int splitMore = width / (xSpec + 1);
            int splitHeight = heigth / (ySpec + 1);

            float tempX = point.X;
            float tempY = point.Y;

            if (xLessZero > 0)
            {
                for (int i=0;i<xLessZero;i++)
                {
                    tempX += splitMore;
                }
            }
           
            if (yLessZero > 0)
            {
                for (int i = 0; i < yLessZero; i++)
                {
                    tempY -= splitHeight;
                }
            }
    
            basePoint.X = tempX;
            basePoint.Y = tempY;
        }

        private void BuildPoint()
        {
            minY = Bottom;
            GetBasePoint();
            ConvertToPointF();
        }

        private void ConvertToPointF()
        {
            int heigth = Height - padding * 2;
            int width = Width - padding * 2-40;

            // With maxX at 0 this divides by zero, and float division yields infinity rather than
            // throwing.
            float wRate = width / maxX;
            float yRange = maxY;
            // When no y value is positive, the scale falls back to the largest magnitude among
            // negative y values.
            if (yRange <= 0)
            {
                foreach (PointF p in pointFList) yRange = Math.Max(yRange, -p.Y);
            }
            // If the range is still 0, hRate is 0 and every point lands on the x axis.
            float hRate = yRange > 0 ? heigth / yRange : 0;

            convertPointFList.Clear();
            foreach (PointF p in pointFList)
            {
                PointF cp = new PointF();
                cp.X = basePoint.X + p.X * wRate;
                // Screen y grows downward, so positive values are subtracted. For example, with
                // heigth 180 and maxY 90, hRate is 2, and y = 45 sits 90 pixels above basePoint.Y.
                cp.Y = basePoint.Y - p.Y * hRate;
                if (cp.Y < minY) minY = cp.Y;
                convertPointFList.Add(cp);
            }
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            int heigth = Height - padding * 2;
            int width = Width - padding * 2 - 40;

            PointF zeroPoint = new PointF(Left + padding + 40, Top + padding);
            PointF point = new PointF(zeroPoint.X, zeroPoint.Y + heigth);
            PointF point1 = new PointF(zeroPoint.X + width, zeroPoint.Y);

            // Both axes pass through basePoint and span the whole plot area, so they cross inside
            // it when there are negative ticks.
            graphics.DrawLine(PenManager.Pen_153_153_153,  zeroPoint.X, basePoint.Y,point1.X,basePoint.Y);
            graphics.DrawLine(PenManager.Pen_153_153_153, basePoint.X, zeroPoint.Y, basePoint.X, point.Y);
            // Tension 0 joins the points with straight segments in list order, which is the files'
            // line order rather than sorted x.
            if (convertPointFList.Count > 0)
            graphics.DrawCurve(PenManager.Pen_153_153_153, convertPointFList.ToArray(), 0f);

            int splitMore = width / (xSpec + 1);
            int splitHeight = heigth / (ySpec + 1);

            int basex = (int)basePoint.X;
            int basey = (int)basePoint.Y;
            int x = basex;
            int x1 = x;
            int x2 = x;
            int y = basey - 10;
            // Ticks start at the origin. The first xLessZero steps go left of it, and the rest go
            // right. Label 0 sits on the origin and is skipped. Left of it, label i reads
            // xList[xLessZero - i], and to the right label i reads xList[i].
            for (int i = 0; i < xSpec + 1; i++)
            {
                graphics.DrawLine(PenManager.Pen_153_153_153, x, basey, x, basey - lineLength);
                if (i > 0)
                {
                    var rect = new Rectangle(x - 20, y, 40, 40);
                    int xIndex = i <= xLessZero ? xLessZero - i : i;
                    string str = xIndex < xList.Count ? xList[xIndex].ToString() : "";
                    graphics.DrawString(str, FontHelper.GetCurrentFont(false, false, false), BrushManager.Brush_73_73_73, rect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                }
                if (i < xLessZero)
                {
                    x1 -= splitMore;
                    x = x1;
                }
                else
                {
                    x2 += splitMore;
                    x = x2;
                }
            }

            // Mirrors the x loop. The first yLessZero steps go downward (screen y increases) and
            // the rest go upward. Labels sit in a 40-pixel box to the left of the y axis.
            int y0 = basey;
            int y1 = y0;
            int y2 = y0;
            int xx = basex - 40;
            for (int j = 0; j < ySpec + 1; j++)
            {
                graphics.DrawLine(PenManager.Pen_153_153_153, basex, y0, basex + lineLength, y0);
                if (j > 0)
                {
                    var rect = new Rectangle(xx, y0 - 20, 40, 40);
                    int yIndex = j <= yLessZero ? yLessZero - j : j;
                    string str = yIndex < yList.Count ? yList[yIndex].ToString() : "";
                    graphics.DrawString(str, FontHelper.GetCurrentFont(false, false, false), BrushManager.Brush_73_73_73, rect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                }
                if (j < yLessZero)
                {
                    y1 += splitHeight;
                    y0 = y1;
                }
                else
                {
                    y2 -= splitHeight;
                    y0 = y2;
                }
            }
            graphics.DrawRectangle(PenManager.Pen_153_153_153, ClientRectangle);
        }

        /// <summary>
        /// Both the origin and the pixel points depend on Width and Height, so they are rebuilt
        /// before repainting. Until the first size change, basePoint stays at its default and no
        /// curve is drawn.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            BuildPoint();
            InvalidateRegion(this);
        }
    }
}
