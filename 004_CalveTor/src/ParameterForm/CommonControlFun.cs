/*
 * Static helpers shared by the parameter UI: image path lookup, etched group-box painting, themed
 * background colouring, a dotted focus rectangle, focused-control lookup through Win32 and DPI
 * scaling. A name-to-value cache of parameter defaults is loaded lazily from a tab-separated file
 * under the user info folder. UpdateCacheParamterObject fills it from parameter lists,
 * SaveParameteCaches writes it back, and UpdateSystemCustomDefaultParamterobject applies it to
 * parameter lists. The two DrawImage overloads turn an image spec string into a bitmap of a
 * requested size. They can crop a source region, and they keep fixed-width borders while the
 * middle stretches or tiles.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using EmAppBase;
using EmCore;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Parameter;
using CalveTor.Data.Define.CustomIndicator.Entity;

namespace CalveTor.ParameterForm
{
	public class CommonControlFun
	{
		/// <summary>
		/// Cached image root; null until GetImageRoot first resolves it.
		/// </summary>
		private static string rootPath = null;
		/// <summary>
		/// Both cache paths are fixed once, when the type initializes, from
		/// Authentication.UserInfoDir; the file keeps an .xml name but is read and written as
		/// tab-separated lines.
		/// </summary>
		private static string Path = string.Format("{0}/ParameterType/ParameterType.xml", Authentication.UserInfoDir);
		private static string DicPath = string.Concat(Authentication.UserInfoDir, "/ParameterType");

		public static string GetImageRoot()
		{
			// Later calls return the cached value, so a change to the application's data folder
			// after the first call is not picked up.
			if (rootPath != null) return rootPath;
			IApp app = ServiceHelper.GetService<IApp>();
			// The result ends with a backslash, so GetAllPath and callers of DrawImage can append
			// file names by plain concatenation.
			rootPath = System.IO.Path.Combine(app.MdataDir, @"Plugin\Images\DataCenter\");
			return rootPath;
		}
		public static string GetAllPath(string filename)
		{
			// Null or empty names give null. Example: "focusDottedLine.png" becomes the image root
			// followed directly by that name.
			if (string.IsNullOrEmpty(filename)) return null;
			return GetImageRoot() + filename; 
		}

		/// <summary>
		/// Same etched frame as CommonCheckBoxEvent.GroupBox_Paint, with four differences. It
		/// returns at once for a GroupBox on OS version 5.1, leaving that box unpainted by this
		/// handler. It accepts any Control. The caption uses FontManager's Font9B unless the
		/// control's Tag holds a Font. The caption starts at x=20.
		/// </summary>
		public static void GroupBox_Paint(object sender, PaintEventArgs e)
		{
			if (Environment.OSVersion.Version.Major == 5
					&& Environment.OSVersion.Version.Minor == 1
					&& sender is GroupBox)
			{
				return;
			}
			int DistOfX = 0;
			int v1Y = 1;
			int v2Y = 7;
			int v3Y = 8;
			int v2DiffY = 18;
			Pen Pen_169_169_169 = PenManager.Pen_169_169_169;
			Pen Pen_250_250_250 = PenManager.Pen_250_250_250;
			Control groupbox = sender as Control;
			Font ColorFont = FontManager.CurrentFont.Font9B;
			if (groupbox.Tag is Font) { ColorFont = groupbox.Tag as Font; }
			Brush bg = new SolidBrush(groupbox.BackColor);
			//绘制一次背景颜色
			e.Graphics.FillRectangle(bg, e.ClipRectangle);
			e.Graphics.Clear(groupbox.BackColor);
			e.Graphics.DrawString(groupbox.Text, ColorFont, Brushes.Black, 20f, 1f);
			e.Graphics.DrawLine(Pen_169_169_169, DistOfX, v2Y, 17, v2Y);
			e.Graphics.DrawLine(Pen_250_250_250, DistOfX, v3Y, 17, v3Y);

			// The top line resumes 22 pixels after the caption width, measured with the same font
			// used to draw it; a caption 60 pixels wide gives a line from x=82 to the right edge.
			e.Graphics.DrawLine(Pen_169_169_169, e.Graphics.MeasureString(groupbox.Text, ColorFont).Width + 22, v2Y, groupbox.Width - 2, v2Y);
			e.Graphics.DrawLine(Pen_250_250_250, e.Graphics.MeasureString(groupbox.Text, ColorFont).Width + 22, v3Y, groupbox.Width, v3Y);
			// Left, bottom and right edges follow, each as a dark line with a light line one pixel
			// inside or below it.
			e.Graphics.DrawLine(Pen_169_169_169, DistOfX, v3Y, DistOfX, groupbox.Height - 2);
			e.Graphics.DrawLine(Pen_250_250_250, v1Y, v3Y, v1Y, groupbox.Height);

			e.Graphics.DrawLine(Pen_169_169_169, DistOfX, groupbox.Height - 2, groupbox.Width - 2, groupbox.Height - 2);
			e.Graphics.DrawLine(Pen_250_250_250, v1Y, groupbox.Height - 1, groupbox.Width, groupbox.Height - 1);

			e.Graphics.DrawLine(Pen_169_169_169, groupbox.Width - 2, v2Y, groupbox.Width - 2, groupbox.Height - 2);
			e.Graphics.DrawLine(Pen_250_250_250, groupbox.Width - 1, v3Y, groupbox.Width - 1, groupbox.Height - 1);
			// Only the brush created here is disposed; the pens and font are obtained from
			// PenManager and FontManager and are not disposed here.
			bg.Dispose();
		}
		/// <summary>
		/// Same walk as in CommonCheckBoxEvent: listed control types get the theme colour, and
		/// every child is visited regardless of its parent's type.
		/// </summary>
		public static void SetBaseUserControlBackColor(Control c)
		{
			if ((c is GroupBox) ||
					(c is Panel) ||
					(c is BaseUserControl) ||
					(c is TableLayoutPanel) ||
					(c is FrmDataParamUCNew) ||
                    (c is CheckBox) ||
                    (c is Form))
			{
				c.BackColor = ColorThemeManager.CurrentColorTheme.Color_236_236_236;
			}
			foreach (Control ctr in c.Controls)
			{
				SetBaseUserControlBackColor(ctr);
			}
		}

        /// <summary>
        /// Key is a parameter name joined with its type; value is the stored default as text or
        /// JSON. Null until first loaded, and public so callers can read or replace it directly.
        /// </summary>
        public static Dictionary<string, string> ParameteCaches;

        /// <summary>
        /// Loads the file on first use. Returns null for an unknown name; a null name throws from
        /// Dictionary.ContainsKey.
        /// </summary>
        public static string FindParameteCache(string name)
        {
            if (ParameteCaches == null)
            {
                InitParameteCaches();
            }
            if (ParameteCaches.ContainsKey(name)) return ParameteCaches[name];
            return null;
        }
        public static void InitParameteCaches()
        {
            // A fresh dictionary replaces any existing one, so calling this again discards updates
            // not yet saved.
            ParameteCaches = new Dictionary<string, string>();

            // The folder is created even when only reading, so it exists when SaveParameteCaches
            // writes.
            if (!Directory.Exists(DicPath))
            {
                Directory.CreateDirectory(DicPath);
            }

            if (File.Exists(Path))
            {
                // Old stored names are rewritten from the EmDataPara prefix to CalveTor as they are
                // read, so entries saved under the old naming still match.
                string[] readTempTypeText = File.ReadAllText(Path, Encoding.UTF8).Replace("EmDataPara", "CalveTor").Split('\n');
                foreach (string readTempType in readTempTypeText)
                {
                    // Each line must hold exactly one tab: "AB\tx" gives key AB and value x, while
                    // a line with no tab or with a tab inside the value is skipped. A repeated key
                    // keeps the later line's value.
                    string[] split = readTempType.Split('\t');
                    if (split.Length == 2)
                    {
                        ParameteCaches[split[0]] = split[1];
                    }
                }
            }
        }

        /// <summary>
        /// Loads stored values first so the update layers onto them. A null or empty name or value
        /// is refused with false; otherwise the entry is added or replaced in memory only, until
        /// SaveParameteCaches runs.
        /// </summary>
        public static bool UpdateParameteCaches(string name, string value)
        {
            if (ParameteCaches == null) InitParameteCaches();
            if ((string.IsNullOrEmpty(name)) || (string.IsNullOrEmpty(value))) return false;
            ParameteCaches[name] = value;
            return true;
        }
        /// <summary>
        /// Returns false without touching the file when the cache was never loaded. Entries are
        /// joined as name, tab, value, one per line with no trailing newline, so a value containing
        /// a tab or newline will not load back as written.
        /// </summary>
        public static bool SaveParameteCaches()
        {
            if (ParameteCaches == null) return false;
            string str = null;
            foreach (string name in ParameteCaches.Keys)
            {
                if (str != null) str += "\n";
                str += name + "\t" + ParameteCaches[name];
            }
            if (!Directory.Exists(DicPath))
            {
                Directory.CreateDirectory(DicPath);
            }
            File.WriteAllText(Path, str, Encoding.UTF8);
            return true;
        }

        /************************************************
		 * 更新本地缓存数据
		 * ***********************************************/
        public static void UpdateCacheParamterObject(List<ParamterObject> currentList)
        {
            // Nothing is cached while the current indicator is a reference indicator; otherwise
            // each eligible parameter's default is written into the in-memory cache.
            if ((ParameterManagerNew.Intance.CurIndicator != null) && (ParameterManagerNew.Intance.CurIndicator.IsReferenceIndicator)) return;
            //不是参考指标，就更新本地缓存数据
            foreach (ParamterObject item in currentList)
            {
                // Skips several kinds of parameter: those with a blank name, constant or merged
                // ones, those without a type, hidden ones, and those whose default is null or
                // prints as empty.
                if ((item.Name == null) || string.IsNullOrEmpty(item.Name.Trim()) || 
                    item.IsSetConst || item.IsMerge ||
                    string.IsNullOrEmpty(item.Type) || item.IsHide ||
                    (item.DefaultValue == null) || string.IsNullOrEmpty(item.DefaultValue.ToString())
                    ) continue;
                // The key joins name and type: Name "Start" and Type "Date" give "StartDate".
                // UpdateSystemCustomDefaultParamterobject builds the same key to read it back.
                string name = item.Name + item.Type;
                string value = null;
                // Report date items are stored as JSON so the reader can spot them by their
                // leading brace and rebuild the object; everything else is stored as its ToString
                // text.
                if ((item.DefaultValue is CalveTor.Entity.ReportDateItem) || (item.DefaultValue is CalveTor.Entity.FirstDaayReportDataItem)) 
                    value = EmCore.JSONHelper.SerializeObject(item.DefaultValue);
                else
                    value = item.DefaultValue.ToString();
                UpdateParameteCaches(name, value);
            }
        }
        /// <summary>
        /// 根据本地存储数据设置控件
        /// 此数据为系统默认参数末期数据
        /// </summary>
        /// <param name="currentList"></param>
        public static void UpdateSystemCustomDefaultParamterobject(List<ParamterObject> currentList)
        {
            // Reverse of UpdateCacheParamterObject, with the same reference-indicator guard and
            // item filter; only parameters that already have a non-empty default get it replaced
            // from the cache.
            if ((ParameterManagerNew.Intance.CurIndicator != null) && (ParameterManagerNew.Intance.CurIndicator.IsReferenceIndicator)) return;
            foreach (ParamterObject item in currentList)
            {
                if ((item.Name == null) || string.IsNullOrEmpty(item.Name.Trim()) ||
                    item.IsSetConst || item.IsMerge ||
                    string.IsNullOrEmpty(item.Type) || item.IsHide ||
                    (item.DefaultValue == null) || string.IsNullOrEmpty(item.DefaultValue.ToString())
                    ) continue;

                if (item.ReferenceParamInfo != null)//当是指标引用的时候不需要记录
                {
                    continue;
                }

                string name = item.Name + item.Type;
                if (item.IsHide)
                {
                    continue;
                }
                // May trigger the first file load.
                string value = FindParameteCache(name);
                // JSON values are told apart by content: text containing CurrentYear is read as
                // FirstDaayReportDataItem, and any other text starting with a brace as
                // ReportDateItem. If deserialization yields null, control falls through and the
                // raw string becomes the default.
                if ((value != null) && (value.StartsWith("{")))
                {
                    if (value.Contains("CurrentYear"))
                    {
                        object obj = EmCore.JSONHelper.DeserializeObject<CalveTor.Entity.FirstDaayReportDataItem>(value);
                        if (obj != null) { item.DefaultValue = obj; continue; }
                    }
                    else
                    {
                        object obj = EmCore.JSONHelper.DeserializeObject<CalveTor.Entity.ReportDateItem>(value);
                        if (obj != null) { item.DefaultValue = obj; continue; }
                    }
                }
                if (value != null) item.DefaultValue = value;
            }
        }

        /// <summary>
        /// Builds a bitmap of rect's size, at least 1×1, from imagePath. imagePath is either a
        /// plain file path or a spec such as file='a.png' corner='3,3,3,3' source='0,0,20,20'.
        /// Returns null when the file cannot be found. A three-argument call binds to this overload
        /// rather than the one with the optional parameter.
        /// </summary>
        public static Image DrawImage(string rootPath, string imagePath, Rectangle rect)
        {
            int width = rect.Width; if (width < 1) width = 1;
            int height = rect.Height; if (height < 1) height = 1;
            Bitmap bmp = null; //对最终返回的图像对象赋值
            Rectangle rect2 = rect;//图像在新窗口范围
            //判定当前的图像在资源包中获取
            string[] keys = { "file", "corner", "source" };
            string[] parts = new string[3];
            parts[0] = imagePath;
            if (imagePath.IndexOf("=") != -1)
            {
                //获取到的文件信息路径，根据「中遮字符」获取路径和各自
                for (int i = 0; i < keys.Length; i++)
                {
                    string k = keys[i];
                    // The value begins after the key, the '=' and the opening quote, 6 characters
                    // on for file='. It ends at the next quote; without a closing quote endindex
                    // is -1 and Substring throws. Keys that are absent leave their part null, and
                    // without a file key parts[0] keeps the whole spec.
                    int defaultstart = k.Length + 2;
                    int startindex = imagePath.IndexOf(k + "='");
                    if (startindex >= 0)
                    {
                        int endindex = imagePath.IndexOf("'", startindex + defaultstart);
                        parts[i] = imagePath.Substring(startindex + defaultstart, endindex - startindex - defaultstart);
                    }
                }
            }
            string relurl = parts[0];
            // A path that does not exist as given is retried with rootPath prefixed by plain
            // concatenation, so rootPath needs its trailing separator.
            if (!File.Exists(relurl))
            {
                if ((rootPath != null) && (rootPath.Length > 0))
                {
                    relurl = rootPath + relurl;
                }
            }
            if (File.Exists(relurl))
            {
                Bitmap bmp0 = null;
                if (parts[2] != null)
                {//处理source属性取出要制作的图像
                    // source lists two corners x1,y1,x2,y2, turned into a width and height:
                    // "10,20,50,40" gives the 40×20 region at (10,20). Unparsable numbers become
                    // 0, missing ones stay 0, and more than four values overflow the array and
                    // throw.
                    int[] sources = new int[4];
                    string[] splits = parts[2].Split(',');
                    for (int i = 0; i < splits.Length; i++)
                    {
                        int num = 0;
                        int.TryParse(splits[i], out num);
                        sources[i] = num;
                    }
                    Rectangle sourceRect = new Rectangle(sources[0], sources[1], sources[2] - sources[0], sources[3] - sources[1]);
                    Bitmap bmpSource = (Bitmap)Bitmap.FromFile(relurl);
                    if (bmpSource != null)
                    {
                        bmp0 = new Bitmap(sourceRect.Width, sourceRect.Height);
                        Graphics g0 = Graphics.FromImage(bmp0);
                        g0.DrawImage(bmpSource, new Rectangle(0, 0, sourceRect.Width, sourceRect.Height), sourceRect, GraphicsUnit.Pixel);
                        g0.Dispose();
                        bmpSource.Dispose();
                    }
                }
                else
                {
                    bmp0 = (Bitmap)Bitmap.FromFile(relurl);
                }
                if (bmp0 != null)
                {
                    // The output takes rect's clamped size, but rect2 keeps rect's X and Y, so a
                    // non-zero origin shifts what is drawn inside the bitmap. Without a corner
                    // value the whole image is stretched into rect2.
                    bmp = new Bitmap(width, height);
                    Graphics g = Graphics.FromImage(bmp);
                    if (parts[1] == null)
                    {
                        g.DrawImage(bmp0, rect2);
                    }
                    else
                    {
                        //制作图像的「中遮」区域
                        int[] cors = new int[4];
                        // corner gives left, top, right and bottom border widths. Each border
                        // strip spans its whole side and is stretched along it. They are drawn
                        // left, top, right, bottom, so later strips paint over earlier ones where
                        // they cross.
                        string[] splits = parts[1].Split(',');
                        for (int i = 0; i < splits.Length; i++)
                        {
                            int num = 0;
                            int.TryParse(splits[i], out num);
                            cors[i] = num;
                        }
                        int nOutRectLeft = 0;
                        int nOutRectTop = 0;
                        int nOutRectRight = rect2.Width;
                        int nOutRectBottom = rect2.Height;
                        if (cors[0] > 0)
                        {
                            g.DrawImage(
                                bmp0,
                                new Rectangle(nOutRectLeft, nOutRectTop, cors[0], rect2.Height),
                                new Rectangle(0, 0, cors[0], bmp0.Height),
                                GraphicsUnit.Pixel);
                        }
                        if (cors[1] > 0)
                        {
                            g.DrawImage(
                                bmp0,
                                new Rectangle(nOutRectLeft, nOutRectTop, rect2.Width, cors[1]),
                                new Rectangle(0, 0, bmp0.Width, cors[1]),
                                GraphicsUnit.Pixel);
                        }
                        if (cors[2] > 0)
                        {
                            g.DrawImage(
                                bmp0,
                                new Rectangle(nOutRectRight - cors[2], nOutRectTop, cors[2], rect2.Height),
                                new Rectangle(bmp0.Width - cors[2], 0, cors[2], bmp0.Height),
                                GraphicsUnit.Pixel);
                        }
                        if (cors[3] > 0)
                        {
                            g.DrawImage(
                                bmp0,
                                new Rectangle(nOutRectLeft, nOutRectBottom - cors[3], rect2.Width, cors[3]),
                                new Rectangle(0, bmp0.Height - cors[3], bmp0.Width, cors[3]),
                                GraphicsUnit.Pixel);
                        }
                        // Middle region: for a 100×30 rect, a 20×20 image and corner 3,3,3,3,
                        // cw=94, ch=24, sw=13 and sh=14, so source (3,3,13,14) is stretched to
                        // (3,3,94,24). Any non-positive size skips the middle.
                        int cw = rect2.Width - cors[0] - cors[2];
                        int ch = rect2.Height - cors[1] - cors[3];
                        int sw = bmp0.Width - cors[0] - cors[2] - 1;
                        int sh = bmp0.Height - cors[1] - cors[3];
                        if (cw > 0 && ch > 0 && sw > 0 && sh > 0)
                        {
                            g.DrawImage(
                                bmp0,
                                new Rectangle(nOutRectLeft + cors[0], nOutRectTop + cors[1], cw, ch),
                                new Rectangle(cors[0], cors[1], sw, sh),
                                GraphicsUnit.Pixel);
                        }
                    }
                    // The intermediate images are freed here; the returned bitmap belongs to the
                    // caller.
                    g.Dispose();
                    bmp0.Dispose();
                }
            }
            return bmp;//返回最终图像
        }

        /// <summary>
        /// Same parsing, cropping and borders as the overload above. When with is not -1, the
        /// middle is tiled in columns with pixels wide instead of being stretched. Only a call that
        /// passes with reaches this overload.
        /// </summary>
        public static Image DrawImage(string rootPath, string imagePath, Rectangle rect, int with = -1)
        {
            int width = rect.Width; if (width < 1) width = 1;
            int height = rect.Height; if (height < 1) height = 1;
            Bitmap bmp = null; //对最终返回的图像对象赋值
            Rectangle rect2 = rect;//图像在新窗口范围
            //判定当前的图像在资源包中获取
            string[] keys = { "file", "corner", "source" };
            string[] parts = new string[3];
            parts[0] = imagePath;
            if (imagePath.IndexOf("=") != -1)
            {
                //获取到的文件信息路径，根据「中遮字符」获取路径和各自
                for (int i = 0; i < keys.Length; i++)
                {
                    string k = keys[i];
                    int defaultstart = k.Length + 2;
                    int startindex = imagePath.IndexOf(k + "='");
                    if (startindex >= 0)
                    {
                        int endindex = imagePath.IndexOf("'", startindex + defaultstart);
                        parts[i] = imagePath.Substring(startindex + defaultstart, endindex - startindex - defaultstart);
                    }
                }
            }
            string relurl = parts[0];
            if (!File.Exists(relurl))
            {
                if ((rootPath != null) && (rootPath.Length > 0))
                {
                    relurl = rootPath + relurl;
                }
            }
            if (File.Exists(relurl))
            {
                Bitmap bmp0 = null;
                if (parts[2] != null)
                {//处理source属性取出要制作的图像
                    int[] sources = new int[4];
                    string[] splits = parts[2].Split(',');
                    for (int i = 0; i < splits.Length; i++)
                    {
                        int num = 0;
                        int.TryParse(splits[i], out num);
                        sources[i] = num;
                    }
                    Rectangle sourceRect = new Rectangle(sources[0], sources[1], sources[2] - sources[0], sources[3] - sources[1]);
                    Bitmap bmpSource = (Bitmap)Bitmap.FromFile(relurl);
                    if (bmpSource != null)
                    {
                        bmp0 = new Bitmap(sourceRect.Width, sourceRect.Height);
                        Graphics g0 = Graphics.FromImage(bmp0);
                        g0.DrawImage(bmpSource, new Rectangle(0, 0, sourceRect.Width, sourceRect.Height), sourceRect, GraphicsUnit.Pixel);
                        g0.Dispose();
                        bmpSource.Dispose();
                    }
                }
                else
                {
                    bmp0 = (Bitmap)Bitmap.FromFile(relurl);
                }
                if (bmp0 != null)
                {
                    bmp = new Bitmap(width, height);
                    Graphics g = Graphics.FromImage(bmp);
                    if (parts[1] == null)
                    {
                        g.DrawImage(bmp0, rect2);
                    }
                    else
                    {
                        //制作图像的「中遮」区域
                        int[] cors = new int[4];
                        string[] splits = parts[1].Split(',');
                        for (int i = 0; i < splits.Length; i++)
                        {
                            int num = 0;
                            int.TryParse(splits[i], out num);
                            cors[i] = num;
                        }
                        int nOutRectLeft = 0;
                        int nOutRectTop = 0;
                        int nOutRectRight = rect2.Width;
                        int nOutRectBottom = rect2.Height;
                        if (cors[0] > 0)
                        {
                            g.DrawImage(
                                bmp0,
                                new Rectangle(nOutRectLeft, nOutRectTop, cors[0], rect2.Height),
                                new Rectangle(0, 0, cors[0], bmp0.Height),
                                GraphicsUnit.Pixel);
                        }
                        if (cors[1] > 0)
                        {
                            g.DrawImage(
                                bmp0,
                                new Rectangle(nOutRectLeft, nOutRectTop, rect2.Width, cors[1]),
                                new Rectangle(0, 0, bmp0.Width, cors[1]),
                                GraphicsUnit.Pixel);
                        }
                        if (cors[2] > 0)
                        {
                            g.DrawImage(
                                bmp0,
                                new Rectangle(nOutRectRight - cors[2], nOutRectTop, cors[2], rect2.Height),
                                new Rectangle(bmp0.Width - cors[2], 0, cors[2], bmp0.Height),
                                GraphicsUnit.Pixel);
                        }
                        if (cors[3] > 0)
                        {
                            g.DrawImage(
                                bmp0,
                                new Rectangle(nOutRectLeft, nOutRectBottom - cors[3], rect2.Width, cors[3]),
                                new Rectangle(0, bmp0.Height - cors[3], bmp0.Width, cors[3]),
                                GraphicsUnit.Pixel);
                        }
                        int cw = rect2.Width - cors[0] - cors[2];
                        int ch = rect2.Height - cors[1] - cors[3];
                        int sw = bmp0.Width - cors[0] - cors[2] - 1;
                        int sh = bmp0.Height - cors[1] - cors[3];
                        if (with == -1)
                        {
                            if (cw > 0 && ch > 0 && sw > 0 && sh > 0)
                            {
                                g.DrawImage(
                                    bmp0,
                                    new Rectangle(nOutRectLeft + cors[0], nOutRectTop + cors[1], cw, ch),
                                    new Rectangle(cors[0], cors[1], sw, sh),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        else
                        {
                            // Every tile copies the same source column at (cors[0], cors[1]) and
                            // stretches it only vertically; cw counts the width still to cover
                            // from x1. Trace with cw=94 and with=20: tiles go at x=3, 23 and 43.
                            // At x=63, cw is 34, no longer above 40, so with becomes 34 and a
                            // final tile redraws at x=63, covering up to x=97. Unlike the stretch
                            // branch, ch and sh are not checked here.
                            int x1 = nOutRectLeft + cors[0];
                            int y1 = nOutRectTop + cors[1];
                            int x2 = cors[0];
                            int y2 = cors[1];
                            while (true)
                            {
                                g.DrawImage(
                                            bmp0,
                                            new Rectangle(x1, y1, with, ch),
                                            new Rectangle(x2, y2, with, sh),
                                            GraphicsUnit.Pixel);
                                if (cw > 2 * with)
                                {
                                    cw -= with;
                                    x1 += with;
                                    if (cw <= 0) break;
                                    continue;
                                }
                                else if (cw > 0)
                                {
                                    with = cw;
                                    cw = 0;
                                    continue;
                                }
                                break;
                            }
                        }
                    }
                    g.Dispose();
                    bmp0.Dispose();
                }
            }
            return bmp;//返回最终图像
        }

		/// <summary>
		/// Draws a dotted rectangle from the focusDottedLine.png tile. right and bottom come from
		/// rect's Width and Height without its X and Y, so the frame lines up with rect only when
		/// rect sits at the origin.
		/// </summary>
		public static void DrawFocusDottedLine(Graphics g, Rectangle rect)
		{
			string url = CommonControlFun.GetAllPath("focusDottedLine.png");
			Image img = ImageIconManager.GetImageIcon(url, new Point(0, 0), new Size(2, 1));
			//上下虚线x2
			int x = rect.X + 2, y = rect.Y + 3, right = rect.Width - 3, bottom = rect.Height - 3;
			// Top and bottom rows: whole tiles are laid side by side from x=rect.X+2 while the
			// next tile still ends by right+1.
			while (x + img.Width <= right + 1)
			{
				g.DrawImage(img, new Rectangle(x, y, img.Width, img.Height), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
				g.DrawImage(img, new Rectangle(x, bottom, img.Width, img.Height), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
				x += img.Width;
			}
			//左右虚线x2
			x = rect.X + 3;
			y = rect.Y + 3;
			right = rect.Width - 3;
			bottom = rect.Height - 3;
			// Left and right columns: one pixel from source column 1 is drawn, then y steps by the
			// tile height plus one, leaving a one-pixel gap for a tile one pixel high.
			while (y + img.Height < bottom)
			{
				g.DrawImage(img, new Rectangle(x, y, 1, img.Height), new Rectangle(1, 0, 1, 1), GraphicsUnit.Pixel);
				g.DrawImage(img, new Rectangle(right, y, 1, img.Height), new Rectangle(1, 0, 1, 1), GraphicsUnit.Pixel);
				y += img.Height + 1;
			}
		}

		/// <summary>
		/// Win32 GetFocus: returns the handle of the window with keyboard focus in the calling
		/// thread's message queue, or zero when there is none.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "GetFocus")]
		internal static extern IntPtr GetFocus();
		/// <summary>
		/// 获取当前屏幕获取焦点的控件
		/// </summary>
		/// <returns></returns>
		public static Control GetFocusedControl()
		{
			Control focusedControl = null;
			// To get hold of the focused control: 
			IntPtr focusedHandle = GetFocus();
			if (focusedHandle != IntPtr.Zero)
				// Note that if the focused Control is not a .Net control,  then this will return null.
				focusedControl = Control.FromChildHandle(focusedHandle);
			return focusedControl;
		}

		/// <summary>
		/// Scales by 1.25 only when FunHelper's DpiValue equals 1; other values pass through.
		/// Convert.ToInt32 rounds halves to even, so 10 gives 12.5 and then 12, while 100 gives
		/// 125.
		/// </summary>
		public static int GetDpiValue(int value)
		{
			if(CalveTor.Global.FunHelper.Instance.DpiValue == 1)
			{
				return Convert.ToInt32(value * 1.25);
			}
			return value;
		}
    }
}
