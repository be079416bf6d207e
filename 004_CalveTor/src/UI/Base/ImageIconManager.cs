/*
 * Serves cropped UI bitmaps to the rest of the program, cut from PNG sprite sheets under
 * PathUtility.ImagePath and exposed through static read-only properties, most of them backed by a
 * private field. On its first read, a getter calls one of the GetImageIcon overloads (or GetImage,
 * in one pair of cases). The call copies a rectangle pixel by pixel into a new Bitmap, the getter
 * stores the result in its field, and every later read returns that same instance. The string
 * overload takes an explicit location and size. The ImageType overload picks a sheet by enum and
 * cuts square frames whose side is the sheet's height. GetImage stretches a slice horizontally. A
 * null result leaves the field null, so the next read loads the file again.
 */
using System;
using System.Drawing;
using CalveTor.Global;

namespace CalveTor.UI.Base
{
    /// <summary>
    /// Holds no instance state: every field is a static cache that lives as long as the process.
    /// Every cached getter hands out one shared object, so a caller that disposes a returned Image,
    /// or draws onto it, changes it for every other caller that reads the same property.
    /// </summary>
    public static class ImageIconManager
    {
        #region 下拉箭头与数据返回
        /// <summary>
        /// Stays null until Down_arrow is first read, and also stays null after a failed load,
        /// because the string overload of GetImageIcon returns null instead of throwing.
        /// </summary>
        private static Image down_arrow;

        public static Image Down_arrow
        {
            get
            {
                // Copies columns 1–14 and rows 4–11 of com_arrow.png, skipping one column on the
                // left and four rows at the top. Com_arrow reads the same file from (0,0) at 16×16
                // and caches its own, separate Bitmap.
                if (down_arrow == null) down_arrow = GetImageIcon(PathUtility.ImagePath + "com_arrow.png", new Point(1, 4), new Size(14, 8));
                return down_arrow;
            }
        }

        private static Image up_com_arrow;

        public static Image Up_arrow
        {
            get
            {
                // Uses the same 14×8 window at offset (1,4) as Down_arrow, taken from
                // up_com_arrow.png, so the up and down arrows come out the same size from the same
                // relative position.
                if (up_com_arrow == null) up_com_arrow = GetImageIcon(PathUtility.ImagePath + "up_com_arrow.png", new Point(1, 4), new Size(14, 8));
                return up_com_arrow;
            }
        }

        private static Image return_data;

        public static Image Return_data
        {
            get
            {
                // Copies the 42×36 block at the top-left of return_data.png; the chart-style icons
                // further down use the same 42×36 size.
                if (return_data == null) return_data = GetImageIcon(PathUtility.ImagePath + "return_data.png", new Point(0, 0), new Size(42, 36));
                return return_data;
            }
        }
        #endregion

        #region 单选框与复选框
        private static Image radio_unchecked;

        public static Image Radio_unchecked
        {
            get
            {
                // A 14×14 crop from the origin, so the source file must be at least 14 pixels in
                // each direction or the load is logged and null is returned.
                if (radio_unchecked == null) radio_unchecked = GetImageIcon(PathUtility.ImagePath + "radio_unchecked.png", new Point(0, 0), new Size(14, 14));
                return radio_unchecked;
            }
        }

        private static Image raido_checked_orange;

        public static Image Raido_checked_orange
        {
            get
            {
                // Same 14×14 crop as Radio_unchecked, taken from raido_checked_orange.png, so the
                // unchecked and checked images have matching dimensions.
                if (raido_checked_orange == null) raido_checked_orange = GetImageIcon(PathUtility.ImagePath + "raido_checked_orange.png", new Point(0, 0), new Size(14, 14));
                return raido_checked_orange;
            }
        }

        private static Image checked_orange;

        public static Image Checked_orange
        {
            get
            {
                // The checkbox-style images in this group are cut at 15×15, one pixel larger than
                // the radio images above.
                if (checked_orange == null) checked_orange = GetImageIcon(PathUtility.ImagePath + "checked_orange.png", new Point(0, 0), new Size(15, 15));
                return checked_orange;
            }
        }

        private static Image unchecked_marco;

        public static Image Unchecked_marco
        {
            get
            {
                // Copies columns 0–14 and rows 0–14 of unchecked_marco.png.
                if (unchecked_marco == null) unchecked_marco = GetImageIcon(PathUtility.ImagePath + "unchecked_marco.png", new Point(0, 0), new Size(15, 15));
                return unchecked_marco;
            }
        }

        private static Image forbit;

        public static Image Forbit
        {
            get
            {
                // Also 15×15 from the origin, the same size as the two checkbox images before it.
                if (forbit == null) forbit = GetImageIcon(PathUtility.ImagePath + "forbit.png", new Point(0, 0), new Size(15, 15));
                return forbit;
            }
        }
        #endregion

        #region 无样式图片
        private static Image image_no;

        public static Image Image_no
        {
            get
            {
                // Copies a 65×17 strip from none_write.png; the endpoint images below are cut at
                // the same 65×17 size.
                if (image_no == null) image_no = GetImageIcon(PathUtility.ImagePath + "none_write.png", new Point(0, 0), new Size(65, 17));
                return image_no;
            }
        }

        private static Image image_no_orange;

        public static Image Image_no_orange
        {
            get
            {
                // Same 65×17 crop as Image_no, taken from none_orange.png.
                if (image_no_orange == null) image_no_orange = GetImageIcon(PathUtility.ImagePath + "none_orange.png", new Point(0, 0), new Size(65, 17));
                return image_no_orange;
            }
        }

        private static Image image_no1;

        public static Image Image_no1
        {
            get
            {
                // Same file and origin as Image_no but one row shorter (rows 0–15 instead of
                // 0–16); the two results are separate Bitmaps held in separate fields. The 65×16
                // size matches the line-type images further down.
                if (image_no1 == null) image_no1 = GetImageIcon(PathUtility.ImagePath + "none_write.png", new Point(0, 0), new Size(65, 16));
                return image_no1;
            }
        }

        private static Image image_no_orange1;

        public static Image Image_no_orange1
        {
            get
            {
                // Same 65×16 crop as Image_no1, taken from none_orange.png, and likewise cached
                // apart from Image_no_orange.
                if (image_no_orange1 == null) image_no_orange1 = GetImageIcon(PathUtility.ImagePath + "none_orange.png", new Point(0, 0), new Size(65, 16));
                return image_no_orange1;
            }
        }
        #endregion

        #region 绘图工具栏图片
        private static Image undo_image;

        public static Image Undo_image
        {
            get
            {
                // A 24×24 crop, the size also used by the layout-switch and blue toolbar images.
                if (undo_image == null) undo_image = GetImageIcon(PathUtility.ImagePath + "undo.png", new Point(0, 0), new Size(24, 24));
                return undo_image;
            }
        }

        private static Image fill_01;

        public static Image Fill_01
        {
            get
            {
                // A non-square 17×19 crop: columns 0–16 and rows 0–18 of fill_01.png.
                if (fill_01 == null) fill_01 = GetImageIcon(PathUtility.ImagePath + "fill_01.png", new Point(0, 0), new Size(17, 19));
                return fill_01;
            }
        }

        private static Image separator;

        public static Image Separator
        {
            get
            {
                // A tall, thin 3×35 strip from split.png, copied as 3 columns of 35 rows.
                if (separator == null) separator = GetImageIcon(PathUtility.ImagePath + "split.png", new Point(0, 0), new Size(3, 35));
                return separator;
            }
        }

        private static Image color1;

        public static Image Color1
        {
            get
            {
                // A 125×25 strip from color1.png; Color2 to Color5 cut the same size from their
                // own files.
                if (color1 == null) color1 = GetImageIcon(PathUtility.ImagePath + "color1.png", new Point(0, 0), new Size(125, 25));
                return color1;
            }
        }

        private static Image color2;

        public static Image Color2
        {
            get
            {
                // Copies columns 0–124 and rows 0–24 of color2.png.
                if (color2 == null) color2 = GetImageIcon(PathUtility.ImagePath + "color2.png", new Point(0, 0), new Size(125, 25));
                return color2;
            }
        }

        private static Image color3;

        public static Image Color3
        {
            get
            {
                if (color3 == null) color3 = GetImageIcon(PathUtility.ImagePath + "color3.png", new Point(0, 0), new Size(125, 25));
                return color3;
            }
        }

        private static Image color4;

        public static Image Color4
        {
            get
            {
                if (color4 == null) color4 = GetImageIcon(PathUtility.ImagePath + "color4.png", new Point(0, 0), new Size(125, 25));
                return color4;
            }
        }

        private static Image color5;

        public static Image Color5
        {
            get
            {
                if (color5 == null) color5 = GetImageIcon(PathUtility.ImagePath + "color5.png", new Point(0, 0), new Size(125, 25));
                return color5;
            }
        }

        private static Image endpoint;

        public static Image Endpoint
        {
            get
            {
                // A 15×7 crop, wider than it is tall.
                if (endpoint == null) endpoint = GetImageIcon(PathUtility.ImagePath + "endpoint.png", new Point(0, 0), new Size(15, 7));
                return endpoint;
            }
        }

        private static Image linebold;

        public static Image Linebold
        {
            get
            {
                // A 13×11 crop; Linetype below uses the same size.
                if (linebold == null) linebold = GetImageIcon(PathUtility.ImagePath + "linebold.png", new Point(0, 0), new Size(13, 11));
                return linebold;
            }
        }

        private static Image linetype;

        public static Image Linetype
        {
            get
            {
                // Copies columns 0–12 and rows 0–10 of linetype.png.
                if (linetype == null) linetype = GetImageIcon(PathUtility.ImagePath + "linetype.png", new Point(0, 0), new Size(13, 11));
                return linetype;
            }
        }

        private static Image line_color;

        public static Image Line_color
        {
            get
            {
                // A 15×14 crop from line_color.png, one row shorter than it is wide.
                if (line_color == null) line_color = GetImageIcon(PathUtility.ImagePath + "line_color.png", new Point(0, 0), new Size(15, 14));
                return line_color;
            }
        }

        private static Image checked_lan;

        public static Image Checked_lan
        {
            get
            {
                // 15×15 from checked_lan.png; Unchecked_lan pairs with it at the same size.
                if (checked_lan == null) checked_lan = GetImageIcon(PathUtility.ImagePath + "checked_lan.png", new Point(0, 0), new Size(15, 15));
                return checked_lan;
            }
        }

        private static Image unchecked_lan;

        public static Image Unchecked_lan
        {
            get
            {
                // Copies columns 0–14 and rows 0–14 of unchecked_lan.png.
                if (unchecked_lan == null) unchecked_lan = GetImageIcon(PathUtility.ImagePath + "unchecked_lan.png", new Point(0, 0), new Size(15, 15));
                return unchecked_lan;
            }
        }
        #endregion

        #region 端点样式图片
        private static Image point_arrow_write;

        public static Image Point_arrow_write
        {
            get
            {
                // Each endpoint-style image is a 65×17 crop from its own file, matching Image_no
                // and Image_no_orange.
                if (point_arrow_write == null) point_arrow_write = GetImageIcon(PathUtility.ImagePath + "point_arrow_write.png", new Point(0, 0), new Size(65, 17));
                return point_arrow_write;
            }
        }

        private static Image point_arrow_black;

        public static Image Point_arrow_black
        {
            get
            {
                // Same 65×17 crop as Point_arrow_write, taken from point_arrow_black.png.
                if (point_arrow_black == null) point_arrow_black = GetImageIcon(PathUtility.ImagePath + "point_arrow_black.png", new Point(0, 0), new Size(65, 17));
                return point_arrow_black;
            }
        }

        private static Image point_cicle_write;

        public static Image Point_cicle_write
        {
            get
            {
                // Copies columns 0–64 and rows 0–16 of point_cicle_write.png.
                if (point_cicle_write == null) point_cicle_write = GetImageIcon(PathUtility.ImagePath + "point_cicle_write.png", new Point(0, 0), new Size(65, 17));
                return point_cicle_write;
            }
        }

        private static Image point_cicle_black;

        public static Image Point_cicle_black
        {
            get
            {
                if (point_cicle_black == null) point_cicle_black = GetImageIcon(PathUtility.ImagePath + "point_cicle_black.png", new Point(0, 0), new Size(65, 17));
                return point_cicle_black;
            }
        }

        private static Image point_lx_write;

        public static Image Point_lx_write
        {
            get
            {
                if (point_lx_write == null) point_lx_write = GetImageIcon(PathUtility.ImagePath + "point_lx_write.png", new Point(0, 0), new Size(65, 17));
                return point_lx_write;
            }
        }

        private static Image point_lx_black;

        public static Image Point_lx_black
        {
            get
            {
                // Same 65×17 window as the other endpoint images, taken from point_lx_black.png.
                if (point_lx_black == null) point_lx_black = GetImageIcon(PathUtility.ImagePath + "point_lx_black.png", new Point(0, 0), new Size(65, 17));
                return point_lx_black;
            }
        }

        private static Image point_arrow_orange;

        public static Image Point_arrow_orange
        {
            get
            {
                // The orange endpoint images use the same 65×17 window, each from its own file.
                if (point_arrow_orange == null) point_arrow_orange = GetImageIcon(PathUtility.ImagePath + "point_arrow_orange.png", new Point(0, 0), new Size(65, 17));
                return point_arrow_orange;
            }
        }

        private static Image point_lx_orange_0;

        public static Image Point_lx_orange_0
        {
            get
            {
                if (point_lx_orange_0 == null) point_lx_orange_0 = GetImageIcon(PathUtility.ImagePath + "point_lx_orange_0.png", new Point(0, 0), new Size(65, 17));
                return point_lx_orange_0;
            }
        }

        private static Image point_arrow_orange_0;

        public static Image Point_arrow_orange_0
        {
            get
            {
                // Copies rows 0–16 of point_arrow_orange_0.png; the "_0" files are separate
                // images, not further frames of the plain orange files.
                if (point_arrow_orange_0 == null) point_arrow_orange_0 = GetImageIcon(PathUtility.ImagePath + "point_arrow_orange_0.png", new Point(0, 0), new Size(65, 17));
                return point_arrow_orange_0;
            }
        }

        private static Image point_lx_orange;

        public static Image Point_lx_orange
        {
            get
            {
                if (point_lx_orange == null) point_lx_orange = GetImageIcon(PathUtility.ImagePath + "point_lx_orange.png", new Point(0, 0), new Size(65, 17));
                return point_lx_orange;
            }
        }

        private static Image point_cicle_orange;

        public static Image Point_cicle_orange
        {
            get
            {
                if (point_cicle_orange == null) point_cicle_orange = GetImageIcon(PathUtility.ImagePath + "point_cicle_orange.png", new Point(0, 0), new Size(65, 17));
                return point_cicle_orange;
            }
        }

        private static Image point_cicle_orange_0;

        public static Image Point_cicle_orange_0
        {
            get
            {
                // Last of the endpoint images; it is cut at the same 65×17 size as the rest of the
                // group.
                if (point_cicle_orange_0 == null) point_cicle_orange_0 = GetImageIcon(PathUtility.ImagePath + "point_cicle_orange_0.png", new Point(0, 0), new Size(65, 17));
                return point_cicle_orange_0;
            }
        }
        #endregion

        #region 线宽样式图片
        private static Image line_width_1;

        public static Image Line_width_1
        {
            get
            {
                // Line-width images are 65×17, the same height as the endpoint images and one row
                // taller than the line-type images below.
                if (line_width_1 == null) line_width_1 = GetImageIcon(PathUtility.ImagePath + "line_width_1.png", new Point(0, 0), new Size(65, 17));
                return line_width_1;
            }
        }

        private static Image line_width_2;

        public static Image Line_width_2
        {
            get
            {
                // Copies columns 0–64 and rows 0–16 of line_width_2.png.
                if (line_width_2 == null) line_width_2 = GetImageIcon(PathUtility.ImagePath + "line_width_2.png", new Point(0, 0), new Size(65, 17));
                return line_width_2;
            }
        }

        private static Image line_width_3;

        public static Image Line_width_3
        {
            get
            {
                if (line_width_3 == null) line_width_3 = GetImageIcon(PathUtility.ImagePath + "line_width_3.png", new Point(0, 0), new Size(65, 17));
                return line_width_3;
            }
        }

        private static Image line_width_4;

        public static Image Line_width_4
        {
            get
            {
                if (line_width_4 == null) line_width_4 = GetImageIcon(PathUtility.ImagePath + "line_width_4.png", new Point(0, 0), new Size(65, 17));
                return line_width_4;
            }
        }

        private static Image line_width_5;

        public static Image Line_width_5
        {
            get
            {
                if (line_width_5 == null) line_width_5 = GetImageIcon(PathUtility.ImagePath + "line_width_5.png", new Point(0, 0), new Size(65, 17));
                return line_width_5;
            }
        }

        private static Image line_width_1_orange;

        public static Image Line_width_1_orange
        {
            get
            {
                // The orange line-width variants use the same 65×17 window from their own files.
                if (line_width_1_orange == null) line_width_1_orange = GetImageIcon(PathUtility.ImagePath + "line_width_1_orange.png", new Point(0, 0), new Size(65, 17));
                return line_width_1_orange;
            }
        }

        private static Image line_width_2_orange;

        public static Image Line_width_2_orange
        {
            get
            {
                if (line_width_2_orange == null) line_width_2_orange = GetImageIcon(PathUtility.ImagePath + "line_width_2_orange.png", new Point(0, 0), new Size(65, 17));
                return line_width_2_orange;
            }
        }

        private static Image line_width_3_orange;

        public static Image Line_width_3_orange
        {
            get
            {
                if (line_width_3_orange == null) line_width_3_orange = GetImageIcon(PathUtility.ImagePath + "line_width_3_orange.png", new Point(0, 0), new Size(65, 17));
                return line_width_3_orange;
            }
        }

        private static Image line_width_4_orange;

        public static Image Line_width_4_orange
        {
            get
            {
                if (line_width_4_orange == null) line_width_4_orange = GetImageIcon(PathUtility.ImagePath + "line_width_4_orange.png", new Point(0, 0), new Size(65, 17));
                return line_width_4_orange;
            }
        }

        private static Image line_width_5_orange;

        public static Image Line_width_5_orange
        {
            get
            {
                // Last of the ten line-width images; each holds its own Bitmap once loaded.
                if (line_width_5_orange == null) line_width_5_orange = GetImageIcon(PathUtility.ImagePath + "line_width_5_orange.png", new Point(0, 0), new Size(65, 17));
                return line_width_5_orange;
            }
        }
        #endregion

        #region 线型样式图片
        private static Image line_1;

        public static Image Line_1
        {
            get
            {
                // Line-type images are cut at 65×16, one row shorter than the line-width images,
                // matching Image_no1.
                if (line_1 == null) line_1 = GetImageIcon(PathUtility.ImagePath + "line_1.png", new Point(0, 0), new Size(65, 16));
                return line_1;
            }
        }

        private static Image line_2;

        public static Image Line_2
        {
            get
            {
                // Copies columns 0–64 and rows 0–15 of line_2.png.
                if (line_2 == null) line_2 = GetImageIcon(PathUtility.ImagePath + "line_2.png", new Point(0, 0), new Size(65, 16));
                return line_2;
            }
        }

        private static Image line_3;

        public static Image Line_3
        {
            get
            {
                if (line_3 == null) line_3 = GetImageIcon(PathUtility.ImagePath + "line_3.png", new Point(0, 0), new Size(65, 16));
                return line_3;
            }
        }

        private static Image line_4;

        public static Image Line_4
        {
            get
            {
                if (line_4 == null) line_4 = GetImageIcon(PathUtility.ImagePath + "line_4.png", new Point(0, 0), new Size(65, 16));
                return line_4;
            }
        }

        private static Image line_5;

        public static Image Line_5
        {
            get
            {
                if (line_5 == null) line_5 = GetImageIcon(PathUtility.ImagePath + "line_5.png", new Point(0, 0), new Size(65, 16));
                return line_5;
            }
        }

        private static Image line_6;

        public static Image Line_6
        {
            get
            {
                if (line_6 == null) line_6 = GetImageIcon(PathUtility.ImagePath + "line_6.png", new Point(0, 0), new Size(65, 16));
                return line_6;
            }
        }

        private static Image line_7;

        public static Image Line_7
        {
            get
            {
                if (line_7 == null) line_7 = GetImageIcon(PathUtility.ImagePath + "line_7.png", new Point(0, 0), new Size(65, 16));
                return line_7;
            }
        }

        private static Image line_8;

        public static Image Line_8
        {
            get
            {
                if (line_8 == null) line_8 = GetImageIcon(PathUtility.ImagePath + "line_8.png", new Point(0, 0), new Size(65, 16));
                return line_8;
            }
        }

        private static Image line_1_orange;

        public static Image Line_1_orange
        {
            get
            {
                // Same 65×16 window as Line_1, taken from line_1_orange.png.
                if (line_1_orange == null) line_1_orange = GetImageIcon(PathUtility.ImagePath + "line_1_orange.png", new Point(0, 0), new Size(65, 16));
                return line_1_orange;
            }
        }

        private static Image line_2_orange;

        public static Image Line_2_orange
        {
            get
            {
                if (line_2_orange == null) line_2_orange = GetImageIcon(PathUtility.ImagePath + "line_2_orange.png", new Point(0, 0), new Size(65, 16));
                return line_2_orange;
            }
        }

        private static Image line_3_orange;

        public static Image Line_3_orange
        {
            get
            {
                if (line_3_orange == null) line_3_orange = GetImageIcon(PathUtility.ImagePath + "line_3_orange.png", new Point(0, 0), new Size(65, 16));
                return line_3_orange;
            }
        }

        private static Image line_4_orange;

        public static Image Line_4_orange
        {
            get
            {
                if (line_4_orange == null) line_4_orange = GetImageIcon(PathUtility.ImagePath + "line_4_orange.png", new Point(0, 0), new Size(65, 16));
                return line_4_orange;
            }
        }

        private static Image line_5_orange;

        public static Image Line_5_orange
        {
            get
            {
                if (line_5_orange == null) line_5_orange = GetImageIcon(PathUtility.ImagePath + "line_5_orange.png", new Point(0, 0), new Size(65, 16));
                return line_5_orange;
            }
        }

        private static Image line_6_orange;

        public static Image Line_6_orange
        {
            get
            {
                if (line_6_orange == null) line_6_orange = GetImageIcon(PathUtility.ImagePath + "line_6_orange.png", new Point(0, 0), new Size(65, 16));
                return line_6_orange;
            }
        }

        private static Image line_7_orange;

        public static Image Line_7_orange
        {
            get
            {
                if (line_7_orange == null) line_7_orange = GetImageIcon(PathUtility.ImagePath + "line_7_orange.png", new Point(0, 0), new Size(65, 16));
                return line_7_orange;
            }
        }

        private static Image line_8_orange;

        public static Image Line_8_orange
        {
            get
            {
                // Last orange line-type crop, 65×16 from line_8_orange.png.
                if (line_8_orange == null) line_8_orange = GetImageIcon(PathUtility.ImagePath + "line_8_orange.png", new Point(0, 0), new Size(65, 16));
                return line_8_orange;
            }
        }
        #endregion

        #region 布局切换图片
        private static Image macro_edit_blue;

        public static Image Macor_edit_blue
        {
            get
            {
                // An 18×17 crop from edit_blue.png, stored in macro_edit_blue and exposed as
                // Macor_edit_blue.
                if (macro_edit_blue == null) macro_edit_blue = GetImageIcon(PathUtility.ImagePath + "edit_blue.png", new Point(0, 0), new Size(18, 17));
                return macro_edit_blue;
            }
        }

        private static Image one_show_blue;

        public static Image One_show_blue
        {
            get
            {
                // The layout images are 24×24 crops from the origin of their own files.
                if (one_show_blue == null) one_show_blue = GetImageIcon(PathUtility.ImagePath + "one_show_blue.png", new Point(0, 0), new Size(24, 24));
                return one_show_blue;
            }
        }

        private static Image one_show_write;

        public static Image One_show_write
        {
            get
            {
                if (one_show_write == null) one_show_write = GetImageIcon(PathUtility.ImagePath + "one_show_write.png", new Point(0, 0), new Size(24, 24));
                return one_show_write;
            }
        }

        private static Image updown_blue;

        public static Image Updown_blue
        {
            get
            {
                // Copies columns 0–23 and rows 0–23 of updown_blue.png.
                if (updown_blue == null) updown_blue = GetImageIcon(PathUtility.ImagePath + "updown_blue.png", new Point(0, 0), new Size(24, 24));
                return updown_blue;
            }
        }

        private static Image undown_write;

        public static Image Updown_write
        {
            get
            {
                // Reads undown_write.png into the undown_write field and is exposed as
                // Updown_write.
                if (undown_write == null) undown_write = GetImageIcon(PathUtility.ImagePath + "undown_write.png", new Point(0, 0), new Size(24, 24));
                return undown_write;
            }
        }

        private static Image leftright_blue;

        public static Image Leftright_blue
        {
            get
            {
                if (leftright_blue == null) leftright_blue = GetImageIcon(PathUtility.ImagePath + "leftright_blue.png", new Point(0, 0), new Size(24, 24));
                return leftright_blue;
            }
        }

        private static Image leftright_wirte;

        public static Image Leftright_wirte
        {
            get
            {
                // Reads leftright_wirte.png, the file name used as written.
                if (leftright_wirte == null) leftright_wirte = GetImageIcon(PathUtility.ImagePath + "leftright_wirte.png", new Point(0, 0), new Size(24, 24));
                return leftright_wirte;
            }
        }

        private static Image four_show_write;

        public static Image Four_show_write
        {
            get
            {
                if (four_show_write == null) four_show_write = GetImageIcon(PathUtility.ImagePath + "four_show_write.png", new Point(0, 0), new Size(24, 24));
                return four_show_write;
            }
        }

        private static Image four_show_blue;

        public static Image Four_show_blue
        {
            get
            {
                // The last layout image, 24×24 from four_show_blue.png.
                if (four_show_blue == null) four_show_blue = GetImageIcon(PathUtility.ImagePath + "four_show_blue.png", new Point(0, 0), new Size(24, 24));
                return four_show_blue;
            }
        }
        #endregion

        #region 图表样式图片
        private static Image area1;

        public static Image Area1
        {
            get
            {
                // Chart-style images are 42×36 crops from the origin of their own files, the same
                // size as Return_data.
                if (area1 == null) area1 = GetImageIcon(PathUtility.ImagePath + "area1.png", new Point(0, 0), new Size(42, 36));
                return area1;
            }
        }

        private static Image area2;

        public static Image Area2
        {
            get
            {
                if (area2 == null) area2 = GetImageIcon(PathUtility.ImagePath + "area2.png", new Point(0, 0), new Size(42, 36));
                return area2;
            }
        }

        private static Image bar1;

        public static Image Bar1
        {
            get
            {
                // Copies columns 0–41 and rows 0–35 of bar1.png.
                if (bar1 == null) bar1 = GetImageIcon(PathUtility.ImagePath + "bar1.png", new Point(0, 0), new Size(42, 36));
                return bar1;
            }
        }

        private static Image bar2;

        public static Image Bar2
        {
            get
            {
                if (bar2 == null) bar2 = GetImageIcon(PathUtility.ImagePath + "bar2.png", new Point(0, 0), new Size(42, 36));
                return bar2;
            }
        }

        private static Image bar3;

        public static Image Bar3
        {
            get
            {
                if (bar3 == null) bar3 = GetImageIcon(PathUtility.ImagePath + "bar3.png", new Point(0, 0), new Size(42, 36));
                return bar3;
            }
        }

        private static Image bar_hor1;

        public static Image Bar_hor1
        {
            get
            {
                // The horizontal-bar variants keep the same 42×36 window.
                if (bar_hor1 == null) bar_hor1 = GetImageIcon(PathUtility.ImagePath + "bar_hor1.png", new Point(0, 0), new Size(42, 36));
                return bar_hor1;
            }
        }

        private static Image bar_hor2;

        public static Image Bar_hor2
        {
            get
            {
                if (bar_hor2 == null) bar_hor2 = GetImageIcon(PathUtility.ImagePath + "bar_hor2.png", new Point(0, 0), new Size(42, 36));
                return bar_hor2;
            }
        }

        private static Image bar_hor3;

        public static Image Bar_hor3
        {
            get
            {
                if (bar_hor3 == null) bar_hor3 = GetImageIcon(PathUtility.ImagePath + "bar_hor3.png", new Point(0, 0), new Size(42, 36));
                return bar_hor3;
            }
        }

        private static Image pie;

        public static Image Pie
        {
            get
            {
                // 42×36 from pie.png, cached like its neighbours after the first successful read.
                if (pie == null) pie = GetImageIcon(PathUtility.ImagePath + "pie.png", new Point(0, 0), new Size(42, 36));
                return pie;
            }
        }

        private static Image quarter;

        public static Image Quarter
        {
            get
            {
                if (quarter == null) quarter = GetImageIcon(PathUtility.ImagePath + "quarter.png", new Point(0, 0), new Size(42, 36));
                return quarter;
            }
        }

        private static Image quarter_enable;

        public static Image Quarter_Enable
        {
            get
            {
                // A separate 42×36 image from quarter_enable.png, not a second frame of
                // quarter.png.
                if (quarter_enable == null) quarter_enable = GetImageIcon(PathUtility.ImagePath + "quarter_enable.png", new Point(0, 0), new Size(42, 36));
                return quarter_enable;
            }
        }

        private static Image line1;

        public static Image Line1
        {
            get
            {
                if (line1 == null) line1 = GetImageIcon(PathUtility.ImagePath + "line1.png", new Point(0, 0), new Size(42, 36));
                return line1;
            }
        }

        private static Image line2;

        public static Image Line2
        {
            get
            {
                if (line2 == null) line2 = GetImageIcon(PathUtility.ImagePath + "line2.png", new Point(0, 0), new Size(42, 36));
                return line2;
            }
        }

        private static Image line_smooth1;

        public static Image Line_smooth1
        {
            get
            {
                // Copies columns 0–41 and rows 0–35 of line_smooth1.png.
                if (line_smooth1 == null) line_smooth1 = GetImageIcon(PathUtility.ImagePath + "line_smooth1.png", new Point(0, 0), new Size(42, 36));
                return line_smooth1;
            }
        }

        private static Image line_smooth2;

        public static Image Line_smooth2
        {
            get
            {
                if (line_smooth2 == null) line_smooth2 = GetImageIcon(PathUtility.ImagePath + "line_smooth2.png", new Point(0, 0), new Size(42, 36));
                return line_smooth2;
            }
        }

        private static Image slot;

        public static Image Slot
        {
            get
            {
                if (slot == null) slot = GetImageIcon(PathUtility.ImagePath + "slot.png", new Point(0, 0), new Size(42, 36));
                return slot;
            }
        }

        private static Image im;

        public static Image IM
        {
            get
            {
                // Loads IM.png with the capitalised name as written.
                if (im == null) im = GetImageIcon(PathUtility.ImagePath + "IM.png", new Point(0, 0), new Size(42, 36));
                return im;
            }
        }

        private static Image iy;

        public static Image IY
        {
            get
            {
                if (iy == null) iy = GetImageIcon(PathUtility.ImagePath + "IY.png", new Point(0, 0), new Size(42, 36));
                return iy;
            }
        }

        private static Image legend_no;

        public static Image Legend_no
        {
            get
            {
                // The legend-position images are all 42×36 crops.
                if (legend_no == null) legend_no = GetImageIcon(PathUtility.ImagePath + "legend_no.png", new Point(0, 0), new Size(42, 36));
                return legend_no;
            }
        }

        private static Image legend_left;

        public static Image Legend_left
        {
            get
            {
                if (legend_left == null) legend_left = GetImageIcon(PathUtility.ImagePath + "legend_left.png", new Point(0, 0), new Size(42, 36));
                return legend_left;
            }
        }

        private static Image legend_right;

        public static Image Legend_right
        {
            get
            {
                if (legend_right == null) legend_right = GetImageIcon(PathUtility.ImagePath + "legend_right.png", new Point(0, 0), new Size(42, 36));
                return legend_right;
            }
        }

        private static Image legend_top;

        public static Image Legend_top
        {
            get
            {
                if (legend_top == null) legend_top = GetImageIcon(PathUtility.ImagePath + "legend_top.png", new Point(0, 0), new Size(42, 36));
                return legend_top;
            }
        }

        private static Image legend_bottom;

        public static Image Legend_bottom
        {
            get
            {
                if (legend_bottom == null) legend_bottom = GetImageIcon(PathUtility.ImagePath + "legend_bottom.png", new Point(0, 0), new Size(42, 36));
                return legend_bottom;
            }
        }

        private static Image title_center;

        public static Image Title_center
        {
            get
            {
                // The title-position images use the same 42×36 window.
                if (title_center == null) title_center = GetImageIcon(PathUtility.ImagePath + "title_center.png", new Point(0, 0), new Size(42, 36));
                return title_center;
            }
        }

        private static Image title_top;

        public static Image Title_top
        {
            get
            {
                if (title_top == null) title_top = GetImageIcon(PathUtility.ImagePath + "title_top.png", new Point(0, 0), new Size(42, 36));
                return title_top;
            }
        }

        private static Image title_no;

        public static Image Title_no
        {
            get
            {
                if (title_no == null) title_no = GetImageIcon(PathUtility.ImagePath + "title_no.png", new Point(0, 0), new Size(42, 36));
                return title_no;
            }
        }

        private static Image gridline_hor;

        public static Image Gridline_hor
        {
            get
            {
                // The gridline images also use the 42×36 window.
                if (gridline_hor == null) gridline_hor = GetImageIcon(PathUtility.ImagePath + "gridline_hor.png", new Point(0, 0), new Size(42, 36));
                return gridline_hor;
            }
        }

        private static Image gridline_no;

        public static Image Gridline_no
        {
            get
            {
                if (gridline_no == null) gridline_no = GetImageIcon(PathUtility.ImagePath + "gridline_no.png", new Point(0, 0), new Size(42, 36));
                return gridline_no;
            }
        }

        private static Image gridline_ver;

        public static Image Gridline_ver
        {
            get
            {
                if (gridline_ver == null) gridline_ver = GetImageIcon(PathUtility.ImagePath + "gridline_ver.png", new Point(0, 0), new Size(42, 36));
                return gridline_ver;
            }
        }

        private static Image text_b;

        public static Image Text_b
        {
            get
            {
                // The text-style images use the 42×36 window too, even though they sit with the
                // drawing tools.
                if (text_b == null) text_b = GetImageIcon(PathUtility.ImagePath + "text_b.png", new Point(0, 0), new Size(42, 36));
                return text_b;
            }
        }

        private static Image text_i;

        public static Image Text_i
        {
            get
            {
                if (text_i == null) text_i = GetImageIcon(PathUtility.ImagePath + "text_i.png", new Point(0, 0), new Size(42, 36));
                return text_i;
            }
        }

        private static Image text_uu;

        public static Image Text_uu
        {
            get
            {
                if (text_uu == null) text_uu = GetImageIcon(PathUtility.ImagePath + "text_uu.png", new Point(0, 0), new Size(42, 36));
                return text_uu;
            }
        }

        private static Image text_fill;

        public static Image Text_fill
        {
            get
            {
                if (text_fill == null) text_fill = GetImageIcon(PathUtility.ImagePath + "text_fill.png", new Point(0, 0), new Size(42, 36));
                return text_fill;
            }
        }

        private static Image text_color;

        public static Image Text_color
        {
            get
            {
                if (text_color == null) text_color = GetImageIcon(PathUtility.ImagePath + "text_color.png", new Point(0, 0), new Size(42, 36));
                return text_color;
            }
        }

        private static Image draw_line;

        public static Image Draw_line
        {
            get
            {
                // The drawing-tool images here are 42×36.
                if (draw_line == null) draw_line = GetImageIcon(PathUtility.ImagePath + "draw_line.png", new Point(0, 0), new Size(42, 36));
                return draw_line;
            }
        }

        private static Image draw_line_arrow;

        public static Image Draw_line_arrow
        {
            get
            {
                if (draw_line_arrow == null) draw_line_arrow = GetImageIcon(PathUtility.ImagePath + "draw_line_arrow.png", new Point(0, 0), new Size(42, 36));
                return draw_line_arrow;
            }
        }

        private static Image draw_line_bold;

        public static Image Draw_line_bold
        {
            get
            {
                if (draw_line_bold == null) draw_line_bold = GetImageIcon(PathUtility.ImagePath + "draw_line_bold.png", new Point(0, 0), new Size(42, 36));
                return draw_line_bold;
            }
        }

        private static Image draw_line_hor;

        public static Image Draw_line_hor
        {
            get
            {
                if (draw_line_hor == null) draw_line_hor = GetImageIcon(PathUtility.ImagePath + "draw_line_hor.png", new Point(0, 0), new Size(42, 36));
                return draw_line_hor;
            }
        }

        private static Image draw_line_ver;

        public static Image Draw_line_ver
        {
            get
            {
                if (draw_line_ver == null) draw_line_ver = GetImageIcon(PathUtility.ImagePath + "draw_line_ver.png", new Point(0, 0), new Size(42, 36));
                return draw_line_ver;
            }
        }

        private static Image draw_raduis;

        public static Image Draw_raduis
        {
            get
            {
                // Reads draw_raduis.png, the file name used as written.
                if (draw_raduis == null) draw_raduis = GetImageIcon(PathUtility.ImagePath + "draw_raduis.png", new Point(0, 0), new Size(42, 36));
                return draw_raduis;
            }
        }

        private static Image draw_rect;

        public static Image Draw_rect
        {
            get
            {
                if (draw_rect == null) draw_rect = GetImageIcon(PathUtility.ImagePath + "draw_rect.png", new Point(0, 0), new Size(42, 36));
                return draw_rect;
            }
        }

        private static Image draw_fill;

        public static Image Draw_fill
        {
            get
            {
                // Unlike the 42×36 drawing-tool images around it, this one is cut at 24×24.
                if (draw_fill == null) draw_fill = GetImageIcon(PathUtility.ImagePath + "draw_fill.png", new Point(0, 0), new Size(24, 24));
                return draw_fill;
            }
        }

        private static Image draw_s_line;

        public static Image Draw_s_line
        {
            get
            {
                // Back to the 42×36 window for draw_s_line.png.
                if (draw_s_line == null) draw_s_line = GetImageIcon(PathUtility.ImagePath + "draw_s_line.png", new Point(0, 0), new Size(42, 36));
                return draw_s_line;
            }
        }

        private static Image draw_s_linetype;

        public static Image Draw_s_linetype
        {
            get
            {
                if (draw_s_linetype == null) draw_s_linetype = GetImageIcon(PathUtility.ImagePath + "draw_s_linetype.png", new Point(0, 0), new Size(42, 36));
                return draw_s_linetype;
            }
        }

        private static Image draw_text;

        public static Image Draw_text
        {
            get
            {
                // Last of the 42×36 group.
                if (draw_text == null) draw_text = GetImageIcon(PathUtility.ImagePath + "draw_text.png", new Point(0, 0), new Size(42, 36));
                return draw_text;
            }
        }
        #endregion

        #region 蓝色工具栏图片
        private static Image lan_save;

        public static Image Lan_save
        {
            get
            {
                // The blue-toolbar images start at 24×24, taken from save.png.
                if (lan_save == null) lan_save = GetImageIcon(PathUtility.ImagePath + "save.png", new Point(0, 0), new Size(24, 24));
                return lan_save;
            }
        }

        private static Image lan_fill;

        public static Image Lan_fill
        {
            get
            {
                // 24×24 from fill.png, a different file from fill_01.png used by Fill_01.
                if (lan_fill == null) lan_fill = GetImageIcon(PathUtility.ImagePath + "fill.png", new Point(0, 0), new Size(24, 24));
                return lan_fill;
            }
        }

        private static Image window;

        public static Image Window
        {
            get
            {
                if (window == null) window = GetImageIcon(PathUtility.ImagePath + "window.png", new Point(0, 0), new Size(24, 24));
                return window;
            }
        }

        private static Image lan_export;

        public static Image Lan_export
        {
            get
            {
                // Copies columns 0–23 and rows 0–23 of export.png.
                if (lan_export == null) lan_export = GetImageIcon(PathUtility.ImagePath + "export.png", new Point(0, 0), new Size(24, 24));
                return lan_export;
            }
        }

        private static Image lan_down;

        public static Image Lan_down
        {
            get
            {
                // A 16×16 crop; Lan_down1 uses the same size from lan_down1.png.
                if (lan_down == null) lan_down = GetImageIcon(PathUtility.ImagePath + "lan_down.png", new Point(0, 0), new Size(16, 16));
                return lan_down;
            }
        }

        private static Image lan_down1;

        public static Image Lan_down1
        {
            get
            {
                if (lan_down1 == null) lan_down1 = GetImageIcon(PathUtility.ImagePath + "lan_down1.png", new Point(0, 0), new Size(16, 16));
                return lan_down1;
            }
        }

        private static Image com_arrow;

        public static Image Com_arrow
        {
            get
            {
                // Reads com_arrow.png again, this time as the full 16×16 block from the origin,
                // unlike Down_arrow's 14×8 window at (1,4); the two properties hold separate
                // Bitmaps.
                if (com_arrow == null) com_arrow = GetImageIcon(PathUtility.ImagePath + "com_arrow.png", new Point(0, 0), new Size(16, 16));
                return com_arrow;
            }
        }
        #endregion

        #region 新建保存删除按钮
        /// <summary>
        /// The twelve button images in this group all come from tools.png. Each getter reloads the
        /// whole sheet before cutting its own frame.
        /// </summary>
        private static Image newDisbleImage;

        public static Image NewDisbleImage
        {
            get
            {
                // tools.png is read as a row of twelve 80×23 frames, with frame n starting at X =
                // 80·n. This is frame 0, covering columns 0–79 and rows 0–22.
                if (newDisbleImage == null) newDisbleImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(0, 0), new Size(80, 23));
                return newDisbleImage;
            }
        }

        private static Image newNormalImage;

        public static Image NewNormalImage
        {
            get
            {
                // Frame 1 of tools.png: columns 80–159.
                if (newNormalImage == null) newNormalImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(80, 0), new Size(80, 23));
                return newNormalImage;
            }
        }

        private static Image newHoverImage;

        public static Image NewHoverImage
        {
            get
            {
                // Frame 2 of tools.png: columns 160–239.
                if (newHoverImage == null) newHoverImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(160, 0), new Size(80, 23));
                return newHoverImage;
            }
        }

        private static Image newClickImage;

        public static Image NewClickImage
        {
            get
            {
                // Frame 3 of tools.png: columns 240–319, the last of the four "new" button images.
                if (newClickImage == null) newClickImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(240, 0), new Size(80, 23));
                return newClickImage;
            }
        }

        private static Image saveDisbleImage;

        public static Image SaveDisbleImage
        {
            get
            {
                // Frame 4 of tools.png: columns 320–399, the first of the four "save" button
                // images.
                if (saveDisbleImage == null) saveDisbleImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(320, 0), new Size(80, 23));
                return saveDisbleImage;
            }
        }

        private static Image saveNormalImage;

        public static Image SaveNormalImage
        {
            get
            {
                // Frame 5 of tools.png: columns 400–479.
                if (saveNormalImage == null) saveNormalImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(400, 0), new Size(80, 23));
                return saveNormalImage;
            }
        }

        private static Image saveHoverImage;

        public static Image SaveHoverImage
        {
            get
            {
                // Frame 6 of tools.png: columns 480–559.
                if (saveHoverImage == null) saveHoverImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(480, 0), new Size(80, 23));
                return saveHoverImage;
            }
        }

        private static Image saveClickImage;

        public static Image SaveClickImage
        {
            get
            {
                // Frame 7 of tools.png: columns 560–639.
                if (saveClickImage == null) saveClickImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(560, 0), new Size(80, 23));
                return saveClickImage;
            }
        }

        private static Image delDisbleImage;

        public static Image DelDisbleImage
        {
            get
            {
                // Frame 8 of tools.png: columns 640–719, the first of the four "delete" button
                // images.
                if (delDisbleImage == null) delDisbleImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(640, 0), new Size(80, 23));
                return delDisbleImage;
            }
        }

        private static Image delNormalImage;

        public static Image DelNormalImage
        {
            get
            {
                // Frame 9 of tools.png: columns 720–799.
                if (delNormalImage == null) delNormalImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(720, 0), new Size(80, 23));
                return delNormalImage;
            }
        }

        private static Image delHoverImage;

        public static Image DelHoverImage
        {
            get
            {
                // Frame 10 of tools.png: columns 800–879.
                if (delHoverImage == null) delHoverImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(800, 0), new Size(80, 23));
                return delHoverImage;
            }
        }

        private static Image delClickImage;

        public static Image DelClickImage
        {
            get
            {
                // Frame 11 of tools.png: columns 880–959. The sheet must be at least 960 pixels
                // wide; otherwise GetPixel throws, the exception is logged, and this property
                // returns null.
                if (delClickImage == null) delClickImage = GetImageIcon(PathUtility.ImagePath + "tools.png", new Point(880, 0), new Size(80, 23));
                return delClickImage;
            }
        }
        #endregion

        #region 全选与取消全选
        private static Image all_selected_yellow_image;

        public static Image All_selected_yellow_image
        {
            get
            {
                // Takes the first 40 columns of allselected_blue.png. Cancel_selected_write_image
                // takes columns 40–78 of the same file.
                if (all_selected_yellow_image == null) all_selected_yellow_image = GetImageIcon(PathUtility.ImagePath + "allselected_blue.png", new Point(0, 0), new Size(40, 24));
                return all_selected_yellow_image;
            }
        }

        private static Image all_selected_write_image;

        public static Image All_selected_write_image
        {
            get
            {
                // Takes the first 40 columns of cancelSelected_blue.png, not of
                // allselected_blue.png.
                if (all_selected_write_image == null) all_selected_write_image = GetImageIcon(PathUtility.ImagePath + "cancelSelected_blue.png", new Point(0, 0), new Size(40, 24));
                return all_selected_write_image;
            }
        }

        private static Image cancel_selected_yellow_image;

        public static Image Cancel_selected_yellow_image
        {
            get
            {
                // Columns 40–78 of cancelSelected_blue.png; it is 39 pixels wide, one narrower
                // than the two images that start at X = 0.
                if (cancel_selected_yellow_image == null) cancel_selected_yellow_image = GetImageIcon(PathUtility.ImagePath + "cancelSelected_blue.png", new Point(40, 0), new Size(39, 24));
                return cancel_selected_yellow_image;
            }
        }

        private static Image cancel_selected_write_image;

        public static Image Cancel_selected_write_image
        {
            get
            {
                // Columns 40–78 of allselected_blue.png, so each of the two files supplies one
                // 40-wide image and one 39-wide image.
                if (cancel_selected_write_image == null) cancel_selected_write_image = GetImageIcon(PathUtility.ImagePath + "allselected_blue.png", new Point(40, 0), new Size(39, 24));
                return cancel_selected_write_image;
            }
        }
        #endregion

        #region 白色箭头与蓝色复选框
        private static Image arrow_down_write;

        public static Image Arrow_down_write
        {
            get
            {
                // A 9×9 crop; Arrow_right_write uses the same size from its own file.
                if (arrow_down_write == null) arrow_down_write = GetImageIcon(PathUtility.ImagePath + "arrow_down_write.png", new Point(0, 0), new Size(9, 9));
                return arrow_down_write;
            }
        }

        private static Image arrow_right_write;

        public static Image Arrow_right_write
        {
            get
            {
                if (arrow_right_write == null) arrow_right_write = GetImageIcon(PathUtility.ImagePath + "arrow_right_write.png", new Point(0, 0), new Size(9, 9));
                return arrow_right_write;
            }
        }

        private static Image check_blue_image;

        public static Image Check_blue_box_Image
        {
            get
            {
                // The three blue checkbox states are separate 15×15 files, not frames of one
                // sheet.
                if (check_blue_image == null) check_blue_image = GetImageIcon(PathUtility.ImagePath + "checkbox_blue.png", new Point(0, 0), new Size(15, 15));
                return check_blue_image;
            }
        }

        private static Image checked_blue_image;

        public static Image Checked_blue_box_Image
        {
            get
            {
                if (checked_blue_image == null) checked_blue_image = GetImageIcon(PathUtility.ImagePath + "checkedbox_blue.png", new Point(0, 0), new Size(15, 15));
                return checked_blue_image;
            }
        }

        private static Image halfChecked_blue_image;

        public static Image HalfChecked_blue_Image
        {
            get
            {
                if (halfChecked_blue_image == null) halfChecked_blue_image = GetImageIcon(PathUtility.ImagePath + "halfchecked_blue.png", new Point(0, 0), new Size(15, 15));
                return halfChecked_blue_image;
            }
        }

        private static Image check_Image;

        public static Image Check_Image
        {
            get
            {
                // check_two.png holds two 14×14 frames side by side. This is the first frame,
                // columns 0–13.
                if (check_Image == null) check_Image = GetImageIcon(PathUtility.ImagePath + "check_two.png", new Point(0, 0), new Size(14, 14));
                return check_Image;
            }
        }

        private static Image checked_Image;

        public static Image Checked_Image
        {
            get
            {
                // The second frame of check_two.png, columns 14–27.
                if (checked_Image == null) checked_Image = GetImageIcon(PathUtility.ImagePath + "check_two.png", new Point(14, 0), new Size(14, 14));
                return checked_Image;
            }
        }
        #endregion

        #region 删除信息拖动等小图标
        private static Image del_Image;

        public static Image Del_Image
        {
            get
            {
                // A 9×9 crop; the selected variant comes from a separate file, remove_1.png.
                if (del_Image == null) del_Image = GetImageIcon(PathUtility.ImagePath + "remove_0.png", new Point(0, 0), new Size(9, 9));
                return del_Image;
            }
        }

        private static Image del_select_Image;

        public static Image Del_Select_Image
        {
            get
            {
                if (del_select_Image == null) del_select_Image = GetImageIcon(PathUtility.ImagePath + "remove_1.png", new Point(0, 0), new Size(9, 9));
                return del_select_Image;
            }
        }

        private static Image info_Image;

        public static Image Info_Image
        {
            get
            {
                // A 10×10 crop from info.png.
                if (info_Image == null) info_Image = GetImageIcon(PathUtility.ImagePath + "info.png", new Point(0, 0), new Size(10, 10));
                return info_Image;
            }
        }

        private static Image drop_image;

        public static Image Drop_Image
        {
            get
            {
                // A 32×32 crop from changepos.png.
                if (drop_image == null) drop_image = GetImageIcon(PathUtility.ImagePath + "changepos.png", new Point(0, 0), new Size(32, 32));
                return drop_image;
            }
        }

        private static Image point_image;

        public static Image Point_Image
        {
            get
            {
                // A 20×20 crop from point.png.
                if (point_image == null) point_image = GetImageIcon(PathUtility.ImagePath + "point.png", new Point(0, 0), new Size(20, 20));
                return point_image;
            }
        }
        #endregion

        #region 清除按钮
        private static Image clear_Image;

        public static Image Clear_Image
        {
            get
            {
                // clear.png holds three 46×22 frames at X = 0, 46 and 92. This is the first frame,
                // columns 0–45.
                if (clear_Image == null) clear_Image = GetImageIcon(PathUtility.ImagePath + "clear.png", new Point(0, 0), new Size(46, 22));
                return clear_Image;
            }
        }

        private static Image clear_Image_hover;

        public static Image Clear_Image_hover
        {
            get
            {
                // The second clear.png frame, columns 46–91.
                if (clear_Image_hover == null) clear_Image_hover = GetImageIcon(PathUtility.ImagePath + "clear.png", new Point(46, 0), new Size(46, 22));
                return clear_Image_hover;
            }
        }

        private static Image clear_Image_click;

        public static Image Clear_Image_click
        {
            get
            {
                // The third clear.png frame, columns 92–137, so the sheet must be at least 138
                // pixels wide.
                if (clear_Image_click == null) clear_Image_click = GetImageIcon(PathUtility.ImagePath + "clear.png", new Point(92, 0), new Size(46, 22));
                return clear_Image_click;
            }
        }
        #endregion

        #region 置前与置顶按钮
        private static Image above_Image;

        public static Image Above_Image
        {
            get
            {
                // abvoe.png holds three 15×15 frames at X = 0, 15 and 30. This is the first frame.
                if (above_Image == null) above_Image = GetImageIcon(PathUtility.ImagePath + "abvoe.png", new Point(0, 0), new Size(15, 15));
                return above_Image;
            }
        }

        private static Image above_Image_hover;

        public static Image Above_Image_hover
        {
            get
            {
                // Columns 15–29 of abvoe.png.
                if (above_Image_hover == null) above_Image_hover = GetImageIcon(PathUtility.ImagePath + "abvoe.png", new Point(15, 0), new Size(15, 15));
                return above_Image_hover;
            }
        }

        private static Image above_Image_click;

        public static Image Above_Image_click
        {
            get
            {
                // Columns 30–44 of abvoe.png.
                if (above_Image_click == null) above_Image_click = GetImageIcon(PathUtility.ImagePath + "abvoe.png", new Point(30, 0), new Size(15, 15));
                return above_Image_click;
            }
        }

        private static Image topmost_Image;

        public static Image TopMost_Image
        {
            get
            {
                // topmost.png uses the same three-frame 15×15 layout as abvoe.png.
                if (topmost_Image == null) topmost_Image = GetImageIcon(PathUtility.ImagePath + "topmost.png", new Point(0, 0), new Size(15, 15));
                return topmost_Image;
            }
        }

        private static Image topmost_Image_hover;

        public static Image TopMost_Image_hover
        {
            get
            {
                // Columns 15–29 of topmost.png.
                if (topmost_Image_hover == null) topmost_Image_hover = GetImageIcon(PathUtility.ImagePath + "topmost.png", new Point(15, 0), new Size(15, 15));
                return topmost_Image_hover;
            }
        }

        private static Image topmost_Image_click;

        public static Image TopMost_Image_click
        {
            get
            {
                // Columns 30–44 of topmost.png.
                if (topmost_Image_click == null) topmost_Image_click = GetImageIcon(PathUtility.ImagePath + "topmost.png", new Point(30, 0), new Size(15, 15));
                return topmost_Image_click;
            }
        }
        #endregion

        #region 生成下一步引导处相关图片

        /// <summary>
        /// 第一步引导图片
        /// </summary>
        private static Image first_Step_Image = null;

        /// <summary>
        /// 第一步引导图片
        /// </summary>
        public static Image First_Step_Image
        {
            get
            {
                // Copies 756×282 pixels one GetPixel/SetPixel call at a time, about 213,000 calls.
                // Caching means this cost is paid only on the first successful read.
                if (first_Step_Image == null) first_Step_Image = GetImageIcon(PathUtility.ImagePath + "first_step.png", new Point(0, 0), new Size(756, 282));
                return first_Step_Image;
            }
        }

        /// <summary>
        /// 第二步引导图片
        /// </summary>
        private static Image second_Step_Image = null;

        /// <summary>
        /// 第二步引导图片
        /// </summary>
        public static Image Second_Step_Image
        {
            get
            {
                // 799×295 from second_step.png, cut from the origin like the other step images.
                if (second_Step_Image == null) second_Step_Image = GetImageIcon(PathUtility.ImagePath + "second_step.png", new Point(0, 0), new Size(799, 295));
                return second_Step_Image;
            }
        }

        /// <summary>
        /// 第三步引导图片
        /// </summary>
        private static Image third_Step_Image = null;

        /// <summary>
        /// 第三步引导图片
        /// </summary>
        public static Image Third_Step_Image
        {
            get
            {
                // A tall 188×550 crop, unlike the wide first, second and fourth step images.
                if (third_Step_Image == null) third_Step_Image = GetImageIcon(PathUtility.ImagePath + "third_step.png", new Point(0, 0), new Size(188, 550));
                return third_Step_Image;
            }
        }

        /// <summary>
        /// 第四步引导图片
        /// </summary>
        private static Image four_Step_Image = null;

        /// <summary>
        /// 第四步引导图片
        /// </summary>
        public static Image Four_Step_Image
        {
            get
            {
                // 501×168 from four_step.png.
                if (four_Step_Image == null) four_Step_Image = GetImageIcon(PathUtility.ImagePath + "four_step.png", new Point(0, 0), new Size(501, 168));
                return four_Step_Image;
            }
        }

        /// <summary>
        /// 步骤关闭图片
        /// </summary>
        private static Image step_close_image = null;

        /// <summary>
        /// 步骤关闭图片
        /// </summary>
        public static Image Step_close_image
        {
            get
            {
                // step_close.png holds two 32×32 frames. This is the first frame, columns 0–31.
                if (step_close_image == null) step_close_image = GetImageIcon(PathUtility.ImagePath + "step_close.png", new Point(0, 0), new Size(32, 32));
                return step_close_image;
            }
        }

        /// <summary>
        /// 步骤关闭图片(感应)
        /// </summary>
        private static Image step_close_hover_image = null;

        /// <summary>
        /// 步骤关闭图片(感应)
        /// </summary>
        public static Image Step_close_hover_image
        {
            get
            {
                // The second frame of step_close.png, columns 32–63.
                if (step_close_hover_image == null) step_close_hover_image = GetImageIcon(PathUtility.ImagePath + "step_close.png", new Point(32, 0), new Size(32, 32));
                return step_close_hover_image;
            }
        }
        #endregion

        #region 观点数据域图形
        private static Image extra_date_image;
        /// <summary>
        /// 观点数据域图形
        /// </summary>
        public static Image Extra_date_image
        {
            get
            {
                // extra.png holds three 80×24 frames at X = 0, 80 and 160. This is the first
                // frame.
                if (extra_date_image == null) extra_date_image = GetImageIcon(PathUtility.ImagePath + "extra.png", new Point(0, 0), new Size(80, 24));
                return extra_date_image;
            }
        }

        private static Image hover_extra_date_image;
        /// <summary>
        /// 观点数据域图形(感应)
        /// </summary>
        public static Image Extra_hover_date_image
        {
            get
            {
                // Columns 80–159 of extra.png.
                if (hover_extra_date_image == null) hover_extra_date_image = GetImageIcon(PathUtility.ImagePath + "extra.png", new Point(80, 0), new Size(80, 24));
                return hover_extra_date_image;
            }
        }

        private static Image click_extra_date_image;
        /// <summary>
        /// 观点数据域图形(点击)
        /// </summary>
        public static Image Extra_click_date_image
        {
            get
            {
                // Columns 160–239 of extra.png.
                if (click_extra_date_image == null) click_extra_date_image = GetImageIcon(PathUtility.ImagePath + "extra.png", new Point(160, 0), new Size(80, 24));
                return click_extra_date_image;
            }
        }
        #endregion

        #region 报价窗口搜索下面向下的小箭头
        // 灰色的箭头
        private static Image gray_arrow_Image = null;

        public static Image Gray_arrow_Image
        {
            get
            {
                // gray_arrow.png holds two 15×15 frames. This is the first frame, columns 0–14.
                if (gray_arrow_Image == null) gray_arrow_Image = GetImageIcon(PathUtility.ImagePath + "gray_arrow.png", new Point(0, 0), new Size(15, 15));
                return gray_arrow_Image;
            }
        }

        #region 灰色箭头感应
        // 灰色箭头感应
        private static Image gray_arrow_Hover_Image = null;

        public static Image Gray_arrow_Hover_Image
        {
            get
            {
                // Columns 15–29 of gray_arrow.png.
                if (gray_arrow_Hover_Image == null) gray_arrow_Hover_Image = GetImageIcon(PathUtility.ImagePath + "gray_arrow.png", new Point(15, 0), new Size(15, 15));
                return gray_arrow_Hover_Image;
            }
        }

        #endregion 灰色箭头感应
        #endregion 报价窗口搜索下面向下的小箭头

        #region 上下箭头
        // 上下箭头
        private static Image down_up_Image = null;

        public static Image Down_Up_Image
        {
            get
            {
                // down_up.png uses the same two-frame 15×15 layout as gray_arrow.png.
                if (down_up_Image == null) down_up_Image = GetImageIcon(PathUtility.ImagePath + "down_up.png", new Point(0, 0), new Size(15, 15));
                return down_up_Image;
            }
        }


        // 上下箭头感应
        private static Image down_up_Hover_Image = null;

        public static Image Down_Up_Hover_Image
        {
            get
            {
                // Columns 15–29 of down_up.png.
                if (down_up_Hover_Image == null) down_up_Hover_Image = GetImageIcon(PathUtility.ImagePath + "down_up.png", new Point(15, 0), new Size(15, 15));
                return down_up_Hover_Image;
            }
        }

        #endregion

        #region 当没有数据的时候的错误提示

        private static Image nomal_error_image = null;

        public static Image Normal_error_image
        {
            get
            {
                // error.png holds two 12×12 frames. This is the first frame, stored in the
                // nomal_error_image field.
                if (nomal_error_image == null) nomal_error_image = GetImageIcon(PathUtility.ImagePath + "error.png", new Point(0, 0), new Size(12, 12));
                return nomal_error_image;
            }

        }

        private static Image hover_error_image = null;

        public static Image Hover_error_image
        {
            get
            {
                // Columns 12–23 of error.png.
                if (hover_error_image == null) hover_error_image = GetImageIcon(PathUtility.ImagePath + "error.png", new Point(12, 0), new Size(12, 12));
                return hover_error_image;
            }
        }
        #endregion

      
        #region 公共文本框向下箭头
        private static Image arrow_down_image = null;
        /// <summary>
        /// 文本框向下箭头
        /// </summary>
        public static Image Arrow_down_image
        {
            get
            {
                // arrow.png holds four 15×15 frames: down at X = 0, down-hover at 15, up at 30 and
                // up-hover at 45. The file must be at least 60 wide for all four to load.
                if (arrow_down_image == null) arrow_down_image = GetImageIcon(PathUtility.ImagePath + "arrow.png", new Point(0, 0), new Size(15, 15));

                return arrow_down_image;
            }
        }

        private static Image arrow_down_hover_image = null;
        /// <summary>
        /// 文本框向下箭头感应
        /// </summary>
        public static Image Arrow_down_hover_image
        {
            get
            {
                // Columns 15–29 of arrow.png.
                if (arrow_down_hover_image == null) arrow_down_hover_image = GetImageIcon(PathUtility.ImagePath + "arrow.png", new Point(15, 0), new Size(15, 15));

                return arrow_down_hover_image;
            }
        }

        #endregion

        #region 公共文本框向上箭头
        private static Image arrow_up_image = null;
        /// <summary>
        /// 文本框向上箭头
        /// </summary>
        public static Image Arrow_up_image
        {
            get
            {
                // Columns 30–44 of arrow.png, the first of the two up-arrow frames.
                if (arrow_up_image == null) arrow_up_image = GetImageIcon(PathUtility.ImagePath + "arrow.png", new Point(30, 0), new Size(15, 15));

                return arrow_up_image;
            }
        }

        private static Image arrow_up_hover_image = null;
        /// <summary>
        /// 文本框向上箭头感应
        /// </summary>
        public static Image Arrow_up_hover_image
        {
            get
            {
                // Columns 45–59 of arrow.png, the last frame in the sheet.
                if (arrow_up_hover_image == null) arrow_up_hover_image = GetImageIcon(PathUtility.ImagePath + "arrow.png", new Point(45, 0), new Size(15, 15));

                return arrow_up_hover_image;
            }
        }

        #endregion

        #region 设置窗口下面的自选板块按钮

        /// <summary>
        /// 设置窗口上自选板块按钮选中
        /// </summary>
        private static Image tab_selected_image;

        /// <summary>
        /// 设置窗口上自选板块按钮选中
        /// </summary>
        public static Image Tab_selected_image
        {
            get
            {
                // tab.png holds three 150×24 frames. Selected is at X = 0, background at 150 and
                // hover at 300, so the background frame sits between the other two.
                if (tab_selected_image == null) tab_selected_image = GetImageIcon(PathUtility.ImagePath + "tab.png", new Point(0, 0), new Size(150, 24));

                return tab_selected_image;
            }
        }

        /// <summary>
        /// 设置窗口上自选板块背景图片
        /// </summary>
        private static Image tab_back_image;

        /// <summary>
        /// 设置窗口上自选板块背景图片
        /// </summary>
        public static Image Tab_back_image
        {
            get
            {
                // Columns 150–299 of tab.png.
                if (tab_back_image == null) tab_back_image = GetImageIcon(PathUtility.ImagePath + "tab.png", new Point(150, 0), new Size(150, 24));

                return tab_back_image;
            }
        }

        /// <summary>
        /// 设置窗口上自选板块按钮感应
        /// </summary>
        private static Image tab_hover_image;

        /// <summary>
        /// 设置窗口上自选板块按钮感应
        /// </summary>
        public static Image Tab_hover_image
        {
            get
            {
                // Columns 300–449 of tab.png.
                if (tab_hover_image == null) tab_hover_image = GetImageIcon(PathUtility.ImagePath + "tab.png", new Point(300, 0), new Size(150, 24));

                return tab_hover_image;
            }
        }
        #endregion

        #region 图表窗体还原按钮
        /// <summary>
        /// 图表窗体还原按钮
        /// </summary>
        private static Image chart_restore_image;

        /// <summary>
        /// 图表窗体还原按钮
        /// </summary>
        public static Image Chart_restore_Image
        {
            get
            {
                // chart_refresh.png holds three 24×24 frames at X = 0, 24 and 48, for the normal,
                // hover and click states.
                if (chart_restore_image == null) chart_restore_image = GetImageIcon(PathUtility.ImagePath + "chart_refresh.png", new Point(0, 0), new Size(24, 24));

                return chart_restore_image;
            }
        }


        /// <summary>
        /// 图表窗体还原按钮感应
        /// </summary>
        private static Image chart_restore_hover_image;

        /// <summary>
        /// 图表窗体还原按钮感应
        /// </summary>
        public static Image Chart_restore_hover_image
        {
            get
            {
                // Columns 24–47 of chart_refresh.png.
                if (chart_restore_hover_image == null) chart_restore_hover_image = GetImageIcon(PathUtility.ImagePath + "chart_refresh.png", new Point(24, 0), new Size(24, 24));

                return chart_restore_hover_image;
            }
        }

        /// <summary>
        /// 图表窗体还原按钮点击
        /// </summary>
        private static Image chart_restore_click_image;

        /// <summary>
        /// 图表窗体还原按钮点击
        /// </summary>
        public static Image Chart_restore_click_image
        {
            get
            {
                // Columns 48–71 of chart_refresh.png.
                if (chart_restore_click_image == null) chart_restore_click_image = GetImageIcon(PathUtility.ImagePath + "chart_refresh.png", new Point(48, 0), new Size(24, 24));

                return chart_restore_click_image;

            }
        }
        #endregion

        #region 图表窗体折线图按钮

        /// <summary>
        /// 图表窗体折线图按钮
        /// </summary>
        private static Image chart_line_image;

        /// <summary>
        /// 图表窗体折线图按钮
        /// </summary>
        public static Image Chart_line_image
        {
            get
            {
                // chart_line.png uses the same three-frame 24×24 layout as chart_refresh.png.
                if (chart_line_image == null) chart_line_image = GetImageIcon(PathUtility.ImagePath + "chart_line.png", new Point(0, 0), new Size(24, 24));

                return chart_line_image;
            }
        }

        /// <summary>
        /// 图表窗体折线图按钮感应
        /// </summary>
        private static Image chart_line_hover_image;

        /// <summary>
        /// 图表窗体折线图按钮感应
        /// </summary>
        public static Image Chart_line_hover_image
        {
            get
            {
                // Columns 24–47 of chart_line.png.
                if (chart_line_hover_image == null) chart_line_hover_image = GetImageIcon(PathUtility.ImagePath + "chart_line.png", new Point(24, 0), new Size(24, 24));

                return chart_line_hover_image;
            }
        }

        /// <summary>
        /// 图表窗体折线图按钮点击
        /// </summary>
        private static Image chart_line_click_image;

        /// <summary>
        /// 图表窗体折线图按钮点击
        /// </summary>
        public static Image Chart_line_click_image
        {
            get
            {
                // Columns 48–71 of chart_line.png.
                if (chart_line_click_image == null) chart_line_click_image = GetImageIcon(PathUtility.ImagePath + "chart_line.png", new Point(48, 0), new Size(24, 24));

                return chart_line_click_image;

            }
        } 
        #endregion

        #region 图表窗体柱状图按钮

        /// <summary>
        /// 图表窗体柱状图按钮
        /// </summary>
        private static Image chart_bar_image;

        /// <summary>
        /// 图表窗体柱状图按钮
        /// </summary>
        public static Image Chart_bar_image
        {
            get
            {
                // chart_bar.png, with three 24×24 frames at X = 0, 24 and 48.
                if (chart_bar_image == null) chart_bar_image = GetImageIcon(PathUtility.ImagePath + "chart_bar.png", new Point(0, 0), new Size(24, 24));

                return chart_bar_image;
            }
        }

        /// <summary>
        /// 图表窗体柱状图图按钮感应
        /// </summary>
        private static Image chart_bar_hover_image;

        /// <summary>
        /// 图表窗体柱状图图按钮感应
        /// </summary>
        public static Image Chart_bar_hover_image
        {
            get
            {
                // Columns 24–47 of chart_bar.png.
                if (chart_bar_hover_image == null) chart_bar_hover_image = GetImageIcon(PathUtility.ImagePath + "chart_bar.png", new Point(24, 0), new Size(24, 24));

                return chart_bar_hover_image;
            }
        }

        /// <summary>
        /// 图表窗体柱状图按钮点击
        /// </summary>
        private static Image chart_bar_click_image;

        /// <summary>
        /// 图表窗体柱状图按钮点击
        /// </summary>
        public static Image Chart_bar_click_image
        {
            get
            {
                // Columns 48–71 of chart_bar.png.
                if (chart_bar_click_image == null) chart_bar_click_image = GetImageIcon(PathUtility.ImagePath + "chart_bar.png", new Point(48, 0), new Size(24, 24));

                return chart_bar_click_image;

            }
        } 
        #endregion

        #region 图表窗体Y轴折线按钮

        /// <summary>
        /// 图表窗体Y轴折线按钮
        /// </summary>
        private static Image chart_y_image;

        /// <summary>
        /// 图表窗体Y轴折线按钮
        /// </summary>
        public static Image Chart_y_image
        {
            get
            {
                // chart_y.png, with three 24×24 frames at X = 0, 24 and 48.
                if (chart_y_image == null) chart_y_image = GetImageIcon(PathUtility.ImagePath + "chart_y.png", new Point(0, 0), new Size(24, 24));

                return chart_y_image;
            }
        }

        /// <summary>
        /// 图表窗体Y轴折线按钮感应
        /// </summary>
        private static Image chart_y_hover_image;

        /// <summary>
        /// 图表窗体Y轴折线按钮感应
        /// </summary>
        public static Image Chart_y_hover_image
        {
            get
            {
                // Columns 24–47 of chart_y.png.
                if (chart_y_hover_image == null) chart_y_hover_image = GetImageIcon(PathUtility.ImagePath + "chart_y.png", new Point(24, 0), new Size(24, 24));

                return chart_y_hover_image;
            }
        }

        /// <summary>
        /// 图表窗体Y轴折线按钮点击
        /// </summary>
        private static Image chart_y_click_image;

        /// <summary>
        /// 图表窗体Y轴折线按钮点击
        /// </summary>
        public static Image Chart_y_click_image
        {
            get
            {
                // Columns 48–71 of chart_y.png.
                if (chart_y_click_image == null) chart_y_click_image = GetImageIcon(PathUtility.ImagePath + "chart_y.png", new Point(48, 0), new Size(24, 24));

                return chart_y_click_image;

            }
        } 
        #endregion

        #region 右侧区域清空板块按钮
        /// <summary>
        /// 右侧区域清空板块按钮
        /// </summary>
        private static Image clear_block_image;

        /// <summary>
        /// 右侧区域清空板块按钮
        /// </summary>
        public static Image Clear_Block_Image
        {
            get
            {
                // A single 16×16 crop from clear_block.png.
                if (clear_block_image == null) clear_block_image = GetImageIcon(PathUtility.ImagePath + "clear_block.png", new Point(0, 0), new Size(16, 16));

                return clear_block_image;
            }
        }
        #endregion

        #region 右侧清除指标按钮
        /// <summary>
        /// 右侧清除指标按钮
        /// </summary>
        private static Image clear_ind_image;

        /// <summary>
        /// 右侧清除指标按钮
        /// </summary>
        public static Image Clear_Ind_Image
        {
            get
            {
                // A single 16×16 crop from clear_ind.png.
                if (clear_ind_image == null) clear_ind_image = GetImageIcon(PathUtility.ImagePath + "clear_ind.png", new Point(0, 0), new Size(16, 16));

                return clear_ind_image;
            }
        }
        #endregion

        #region 导出数据按钮       
        /// <summary>
        /// 导出数据按钮
        /// </summary>
        private static Image export_data_image;

        /// <summary>
        /// 导出数据按钮
        /// </summary>
        public static Image Export_Data_Image
        {
            get
            {
                // The three export images in this group are separate 16×16 files, not frames of
                // one sheet.
                if (export_data_image == null) export_data_image = GetImageIcon(PathUtility.ImagePath + "export_data_image.png", new Point(0, 0), new Size(16, 16));

                return export_data_image;
            }
        }

        /// <summary>
        /// 导出数据按钮
        /// </summary>
        private static Image export_data;

        /// <summary>
        /// 导出数据按钮
        /// </summary>
        public static Image Export_Data
        {
            get
            {
                // 16×16 from export_data.png, a different file from export_data_image.png used
                // above.
                if (export_data == null) export_data = GetImageIcon(PathUtility.ImagePath + "export_data.png", new Point(0, 0), new Size(16, 16));

                return export_data;
            }
        }


        /// <summary>
        /// 导出图片按钮
        /// </summary>
        private static Image export_image;

        /// <summary>
        /// 导出图片按钮
        /// </summary>
        public static Image Export_Image
        {
            get
            {
                // 16×16 from export_image.png.
                if (export_image == null) export_image = GetImageIcon(PathUtility.ImagePath + "export_image.png", new Point(0, 0), new Size(16, 16));

                return export_image;
            }
        }
        #endregion

        #region 右侧删除自选板块按钮

        /// <summary>
        /// 右侧删除自选板块按钮
        /// </summary>
        private static Image del_block_image;

        /// <summary>
        /// 右侧删除自选板块按钮
        /// </summary>
        public static Image Del_Block_Image
        {
            get
            {
                // 16×16 from right_del_block.png.
                if (del_block_image == null) del_block_image = GetImageIcon(PathUtility.ImagePath + "right_del_block.png", new Point(0, 0), new Size(16, 16));

                return del_block_image;
            }
        }
        #endregion

        #region 右侧图表模式显示的小箭头

        /// <summary>
        /// 右侧图表模式显示的小箭头
        /// </summary>
        private static Image showchart_image;

        /// <summary>
        /// 右侧图表模式显示的小箭头
        /// </summary>
        public static Image Showchart_Image
        {
            get
            {
                // showchart.png holds two 20×20 frames. This is the first frame, columns 0–19.
                if (showchart_image == null) showchart_image = GetImageIcon(PathUtility.ImagePath + "showchart.png", new Point(0, 0), new Size(20, 20));

                return showchart_image;
            }
        }

        /// <summary>
        /// 右侧图表模式显示的小箭头感应
        /// </summary>
        private static Image showchart_image_hover;

        /// <summary>
        /// 右侧图表模式显示的小箭头感应
        /// </summary>
        public static Image Showchart_Image_Hover
        {
            get
            {
                // Columns 20–39 of showchart.png.
                if (showchart_image_hover == null) showchart_image_hover = GetImageIcon(PathUtility.ImagePath + "showchart.png", new Point(20, 0), new Size(20, 20));

                return showchart_image_hover;
            }
        }

        #endregion

        #region 单选按钮

        /// <summary>
        /// 单选按钮
        /// </summary>
        private static Image radio_Image;

        /// <summary>
        /// 单选按钮
        /// </summary>
        public static Image Radio_Image
        {
            get
            {
                // radio.png holds six 14×14 frames, with frame n at X = 14·n. This is frame 0.
                if (radio_Image == null) radio_Image = GetImageIcon(PathUtility.ImagePath + "radio.png", new Point(0, 0), new Size(14, 14));

                return radio_Image;
            }
        }

        /// <summary>
        /// 单选按钮(感应)
        /// </summary>
        private static Image radio_hover_Image;

        /// <summary>
        /// 单选按钮(感应)
        /// </summary>
        public static Image Radio_Hover_Image
        {
            get
            {
                // Frame 1 of radio.png: columns 14–27.
                if (radio_hover_Image == null) radio_hover_Image = GetImageIcon(PathUtility.ImagePath + "radio.png", new Point(14, 0), new Size(14, 14));

                return radio_hover_Image;
            }
        }

        /// <summary>
        /// 单选按钮(点击)
        /// </summary>
        private static Image radio_click_Image;

        /// <summary>
        /// 单选按钮(点击)
        /// </summary>
        public static Image Radio_Click_Image
        {
            get
            {
                // Frame 2 of radio.png: columns 28–41.
                if (radio_click_Image == null) radio_click_Image = GetImageIcon(PathUtility.ImagePath + "radio.png", new Point(28, 0), new Size(14, 14));

                return radio_click_Image;
            }
        }

        /// <summary>
        /// 已经选择的单选按钮
        /// </summary>
        private static Image radio_checked_Image;

        /// <summary>
        /// 已经选择的单选按钮
        /// </summary>
        public static Image Radio_Checked_Image
        {
            get
            {
                // Frame 3 of radio.png: columns 42–55, the first of the checked states.
                if (radio_checked_Image == null) radio_checked_Image = GetImageIcon(PathUtility.ImagePath + "radio.png", new Point(42, 0), new Size(14, 14));

                return radio_checked_Image;
            }
        }

        /// <summary>
        /// 已经选择的单选按钮(感应)
        /// </summary>
        private static Image radio_checked_hover_Image;

        /// <summary>
        /// 已经选择的单选按钮(感应)
        /// </summary>
        public static Image Radio_Checked_Hover_Image
        {
            get
            {
                // Frame 4 of radio.png: columns 56–69.
                if (radio_checked_hover_Image == null) radio_checked_hover_Image = GetImageIcon(PathUtility.ImagePath + "radio.png", new Point(56, 0), new Size(14, 14));

                return radio_checked_hover_Image;
            }
        }

        /// <summary>
        /// 已经选择的单选按钮(点击)
        /// </summary>
        private static Image radio_checked_click_Image;

        /// <summary>
        /// 已经选择的单选按钮(点击)
        /// </summary>
        public static Image Radio__Checked_Click_Image
        {
            get
            {
                // Frame 5 of radio.png: columns 70–83, so the file must be at least 84 wide. The
                // property is named Radio__Checked_Click_Image, with a double underscore.
                if (radio_checked_click_Image == null) radio_checked_click_Image = GetImageIcon(PathUtility.ImagePath + "radio.png", new Point(70, 0), new Size(14, 14));

                return radio_checked_click_Image;
            }
        }

        #endregion

        #region 指标向导区域
        /// <summary>
        /// 指标助手
        /// </summary>
        private static Image indicatorHelper_Image = null;

        /// <summary>
        /// 指标助手
        /// </summary>
        public static Image Indicator_Helper_Image
        {
            get
            {
                // A single 16×16 crop from ind_help.png.
                if (indicatorHelper_Image == null) indicatorHelper_Image = GetImageIcon(PathUtility.ImagePath + "ind_help.png", new Point(0, 0), new Size(16, 16));
                return indicatorHelper_Image;
            }
        }


        /// <summary>
        /// 指标大全排序
        /// </summary>
        private static Image indicator_sort_image = null;

        /// <summary>
        /// 指标大全排序
        /// </summary>
        public static Image Indicator_Sort_Image
        {
            get
            {
                // A single 16×16 crop from ind_sort.png.
                if (indicator_sort_image == null) indicator_sort_image = GetImageIcon(PathUtility.ImagePath + "ind_sort.png", new Point(0, 0), new Size(16, 16));
                return indicator_sort_image;
            }
        }
        #endregion

        #region 树展开图
        /// <summary>
        /// 树展开图,正常的展开样式.
        /// </summary>
        private static Image tree_Expand_Image = null;

        /// <summary>
        /// 树展开图,正常的展开样式.
        /// </summary>
        public static Image Tree_Expand_Image
        {
            get
            {
                // Frame 1 of tree_arrow.png in the ImageType overload, where each frame is a
                // square whose side is the sheet height h. This frame covers columns h to 2h−1;
                // for a 64×16 sheet that is columns 16–31.
                if (tree_Expand_Image == null) tree_Expand_Image = GetImageIcon(ImageType.TreeArrowImage, 1);
                return tree_Expand_Image;
            }
        }

        /// <summary>
        /// 树折叠图,正常的折叠样式.
        /// </summary>
        private static Image tree_Collapse_Image = null;

        /// <summary>
        /// 树折叠图,正常的折叠样式.
        /// </summary>
        public static Image Tree_Collapse_Image
        {
            get
            {
                // Frame 0 of tree_arrow.png: the leftmost h×h square, so collapse comes before
                // expand in the sheet.
                if (tree_Collapse_Image == null) tree_Collapse_Image = GetImageIcon(ImageType.TreeArrowImage, 0);
                return tree_Collapse_Image;
            }
        }

        /// <summary>
        /// 树展开图,展开感应样式.
        /// </summary>
        private static Image tree_ExpandHot_Image = null;

        /// <summary>
        /// 树展开图,展开感应样式.
        /// </summary>
        public static Image Tree_ExpandHot_Image
        {
            get
            {
                // Frame 3 of tree_arrow.png: columns 3h to 4h−1. If the sheet has fewer than four
                // whole frames, GetImageIcon returns null, the field stays null, and the next read
                // reloads the file.
                if (tree_ExpandHot_Image == null) tree_ExpandHot_Image = GetImageIcon(ImageType.TreeArrowImage, 3);
                return tree_ExpandHot_Image;
            }
        }

        /// <summary>
        /// 树折叠图,折叠感应样式.
        /// </summary>
        private static Image tree_CollapseHot_Image = null;

        /// <summary>
        /// 树折叠图,折叠感应样式.
        /// </summary>
        public static Image Tree_CollapseHot_Image
        {
            get
            {
                // Frame 2 of tree_arrow.png: columns 2h to 3h−1.
                if (tree_CollapseHot_Image == null) tree_CollapseHot_Image = GetImageIcon(ImageType.TreeArrowImage, 2);
                return tree_CollapseHot_Image;
            }
        }
        #endregion

        #region 用于树的复选框图片
        /// <summary>
        /// 树型框的正常状态.
        /// </summary>
        private static Image check_Normal_Image = null;

        /// <summary>
        /// 树型框的正常状态.
        /// </summary>
        public static Image Check_Normal_Image
        {
            get
            {
                // Frame 0 of checkbox.png, a square of side equal to that sheet's height.
                if (check_Normal_Image == null) check_Normal_Image = GetImageIcon(ImageType.CheckboxImage, 0);
                return check_Normal_Image;
            }
        }

        /// <summary>
        /// 树型框的Hot状态
        /// </summary>
        private static Image check_Hot_Image = null;

        /// <summary>
        /// 树型框的Hot状态
        /// </summary>
        public static Image Check_Hot_Image
        {
            get
            {
                // Frame 1 of checkbox.png.
                if (check_Hot_Image == null) check_Hot_Image = GetImageIcon(ImageType.CheckboxImage, 1);
                return check_Hot_Image;
            }
        }

        /// <summary>
        /// 树型框的Half状态.
        /// </summary>
        private static Image check_Half_Image = null;

        /// <summary>
        /// 树型框的Half状态.
        /// </summary>
        public static Image Check_Half_Image
        {
            get
            {
                // Frame 2 of checkbox.png.
                if (check_Half_Image == null) check_Half_Image = GetImageIcon(ImageType.CheckboxImage, 2);
                return check_Half_Image;
            }
        }

        /// <summary>
        /// 树型框的Checked状态.
        /// </summary>
        private static Image check_Click_Image = null;

        /// <summary>
        /// 树型框的Checked状态.
        /// </summary>
        public static Image Check_Click_Image
        {
            get
            {
                // Frame 3 of checkbox.png.
                if (check_Click_Image == null) check_Click_Image = GetImageIcon(ImageType.CheckboxImage, 3);
                return check_Click_Image;
            }
        }

        /// <summary>
        /// 树型框的正常Over状态.
        /// </summary>
        private static Image check_Over_Image = null;

        /// <summary>
        /// 树型框的正常Over状态.
        /// </summary>
        public static Image Check_Over_Image
        {
            get
            {
                // Frame 4 of checkbox.png, so the sheet must be at least five times as wide as it
                // is tall for this to be non-null.
                if (check_Over_Image == null) check_Over_Image = GetImageIcon(ImageType.CheckboxImage, 4);
                return check_Over_Image;
            }
        }

        #region 公式向导使用的带选中状态的树形勾选图片
        /// <summary>
        /// 选中高亮
        /// </summary>
        private static Image selectedhigh_Image;

        /// <summary>
        /// 选中高亮
        /// </summary>
        public static Image Selectdhigt_Image
        {
            get
            {
                // A single 16×16 crop from selectedhigh.png.
                if (selectedhigh_Image == null) selectedhigh_Image = GetImageIcon(PathUtility.ImagePath + "selectedhigh.png", new Point(0, 0), new Size(16, 16));

                return selectedhigh_Image;
            }
        }

        /// <summary>
        /// 选中不高亮
        /// </summary>
        private static Image selectednohight_Image;

        /// <summary>
        /// 选中不高亮
        /// </summary>
        public static Image Selectednohigt_Image
        {
            get
            {
                // A single 16×16 crop from selectednohigh.png.
                if (selectednohight_Image == null) selectednohight_Image = GetImageIcon(PathUtility.ImagePath + "selectednohigh.png", new Point(0, 0), new Size(16, 16));
                return selectednohight_Image;
            }
        } 
        #endregion

        #endregion

        #region 模板管理名称排序使用的样式
        /// <summary>
        /// 名称排序Desc样式(正常情况）)
        /// </summary>
        private static Image group_sort_image_desc;

        /// <summary>
        /// 名称排序Desc样式(正常情况）
        /// </summary>
        public static Image Group_Sort_Image_Desc
        {
            get
            {
                // group_sort.png holds six 25×24 frames at X = 25·n: descending normal, moving and
                // click at n = 0–2, and ascending at n = 3–5. This is n = 0.
                if (group_sort_image_desc == null) group_sort_image_desc = GetImageIcon(PathUtility.ImagePath + "group_sort.png", new Point(0, 0), new Size(25, 24));
                return group_sort_image_desc;
            }
        }

        /// <summary>
        /// 名称排序Desc样式(感应状态）)
        /// </summary>
        private static Image group_sort_moving_image_desc;

        /// <summary>
        /// 名称排序Desc样式(感应状态）
        /// </summary>
        public static Image Group_Sort_Moving_Image_Desc
        {
            get
            {
                // n = 1: columns 25–49 of group_sort.png.
                if (group_sort_moving_image_desc == null) group_sort_moving_image_desc = GetImageIcon(PathUtility.ImagePath + "group_sort.png", new Point(25, 0), new Size(25, 24));
                return group_sort_moving_image_desc;
            }
        }

        /// <summary>
        /// 名称排序Desc样式(点击状态）)
        /// </summary>
        private static Image group_sort_click_image_desc;

        /// <summary>
        /// 名称排序Desc样式(点击状态）
        /// </summary>
        public static Image Group_Sort_Click_Image_Desc
        {
            get
            {
                // n = 2: columns 50–74 of group_sort.png.
                if (group_sort_click_image_desc == null) group_sort_click_image_desc = GetImageIcon(PathUtility.ImagePath + "group_sort.png", new Point(50, 0), new Size(25, 24));
                return group_sort_click_image_desc;
            }
        }
        /// <summary>
        /// 名称排序Desc样式(正常情况）)
        /// </summary>
        private static Image group_sort_image_asc;

        /// <summary>
        /// 名称排序Desc样式(正常情况）
        /// </summary>
        public static Image Group_Sort_Image_Asc
        {
            get
            {
                // n = 3: columns 75–99, the first ascending frame.
                if (group_sort_image_asc == null) group_sort_image_asc = GetImageIcon(PathUtility.ImagePath + "group_sort.png", new Point(75, 0), new Size(25, 24));
                return group_sort_image_asc;
            }
        }

        /// <summary>
        /// 名称排序Desc样式(感应状态）)
        /// </summary>
        private static Image group_sort_moving_image_asc;

        /// <summary>
        /// 名称排序Desc样式(感应状态）
        /// </summary>
        public static Image Group_Sort_Moving_Image_Asc
        {
            get
            {
                // n = 4: columns 100–124 of group_sort.png.
                if (group_sort_moving_image_asc == null) group_sort_moving_image_asc = GetImageIcon(PathUtility.ImagePath + "group_sort.png", new Point(100, 0), new Size(25, 24));
                return group_sort_moving_image_asc;
            }
        }

        /// <summary>
        /// 名称排序Desc样式(点击状态）)
        /// </summary>
        private static Image group_sort_click_image_asc;

        /// <summary>
        /// 名称排序Desc样式(点击状态）
        /// </summary>
        public static Image Group_Sort_Click_Image_Asc
        {
            get
            {
                // n = 5: columns 125–149, the last frame, so the file must be at least 150 wide.
                if (group_sort_click_image_asc == null) group_sort_click_image_asc = GetImageIcon(PathUtility.ImagePath + "group_sort.png", new Point(125, 0), new Size(25, 24));
                return group_sort_click_image_asc;
            }
        }
        #endregion

        #region 板块纵向搜索框背景图片
        /// <summary>
        /// 板块纵向搜索框背景图片正常
        /// </summary>
        private static Image block_Normal_Image_Up;

        /// <summary>
        /// 板块纵向搜索框背景图片正常
        /// </summary>
        public static Image Block_Norlmal_Image_Up
        {
            get
            {
                // blocksearch.png holds six 52×24 frames at X = 52·n. The "Up" images are n = 0–2
                // and the "Down" images are n = 3–5. This is n = 0.
                if (block_Normal_Image_Up == null) block_Normal_Image_Up = GetImageIcon(PathUtility.ImagePath + "blocksearch.png", new Point(0, 0), new Size(52, 24));
                return block_Normal_Image_Up;
            }
        }

        /// <summary>
        /// 板块纵向搜索框背景图片感应
        /// </summary>
        private static Image block_Hover_Image_Up;

        /// <summary>
        /// 板块纵向搜索框背景图片感应
        /// </summary>
        public static Image Block_Hover_Image_Up
        {
            get
            {
                // n = 1: columns 52–103 of blocksearch.png.
                if (block_Hover_Image_Up == null) block_Hover_Image_Up = GetImageIcon(PathUtility.ImagePath + "blocksearch.png", new Point(52, 0), new Size(52, 24));
                return block_Hover_Image_Up;
            }
        }

        /// <summary>
        /// 板块纵向搜索框背景图片点击
        /// </summary>
        private static Image block_Click_Image_Up;

        /// <summary>
        /// 板块纵向搜索框背景图片点击
        /// </summary>
        public static Image Block_Click_Image_Up
        {
            get
            {
                // n = 2: columns 104–155 of blocksearch.png.
                if (block_Click_Image_Up == null) block_Click_Image_Up = GetImageIcon(PathUtility.ImagePath + "blocksearch.png", new Point(104, 0), new Size(52, 24));
                return block_Click_Image_Up;
            }
        }

         /// <summary>
        /// 板块纵向搜索框背景图片正常
        /// </summary>
        private static Image block_Normal_Image_Down;

        /// <summary>
        /// 板块纵向搜索框背景图片正常
        /// </summary>
        public static Image Block_Norlmal_Image_Down
        {
            get
            {
                // n = 3: columns 156–207, the first "Down" frame.
                if (block_Normal_Image_Down == null) block_Normal_Image_Down = GetImageIcon(PathUtility.ImagePath + "blocksearch.png", new Point(156, 0), new Size(52, 24));
                return block_Normal_Image_Down;
            }
        }

        /// <summary>
        /// 板块纵向搜索框背景图片感应
        /// </summary>
        private static Image block_Hover_Image_Down;

        /// <summary>
        /// 板块纵向搜索框背景图片感应
        /// </summary>
        public static Image Block_Hover_Image_Down
        {
            get
            {
                // n = 4: columns 208–259 of blocksearch.png.
                if (block_Hover_Image_Down == null) block_Hover_Image_Down = GetImageIcon(PathUtility.ImagePath + "blocksearch.png", new Point(208, 0), new Size(52, 24));
                return block_Hover_Image_Down;
            }
        }

        /// <summary>
        /// 板块纵向搜索框背景图片点击
        /// </summary>
        private static Image block_Click_Image_Down;

        /// <summary>
        /// 板块纵向搜索框背景图片点击
        /// </summary>
        public static Image Block_Click_Image_Down
        {
            get
            {
                // n = 5: columns 260–311, the last frame.
                if (block_Click_Image_Down == null) block_Click_Image_Down = GetImageIcon(PathUtility.ImagePath + "blocksearch.png", new Point(260, 0), new Size(52, 24));
                return block_Click_Image_Down;
            }
        }
        #endregion

        #region 板块和行情编辑界面收藏
        /// <summary>
        /// 黑色星星（正常）
        /// </summary>
        private static Image collect_Black_Normal_Image;

        /// <summary>
        /// 黑色星星（正常）
        /// </summary>
        public static Image Collect_Black_Normal_Image
        {
            get
            {
                // Frame 0 of collect_icon.png, where a frame is the h×h square at X = h·index and
                // h is the sheet height.
                if (collect_Black_Normal_Image == null) collect_Black_Normal_Image = GetImageIcon(ImageType.Collect, 0);
                return collect_Black_Normal_Image;
            }
        }

        /// <summary>
        /// 红色星星（正常）
        /// </summary>
        private static Image collect_Red_Normal_Image;

        /// <summary>
        /// 红色星星（正常）
        /// </summary>
        public static Image Collect_Red_Normal_Image
        {
            get
            {
                // Frame 1 of collect_icon.png: columns h to 2h−1.
                if (collect_Red_Normal_Image == null) collect_Red_Normal_Image = GetImageIcon(ImageType.Collect, 1);
                return collect_Red_Normal_Image;
            }
        }

        /// <summary>
        /// 白色星星（正常）
        /// </summary>
        private static Image collect_Write_Normal_Image;

        /// <summary>
        /// 白色星星（正常）
        /// </summary>
        public static Image Collect_Write_Normal_Image
        {
            get
            {
                // Frame 2 of collect_icon.png.
                if (collect_Write_Normal_Image == null) collect_Write_Normal_Image = GetImageIcon(ImageType.Collect, 2);
                return collect_Write_Normal_Image;
            }
        }

        /// <summary>
        /// 黑色星星（感应）
        /// </summary>
        private static Image collect_Black_Hover_Image;

        /// <summary>
        /// 黑色星星（感应）
        /// </summary>
        public static Image Collect_Black_Hover_Image
        {
            get
            {
                // Frame 3 of collect_icon.png.
                if (collect_Black_Hover_Image == null) collect_Black_Hover_Image = GetImageIcon(ImageType.Collect, 3);
                return collect_Black_Hover_Image;
            }
        }

        /// <summary>
        /// 红色星星（感应）
        /// </summary>
        private static Image collect_Red_Hover_Image;

        /// <summary>
        /// 红色星星（感应）
        /// </summary>
        public static Image Collect_Red_Hover_Image
        {
            get
            {
                // Frame 5 of collect_icon.png: columns 5h to 6h−1.
                if (collect_Red_Hover_Image == null) collect_Red_Hover_Image = GetImageIcon(ImageType.Collect, 5);
                return collect_Red_Hover_Image;
            }
        }

        /// <summary>
        /// 加深红色星星（感应）
        /// </summary>
        private static Image collect_Red_Hover_Deep_Image;

        /// <summary>
        /// 加深红色星星（感应）
        /// </summary>
        public static Image Collect_Red_Hover_Deep_Image
        {
            get
            {
                // Frame 7 of collect_icon.png.
                if (collect_Red_Hover_Deep_Image == null) collect_Red_Hover_Deep_Image = GetImageIcon(ImageType.Collect, 7);
                return collect_Red_Hover_Deep_Image;
            }
        }

         /// <summary>
        /// 红色星星（点击）
        /// </summary>
        private static Image collect_Red_Click_Image;

        /// <summary>
        /// 红色星星（点击）
        /// </summary>
        public static Image Collect_Red_Click_Image
        {
            get
            {
                // Frame 8 of collect_icon.png: columns 8h to 9h−1.
                if (collect_Red_Click_Image == null) collect_Red_Click_Image = GetImageIcon(ImageType.Collect, 8);
                return collect_Red_Click_Image;
            }
        }

        /// <summary>
        /// 白色星星（感应）
        /// </summary>
        private static Image collect_Write_Hover_Image;

        /// <summary>
        /// 白色星星（感应）
        /// </summary>
        public static Image Collect_Write_Hover_Image
        {
            get
            {
                // Frame 9 of collect_icon.png.
                if (collect_Write_Hover_Image == null) collect_Write_Hover_Image = GetImageIcon(ImageType.Collect, 9);
                return collect_Write_Hover_Image;
            }
        }

        /// <summary>
        /// 白色星星（点击）
        /// </summary>
        private static Image collect_Write_Click_Image;

        /// <summary>
        /// 白色星星（点击）
        /// </summary>
        public static Image Collect_Write_Click_Image
        {
            get
            {
                // Frame 10 of collect_icon.png, the highest index read from this sheet, so the
                // sheet needs at least 11 whole frames (width at least 11h).
                if (collect_Write_Click_Image == null) collect_Write_Click_Image = GetImageIcon(ImageType.Collect, 10);
                return collect_Write_Click_Image;
            }
        }
        #endregion

        #region 板块和行情编辑界面编辑
        /// <summary>
        /// 编辑黑色（正常）
        /// </summary>
        private static Image edit_Black_Normal_Image;

        /// <summary>
        /// 编辑黑色（正常）
        /// </summary>
        public static Image Edit_Black_Normal_Image
        {
            get
            {
                // Frame 0 of edit_icon.png.
                if (edit_Black_Normal_Image == null) edit_Black_Normal_Image = GetImageIcon(ImageType.EditImage, 0);
                return edit_Black_Normal_Image;
            }
        }

         /// <summary>
        /// 编辑黑色（感应）
        /// </summary>
        private static Image edit_Black_Hover_Image;

        /// <summary>
        /// 编辑黑色（感应）
        /// </summary>
        public static Image Edit_Black_Hover_Image
        {
            get
            {
                // Frame 3 of edit_icon.png: columns 3h to 4h−1.
                if (edit_Black_Hover_Image == null) edit_Black_Hover_Image = GetImageIcon(ImageType.EditImage, 3);
                return edit_Black_Hover_Image;
            }
        }

        /// <summary>
        /// 编辑白色（正常）
        /// </summary>
        private static Image edit_Write_Noaml_Image;

        /// <summary>
        /// 编辑白色（正常）
        /// </summary>
        public static Image Edit_Write_Noaml_Image
        {
            get
            {
                // Frame 2 of edit_icon.png, which sits before the black hover frame at index 3.
                if (edit_Write_Noaml_Image == null) edit_Write_Noaml_Image = GetImageIcon(ImageType.EditImage, 2);
                return edit_Write_Noaml_Image;
            }
        }

        /// <summary>
        /// 编辑白色（感应）
        /// </summary>
        private static Image edit_Write_Hover_Image;

        /// <summary>
        /// 编辑白色（感应）
        /// </summary>
        public static Image Edit_Write_Hover_Image
        {
            get
            {
                // Frame 5 of edit_icon.png.
                if (edit_Write_Hover_Image == null) edit_Write_Hover_Image = GetImageIcon(ImageType.EditImage, 5);
                return edit_Write_Hover_Image;
            }
        }

        /// <summary>
        /// 编辑白色（点击）
        /// </summary>
        private static Image edit_Write_Click_Image;

        /// <summary>
        /// 编辑白色（点击）
        /// </summary>
        public static Image Edit_Write_Click_Image
        {
            get
            {
                // Frame 6 of edit_icon.png, so the sheet needs at least seven whole frames.
                if (edit_Write_Click_Image == null) edit_Write_Click_Image = GetImageIcon(ImageType.EditImage, 6);
                return edit_Write_Click_Image;
            }
        }
        #endregion

        #region 板块和行情编辑界面筛选

        /// <summary>
        /// 筛选黑色（正常）
        /// </summary>
        private static Image filter_Black_Normal_Image;

        /// <summary>
        /// 筛选黑色（正常）
        /// </summary>
        public static Image Filter_Black_Normal_Image
        {
            get
            {
                // Frame 0 of filter_icon.png, selected through ImageType.FileterImage as spelled.
                if (filter_Black_Normal_Image == null) filter_Black_Normal_Image = GetImageIcon(ImageType.FileterImage, 0);
                return filter_Black_Normal_Image;
            }
        }

        /// <summary>
        /// 筛选红色（正常）
        /// </summary>
        private static Image filter_Red_Normal_Image;

        /// <summary>
        /// 筛选红色（正常）
        /// </summary>
        public static Image Filter_Red_Normal_Image
        {
            get
            {
                // Frame 1 of filter_icon.png.
                if (filter_Red_Normal_Image == null) filter_Red_Normal_Image = GetImageIcon(ImageType.FileterImage, 1);
                return filter_Red_Normal_Image;
            }
        }

        /// <summary>
        /// 筛选白色（正常）
        /// </summary>
        private static Image filter_Write_Normal_Image;

        /// <summary>
        /// 筛选白色（正常）
        /// </summary>
        public static Image Filter_Write_Normal_Image
        {
            get
            {
                // Frame 2 of filter_icon.png.
                if (filter_Write_Normal_Image == null) filter_Write_Normal_Image = GetImageIcon(ImageType.FileterImage, 2);
                return filter_Write_Normal_Image;
            }
        }

         /// <summary>
        /// 筛选黑色（感应）
        /// </summary>
        private static Image filter_Black_Hover_Image;

        /// <summary>
        /// 筛选黑色（感应）
        /// </summary>
        public static Image Filter_Black_Hover_Image
        {
            get
            {
                // Frame 4 of filter_icon.png, placed after the disabled frame at index 3.
                if (filter_Black_Hover_Image == null) filter_Black_Hover_Image = GetImageIcon(ImageType.FileterImage, 4);
                return filter_Black_Hover_Image;
            }
        }

        /// <summary>
        /// 筛选灰色（正常）
        /// </summary>
        private static Image filter_Normal_Disble_Image;

        /// <summary>
        /// 筛选灰色（正常）
        /// </summary>
        public static Image Filter_Normal_Disble_Image
        {
            get
            {
                // Frame 3 of filter_icon.png.
                if (filter_Normal_Disble_Image == null) filter_Normal_Disble_Image = GetImageIcon(ImageType.FileterImage, 3);
                return filter_Normal_Disble_Image;
            }
        }

        /// <summary>
        /// 筛选红色（感应）
        /// </summary>
        private static Image filter_Red_Hover_Image;

        /// <summary>
        /// 筛选红色（感应）
        /// </summary>
        public static Image Filter_Red_Hover_Image
        {
            get
            {
                // Frame 6 of filter_icon.png.
                if (filter_Red_Hover_Image == null) filter_Red_Hover_Image = GetImageIcon(ImageType.FileterImage, 6);
                return filter_Red_Hover_Image;
            }
        }

        /// <summary>
        /// 筛选灰色（感应）
        /// </summary>
        private static Image filter_Hover_Disble_Image;

        /// <summary>
        /// 筛选灰色（感应）
        /// </summary>
        public static Image Filter_Hover_Disble_Image
        {
            get
            {
                // Frame 8 of filter_icon.png.
                if (filter_Hover_Disble_Image == null) filter_Hover_Disble_Image = GetImageIcon(ImageType.FileterImage, 8);
                return filter_Hover_Disble_Image;
            }
        }

        /// <summary>
        /// 筛选加深的红色（感应）
        /// </summary>
        private static Image filter_Red_Hover_Deep_Image;

        /// <summary>
        /// 筛选加深的红色（感应）
        /// </summary>
        public static Image Filter_Red_Hover_Deep_Image
        {
            get
            {
                // Frame 9 of filter_icon.png.
                if (filter_Red_Hover_Deep_Image == null) filter_Red_Hover_Deep_Image = GetImageIcon(ImageType.FileterImage, 9);
                return filter_Red_Hover_Deep_Image;
            }
        }

        /// <summary>
        /// 筛选红色（点击）
        /// </summary>
        private static Image filter_Red_Click_Image;

        /// <summary>
        /// 筛选红色（点击）
        /// </summary>
        public static Image Filter_Red_Click_Image
        {
            get
            {
                // Frame 10 of filter_icon.png.
                if (filter_Red_Click_Image == null) filter_Red_Click_Image = GetImageIcon(ImageType.FileterImage, 10);
                return filter_Red_Click_Image;
            }
        }

        /// <summary>
        /// 筛选白色（感应）
        /// </summary>
        private static Image filter_Write_Hover_Image;

        /// <summary>
        /// 筛选白色（感应）
        /// </summary>
        public static Image Filter_Write_Hover_Image
        {
            get
            {
                // Frame 11 of filter_icon.png.
                if (filter_Write_Hover_Image == null) filter_Write_Hover_Image = GetImageIcon(ImageType.FileterImage, 11);
                return filter_Write_Hover_Image;
            }
        }

        /// <summary>
        /// 筛选白色（点击）
        /// </summary>
        private static Image filter_Write_Click_Image;

        /// <summary>
        /// 筛选白色（点击） 
        /// </summary>
        public static Image Filter_Write_Click_Image
        {
            get
            {
                // Frame 12 of filter_icon.png.
                if (filter_Write_Click_Image == null) filter_Write_Click_Image = GetImageIcon(ImageType.FileterImage, 12);
                return filter_Write_Click_Image;
            }
        }

        /// <summary>
        /// 筛选灰色（点击）
        /// </summary>
        private static Image filter_Click_Disble_Image;

        /// <summary>
        /// 筛选灰色（点击）
        /// </summary>
        public static Image Filter_Click_Disble_Image
        {
            get
            {
                // Frame 13 of filter_icon.png, so the sheet needs at least 14 whole frames. With a
                // 16-pixel-high sheet this copies columns 208–223 and needs a width of at least
                // 224.
                if (filter_Click_Disble_Image == null) filter_Click_Disble_Image = GetImageIcon(ImageType.FileterImage, 13);
                return filter_Click_Disble_Image;
            }
        }

        #endregion

        #region 详情
        /// <summary>
        /// 详情（正常）
        /// </summary>
        private static Image details_Normal_Image;

        /// <summary>
        /// 详情（正常）
        /// </summary>
        public static Image Details_Normal_Image
        {
            get
            {
                // Frame 0 of btn_deail.png.
                if (details_Normal_Image == null) details_Normal_Image = GetImageIcon(ImageType.DetailsImage, 0);
                return details_Normal_Image;
            }
        }

        /// <summary>
        /// 详情（点击）
        /// </summary>
        private static Image details_Click_Image;

        /// <summary>
        /// 详情（点击）
        /// </summary>
        public static Image Details_Click_Image
        {
            get
            {
                // Frame 1 of btn_deail.png, the click state, which sits before the hover frame.
                if (details_Click_Image == null) details_Click_Image = GetImageIcon(ImageType.DetailsImage, 1);
                return details_Click_Image;
            }
        }

        /// <summary>
        /// 详情（感应）
        /// </summary>
        private static Image details_Over_Iamge;

        /// <summary>
        /// 详情（感应）
        /// </summary>
        public static Image Details_Over_Iamge
        {
            get
            {
                // Frame 2 of btn_deail.png.
                if (details_Over_Iamge == null) details_Over_Iamge = GetImageIcon(ImageType.DetailsImage, 2);
                return details_Over_Iamge;
            }
        } 
        #endregion

        #region 添加
        /// <summary>
        /// 添加（正常）
        /// </summary>
        private static Image add_Normal_Iamge;

        /// <summary>
        /// 添加（正常）
        /// </summary>
        public static Image Add_Normal_Iamge
        {
            get
            {
                // Frame 0 of btn_add.png, with the same normal, click and hover order as the
                // details sheet.
                if (add_Normal_Iamge == null) add_Normal_Iamge = GetImageIcon(ImageType.AddImage, 0);
                return add_Normal_Iamge;
            }
        }

        /// <summary>
        /// 添加（点击）
        /// </summary>
        private static Image add_Click_Image;

        /// <summary>
        /// 添加（点击）
        /// </summary>
        public static Image Add_Click_Image
        {
            get
            {
                // Frame 1 of btn_add.png.
                if (add_Click_Image == null) add_Click_Image = GetImageIcon(ImageType.AddImage, 1);
                return add_Click_Image;
            }
        }

        /// <summary>
        /// 添加（感应）
        /// </summary>
        private static Image add_Over_Image;

        /// <summary>
        /// 添加（感应）
        /// </summary>
        public static Image Add_Over_Image
        {
            get
            {
                // Frame 2 of btn_add.png.
                if (add_Over_Image == null) add_Over_Image = GetImageIcon(ImageType.AddImage, 2);
                return add_Over_Image;
            }
        }
        #endregion 添加

        #region 授权界面授权类型
        /// <summary>
        /// 属于类型（正常）
        /// </summary>
        private static Image tab_Normal_Image;

        /// <summary>
        /// 属于类型（正常）
        /// </summary>
        public static Image Tab_Normal_Image
        {
            get
            {
                // Frame 0 of btn_tab.png.
                if (tab_Normal_Image == null) tab_Normal_Image = GetImageIcon(ImageType.TabImage, 0);
                return tab_Normal_Image;
            }
        }

        /// <summary>
        /// 属于类型（点击）
        /// </summary>
        private static Image tab_Click_Image;

        /// <summary>
        /// 属于类型（点击）
        /// </summary>
        public static Image Tab_Click_Image
        {
            get
            {
                // Frame 1 of btn_tab.png.
                if (tab_Click_Image == null) tab_Click_Image = GetImageIcon(ImageType.TabImage, 1);
                return tab_Click_Image;
            }
        }

        /// <summary>
        /// 属于类型（感应）
        /// </summary>
        private static Image tab_Over_Image;

        /// <summary>
        /// 属于类型（感应）
        /// </summary>
        public static Image Tab_Over_Image
        {
            get
            {
                // Frame 2 of btn_tab.png.
                if (tab_Over_Image == null) tab_Over_Image = GetImageIcon(ImageType.TabImage, 2);
                return tab_Over_Image;
            }
        }

        #endregion 授权界面授权类型

        #region 授权界面属性

        /// <summary>
        /// 授权信息界面上的文件夹属性图片
        /// </summary>
        private static Image floder_Image;

        /// <summary>
        /// 授权信息界面上的文件夹属性图片
        /// </summary>
        public static Image Floder_Image
        {
            get
            {
                // Index 0 yields only the leftmost h×h square of folder.png; any columns beyond
                // the sheet height are never copied.
                if (floder_Image == null) floder_Image = GetImageIcon(ImageType.FloderImage, 0);
                return floder_Image;
            }
        }


        #endregion

        #region 授权界面上删除
        /// <summary>
        /// 删除图片
        /// </summary>
        private static Image delete_Image;

        /// <summary>
        /// 删除图片
        /// </summary>
        public static Image Delete_Image
        {
            get
            {
                // Only the leftmost square of delete.png, with side equal to its height.
                if (delete_Image == null) delete_Image = GetImageIcon(ImageType.DeleteImage, 0);
                return delete_Image;
            }
        }
        #endregion

        #region 授权界面上取消授权
        /// <summary>
        /// 取消授权
        /// </summary>
        private static Image cancelAsc_Image;

        /// <summary>
        /// 取消授权
        /// </summary>
        public static Image CancelAsc_Image
        {
            get
            {
                // Only the leftmost square of cancel_asc.png.
                if (cancelAsc_Image == null) cancelAsc_Image = GetImageIcon(ImageType.CancelImage, 0);
                return cancelAsc_Image;
            }
        }
        #endregion


        #region 模板管理工具栏栏目正常时候的图片
        /// <summary>
        /// 模板管理工具栏栏目正常时候的图片
        /// </summary>
        private static Image add_Catagory_Image = null;

        /// <summary>
        /// 模板管理工具栏栏目正常时候的图片
        /// </summary>
        public static Image Add_Catagory_Image
        {
            get
            {
                // Only the leftmost square of add_normal.png.
                if (add_Catagory_Image == null) add_Catagory_Image = GetImageIcon(ImageType.AddCatagoryImage, 0);

                return add_Catagory_Image;
            }
        }
        #endregion

        #region 模板管理工具栏栏目Selected时候的图片
        /// <summary>
        /// 模板管理工具栏栏目Selected时候的图片
        /// </summary>
        private static Image add_Catagory_Selected_Image = null;

        /// <summary>
        /// 模板管理工具栏栏目Selected时候的图片
        /// </summary>
        public static Image Add_Catagory_Selected_Image
        {
            get
            {
                // Only the leftmost square of add_up.png.
                if (add_Catagory_Selected_Image == null) add_Catagory_Selected_Image = GetImageIcon(ImageType.AddCatagorySelectedImage, 0);

                return add_Catagory_Selected_Image;
            }
        }
        #endregion

        #region 模板管理工具栏栏目中间的动态图片
        /// <summary>
        /// 模板管理工具栏栏目中间的动态图片
        /// </summary>
        private static Image seperate_Image = null;

        /// <summary>
        /// 模板管理工具栏栏目中间的动态图片
        /// </summary>
        public static Image Seperate_Image
        {
            get
            {
                // Only the leftmost square of seperate.png; a sheet narrower than it is tall makes
                // the frame check fail and return null.
                if (seperate_Image == null) seperate_Image = GetImageIcon(ImageType.SeperateImage, 0);

                return seperate_Image;
            }
        }
        #endregion

        #region 地图拖动背景图
        /// <summary>
        /// 地图拖动背景图
        /// </summary>
        private static Image map_Drap_Image = null;

        /// <summary>
        /// 地图拖动背景图
        /// </summary>
        public static Image Map_Drap_Image
        {
            get
            {
                // A tall 12×106 crop from drap_map.png.
                if (map_Drap_Image == null) map_Drap_Image = GetImageIcon(PathUtility.ImagePath + "drap_map.png", new Point(0, 0), new Size(12, 106));
                return map_Drap_Image;
            }
        }

        #endregion

        #region 序时行情与具体个股行情页签背景
        /// <summary>
        /// 选中页签用图片
        /// </summary>
        private static Image tabSelected_Image = null;

        /// <summary>
        /// 选中页签用图片
        /// </summary>
        public static Image TabSelected_Image
        {
            get
            {
                // A 66×21 crop from tab_selected.png.
                if (tabSelected_Image == null) tabSelected_Image = GetImageIcon(PathUtility.ImagePath + "tab_selected.png", new Point(0, 0), new Size(66, 21));
                return tabSelected_Image;
            }
        }

        /// <summary>
        /// 选中页面图片
        /// </summary>
        private static Image sheetSelected_Iamge = null;

        /// <summary>
        /// 选中页面图片
        /// </summary>
        public static Image SheetSelected_Iamge
        {
            get
            {
                // A 73×22 crop from sheet_selected.png.
                if (sheetSelected_Iamge == null) sheetSelected_Iamge = GetImageIcon(PathUtility.ImagePath + "sheet_selected.png", new Point(0, 0), new Size(73, 22));
                return sheetSelected_Iamge;
            }
        }

        /// <summary>
        /// 按钮常规状态
        /// </summary>
        private static Image button_Normal_Image = null;
        /// <summary>
        /// 按钮常规状态
        /// </summary>
        public static Image Button_Normal_Image
        {
            get
            {
                // btn_state.png holds three 60×21 frames at X = 0, 60 and 120. This is the first
                // frame.
                if (button_Normal_Image == null) button_Normal_Image = GetImageIcon(PathUtility.ImagePath + "btn_state.png", new Point(0, 0), new Size(60, 21));

                return button_Normal_Image;

            }
        }

        /// <summary>
        /// 按钮感应状态
        /// </summary>
        private static Image button_Moving_Image = null;
        /// <summary>
        /// 按钮感应状态
        /// </summary>
        public static Image Button_Moving_Image
        {
            get
            {
                // Columns 60–119 of btn_state.png.
                if (button_Moving_Image == null) button_Moving_Image = GetImageIcon(PathUtility.ImagePath + "btn_state.png", new Point(60, 0), new Size(60, 21));

                return button_Moving_Image;

            }
        }

        /// <summary>
        /// 按钮点击状态
        /// </summary>
        private static Image button_Click_Image = null;
        /// <summary>
        /// 按钮点击状态
        /// </summary>
        public static Image Button_Click_Image
        {
            get
            {
                // Columns 120–179 of btn_state.png.
                if (button_Click_Image == null) button_Click_Image = GetImageIcon(PathUtility.ImagePath + "btn_state.png", new Point(120, 0), new Size(60, 21));

                return button_Click_Image;

            }
        }

        #endregion 序时行情及具体个股行情窗口上的图片

        /// <summary>
        /// 公共左侧箭头图片
        /// </summary>
        private static Image left_Arrow_Image = null;

        /// <summary>
        /// 公共左侧箭头图片
        /// </summary>
        public static Image Left_Arrow_Image
        {
            get
            {
                // Only the leftmost square of left.png, with side equal to its height.
                if (left_Arrow_Image == null) left_Arrow_Image = GetImageIcon(ImageType.Left_Arrow_Image, 0);
                return left_Arrow_Image;
            }
        }

        /// <summary>
        /// 公共右侧箭头图片
        /// </summary>
        private static Image right_Arrow_Image = null;

        /// <summary>
        /// 公共右侧箭头图片
        /// </summary>
        public static Image Right_Arrow_Image
        {
            get
            {
                // Only the leftmost square of right.png.
                if (right_Arrow_Image == null) right_Arrow_Image = GetImageIcon(ImageType.Right_Arrow_Image, 0);
                return right_Arrow_Image;
            }
        }

        #region 搜索图片
        /// <summary>
        /// 搜索图片
        /// </summary>
        private static Image search_Nomal_Image = null;


        /// <summary>
        /// 搜索图片
        /// </summary>
        public static Image Search_Nomal_Image
        {
            get
            {
                // Only the leftmost square of search.png.
                if (search_Nomal_Image == null) search_Nomal_Image = GetImageIcon(ImageType.Search_Image, 0);
                return search_Nomal_Image;
            }
        } 
        #endregion

        #region 公共复选框
        /// <summary>
        /// 公共CheckBox图片
        /// </summary>
        private static Image checkBox_Image = null;

        /// <summary>
        /// 公共CheckBox图片
        /// </summary>
        public static Image CheckBox_Image
        {
            get
            {
                // Frame 0 of common_checkbox.png, in the order unchecked, unchecked hover,
                // checked, checked hover, half, half hover.
                if (checkBox_Image == null) checkBox_Image = GetImageIcon(ImageType.CommonCheckBoxImage, 0);
                return checkBox_Image;
            }
        }

        /// <summary>
        /// 公共CheckBox图片感应
        /// </summary>
        private static Image checkBox_Image_Hover = null;

        /// <summary>
        /// 公共CheckBox图片感应
        /// </summary>
        public static Image CheckBox_Image_Hover
        {
            get
            {
                // Frame 1 of common_checkbox.png.
                if (checkBox_Image_Hover == null) checkBox_Image_Hover = GetImageIcon(ImageType.CommonCheckBoxImage, 1);
                return checkBox_Image_Hover;
            }
        }

        /// <summary>
        /// 选中的公共CheckBox图片
        /// </summary>
        private static Image checkBox_Checked_Image = null;

        /// <summary>
        /// 选中的公共CheckBox图片
        /// </summary>
        public static Image CheckBox_Checked_Image
        {
            get
            {
                // Frame 2 of common_checkbox.png.
                if (checkBox_Checked_Image == null) checkBox_Checked_Image = GetImageIcon(ImageType.CommonCheckBoxImage, 2);
                return checkBox_Checked_Image;
            }
        }

        /// <summary>
        /// 选中的公共CheckBox图片感应
        /// </summary>
        private static Image checkBox_Checked_Image_Hover = null;

        /// <summary>
        /// 选中的公共CheckBox图片感应
        /// </summary>
        public static Image CheckBox_Checked_Image_Hover
        {
            get
            {
                // Frame 3 of common_checkbox.png.
                if (checkBox_Checked_Image_Hover == null) checkBox_Checked_Image_Hover = GetImageIcon(ImageType.CommonCheckBoxImage, 3);
                return checkBox_Checked_Image_Hover;
            }
        }

        /// <summary>
        /// 半选中的公共CheckBox图片
        /// </summary>
        private static Image checkBox_Half_Image = null;

        /// <summary>
        /// 半选中的公共CheckBox图片
        /// </summary>
        public static Image CheckBox_Half_Image
        {
            get
            {
                // Frame 4 of common_checkbox.png.
                if (checkBox_Half_Image == null) checkBox_Half_Image = GetImageIcon(ImageType.CommonCheckBoxImage, 4);
                return checkBox_Half_Image;
            }
        }

        /// <summary>
        /// 半选中的公共CheckBox图片感应
        /// </summary>
        private static Image checkBox_Half_Image_Hover = null;

        /// <summary>
        /// 半选中的公共CheckBox图片感应
        /// </summary>
        public static Image CheckBox_Half_Image_Hover
        {
            get
            {
                // Frame 5 of common_checkbox.png, so the sheet needs at least six whole frames.
                if (checkBox_Half_Image_Hover == null) checkBox_Half_Image_Hover = GetImageIcon(ImageType.CommonCheckBoxImage, 5);
                return checkBox_Half_Image_Hover;
            }
        }
        #endregion

        #region 拖拽界面图片

        /// <summary>
        /// 小复选框未选中状态图片
        /// </summary>
        private static Image button_CheckBox_UnChecked_Image = null;
        /// <summary>
        /// 小复选框未选中状态图片
        /// </summary>
        public static Image Button_CheckBox_UnChecked_Image
        {
            get
            {
                // checkbox2.png holds two 14×14 frames. This is the first frame, columns 0–13; it
                // is a different file from checkbox.png used by the tree checkbox images.
                if (button_CheckBox_UnChecked_Image == null) button_CheckBox_UnChecked_Image = GetImageIcon(PathUtility.ImagePath + "checkbox2.png", new Point(0, 0), new Size(14, 14));

                return button_CheckBox_UnChecked_Image;
            }
        }

        /// <summary>
        /// 小复选框选中状态图片
        /// </summary>
        private static Image button_CheckBox_Checked_Image = null;
        /// <summary>
        /// 小复选框选中状态图片
        /// </summary>
        public static Image Button_CheckBox_Checked_Image
        {
            get
            {
                // Columns 14–27 of checkbox2.png.
                if (button_CheckBox_Checked_Image == null) button_CheckBox_Checked_Image = GetImageIcon(PathUtility.ImagePath + "checkbox2.png", new Point(14, 0), new Size(14, 14));

                return button_CheckBox_Checked_Image;
            }
        }

        #endregion

        #region 树型栏目中的三个按钮
        /// <summary>
        /// 树型栏目中添加按钮常规状态
        /// </summary>
        private static Image tree_Add_Nomal_Image;

        /// <summary>
        /// 树型栏目中添加按钮常规状态
        /// </summary>
        public static Image Tree_Add_Nomal_Image
        {
            get
            {
                // tree_add.png holds three 15×15 frames: normal at X = 0, focus at 15 and clicked
                // at 30. tree_edit.png and tree_delete.png use the same layout.
                if (tree_Add_Nomal_Image == null) tree_Add_Nomal_Image = GetImageIcon(PathUtility.ImagePath + "tree_add.png", new Point(0, 0), new Size(15, 15));
                return tree_Add_Nomal_Image;
            }
        }

        /// <summary>
        /// 树型栏目中编辑按钮常规状态
        /// </summary>
        private static Image tree_Edit_Nomal_Image;

        /// <summary>
        /// 树型栏目中编辑按钮常规状态
        /// </summary>
        public static Image Tree_Edit_Nomal_Image
        {
            get
            {
                // Frame at X = 0 of tree_edit.png.
                if (tree_Edit_Nomal_Image == null) tree_Edit_Nomal_Image = GetImageIcon(PathUtility.ImagePath + "tree_edit.png", new Point(0, 0), new Size(15, 15));
                return tree_Edit_Nomal_Image;
            }
        }

        /// <summary>
        /// 树型栏目中删除按钮常规状态
        /// </summary>
        private static Image tree_Delete_Nomal_Image;

        /// <summary>
        /// 树型栏目中删除按钮常规状态
        /// </summary>
        public static Image Tree_Delete_Nomal_Image
        {
            get
            {
                // Frame at X = 0 of tree_delete.png.
                if (tree_Delete_Nomal_Image == null) tree_Delete_Nomal_Image = GetImageIcon(PathUtility.ImagePath + "tree_delete.png", new Point(0, 0), new Size(15, 15));
                return tree_Delete_Nomal_Image;
            }
        }

        /// <summary>
        /// 树型栏目中添加按钮感应状态
        /// </summary>
        private static Image tree_Add_Focus_Image;

        /// <summary>
        /// 树型栏目中添加按钮感应状态
        /// </summary>
        public static Image Tree_Add_Focus_Image
        {
            get
            {
                // Columns 15–29 of tree_add.png.
                if (tree_Add_Focus_Image == null) tree_Add_Focus_Image = GetImageIcon(PathUtility.ImagePath + "tree_add.png", new Point(15, 0), new Size(15, 15));
                return tree_Add_Focus_Image;
            }
        }

        /// <summary>
        /// 树型栏目中编辑按钮感应状态
        /// </summary>
        private static Image tree_Edit_Focus_Image;

        /// <summary>
        /// 树型栏目中编辑按钮感应状态
        /// </summary>
        public static Image Tree_Edit_Focus_Image
        {
            get
            {
                // Columns 15–29 of tree_edit.png.
                if (tree_Edit_Focus_Image == null) tree_Edit_Focus_Image = GetImageIcon(PathUtility.ImagePath + "tree_edit.png", new Point(15, 0), new Size(15, 15));
                return tree_Edit_Focus_Image;
            }
        }

        /// <summary>
        /// 树型栏目中删除按钮感应状态
        /// </summary>
        private static Image tree_Delete_Focus_Image;

        /// <summary>
        /// 树型栏目中删除按钮感应状态
        /// </summary>
        public static Image Tree_Delete_Focus_Image
        {
            get
            {
                // Columns 15–29 of tree_delete.png.
                if (tree_Delete_Focus_Image == null) tree_Delete_Focus_Image = GetImageIcon(PathUtility.ImagePath + "tree_delete.png", new Point(15, 0), new Size(15, 15));
                return tree_Delete_Focus_Image;
            }
        }

        /// <summary>
        /// 树型栏目中添加按钮点击状态
        /// </summary>
        private static Image tree_Add_Clicked_Image;

        /// <summary>
        /// 树型栏目中添加按钮点击状态
        /// </summary>
        public static Image Tree_Add_Clicked_Image
        {
            get
            {
                // Columns 30–44 of tree_add.png.
                if (tree_Add_Clicked_Image == null) tree_Add_Clicked_Image = GetImageIcon(PathUtility.ImagePath + "tree_add.png", new Point(30, 0), new Size(15, 15));
                return tree_Add_Clicked_Image;
            }
        }

        /// <summary>
        /// 树型栏目中编辑按钮点击状态
        /// </summary>
        private static Image tree_Edit_Clicked_Image;

        /// <summary>
        /// 树型栏目中编辑按钮点击状态
        /// </summary>
        public static Image Tree_Edit_Clicked_Image
        {
            get
            {
                // Columns 30–44 of tree_edit.png.
                if (tree_Edit_Clicked_Image == null) tree_Edit_Clicked_Image = GetImageIcon(PathUtility.ImagePath + "tree_edit.png", new Point(30, 0), new Size(15, 15));
                return tree_Edit_Clicked_Image;
            }
        }

        /// <summary>
        /// 树型栏目中删除按钮点击状态
        /// </summary>
        private static Image tree_Delete_Clicked_Image;

        /// <summary>
        /// 树型栏目中删除按钮点击状态
        /// </summary>
        public static Image Tree_Delete_Clicked_Image
        {
            get
            {
                // Columns 30–44 of tree_delete.png.
                if (tree_Delete_Clicked_Image == null) tree_Delete_Clicked_Image = GetImageIcon(PathUtility.ImagePath + "tree_delete.png", new Point(30, 0), new Size(15, 15));
                return tree_Delete_Clicked_Image;
            }
        }
        #endregion

        #region 公共窗体顶部工具栏按钮

        /// <summary>
        /// 公用的大的选择框常规状态
        /// </summary>
        private static Image big_Combox_Image;

        /// <summary>
        /// 公用的大的选择框常规状态
        /// </summary>
        public static Image Big_Combox_Image
        {
            get
            {
                // big_combox.png holds two 210×22 frames. This is the first frame, columns 0–209,
                // the widest sprite frame in this group.
                if (big_Combox_Image == null) big_Combox_Image = GetImageIcon(PathUtility.ImagePath + "big_combox.png", new Point(0, 0), new Size(210, 22));
                return big_Combox_Image;
            }
        }

        /// <summary>
        /// 公用的大的选择框点击状态
        /// </summary>
        private static Image big_Combox_Click_Image;

        /// <summary>
        /// 公用的大的选择框点击状态
        /// </summary>
        public static Image Big_Combox_Click_Image
        {
            get
            {
                // Columns 210–419 of big_combox.png.
                if (big_Combox_Click_Image == null) big_Combox_Click_Image = GetImageIcon(PathUtility.ImagePath + "big_combox.png", new Point(210, 0), new Size(210, 22));
                return big_Combox_Click_Image;
            }
        }

        /// <summary>
        /// 公用的窗体置顶按钮常规状态
        /// </summary>
        private static Image updown_Image;

        /// <summary>
        /// 公用的窗体置顶按钮常规状态
        /// </summary>
        public static Image Updown_Image
        {
            get
            {
                // btn_updown.png holds two 15×15 frames, normal and click. This is the first
                // frame.
                if (updown_Image == null) updown_Image = GetImageIcon(PathUtility.ImagePath + "btn_updown.png", new Point(0, 0), new Size(15, 15));
                return updown_Image;
            }
        }

        /// <summary>
        /// 公用的窗体置顶按钮点击状态
        /// </summary>
        private static Image updown_Click_Image;

        /// <summary>
        /// 公用的窗体置顶按钮点击状态
        /// </summary>
        public static Image Updown_Click_Image
        {
            get
            {
                // Columns 15–29 of btn_updown.png.
                if (updown_Click_Image == null) updown_Click_Image = GetImageIcon(PathUtility.ImagePath + "btn_updown.png", new Point(15, 0), new Size(15, 15));
                return updown_Click_Image;
            }
        }

        /// <summary>
        /// 公用的窗体缩放按钮常规状态
        /// </summary>
        private static Image leftright_Image;

        /// <summary>
        /// 公用的窗体缩放按钮常规状态
        /// </summary>
        public static Image Leftright_Image
        {
            get
            {
                // btn_leftright.png, with the same two-frame 15×15 layout.
                if (leftright_Image == null) leftright_Image = GetImageIcon(PathUtility.ImagePath + "btn_leftright.png", new Point(0, 0), new Size(15, 15));
                return leftright_Image;
            }
        }

        /// <summary>
        /// 公用的窗体缩放按钮点击状态
        /// </summary>
        private static Image leftright_Click_Image;

        /// <summary>
        /// 公用的窗体缩放按钮点击状态
        /// </summary>
        public static Image Leftright_Click_Image
        {
            get
            {
                // Columns 15–29 of btn_leftright.png.
                if (leftright_Click_Image == null) leftright_Click_Image = GetImageIcon(PathUtility.ImagePath + "btn_leftright.png", new Point(15, 0), new Size(15, 15));
                return leftright_Click_Image;
            }
        }

        /// <summary>
        /// 公用的窗体最大化按钮常规图片
        /// </summary>
        private static Image max_Image;

        /// <summary>
        /// 公用的窗体最大化按钮常规图片
        /// </summary>
        public static Image Max_Image
        {
            get
            {
                // btn_max.png, with two 15×15 frames.
                if (max_Image == null) max_Image = GetImageIcon(PathUtility.ImagePath + "btn_max.png", new Point(0, 0), new Size(15, 15));
                return max_Image;
            }
        }

        /// <summary>
        /// 公用窗体最大化按钮点击图片
        /// </summary>
        private static Image max_Click_Image;

        /// <summary>
        /// 公用窗体最大化按钮点击图片
        /// </summary>
        public static Image Max_Click_Image
        {
            get
            {
                // Columns 15–29 of btn_max.png.
                if (max_Click_Image == null) max_Click_Image = GetImageIcon(PathUtility.ImagePath + "btn_max.png", new Point(15, 0), new Size(15, 15));
                return max_Click_Image;
            }
        }

        /// <summary>
        /// 公用的窗体恢复按钮常规图片
        /// </summary>
        private static Image restore_Image;

        /// <summary>
        /// 公用的窗体恢复按钮常规图片
        /// </summary>
        public static Image Restore_Image
        {
            get
            {
                // btn_restore.png, with two 15×15 frames.
                if (restore_Image == null) restore_Image = GetImageIcon(PathUtility.ImagePath + "btn_restore.png", new Point(0, 0), new Size(15, 15));
                return restore_Image;
            }
        }

        /// <summary>
        /// 公用窗体恢复按钮点击图片
        /// </summary>
        private static Image restore_Click_Image;

        /// <summary>
        /// 公用窗体恢复按钮点击图片
        /// </summary>
        public static Image Restore_Click_Image
        {
            get
            {
                // Columns 15–29 of btn_restore.png.
                if (restore_Click_Image == null) restore_Click_Image = GetImageIcon(PathUtility.ImagePath + "btn_restore.png", new Point(15, 0), new Size(15, 15));
                return restore_Click_Image;
            }
        }

        /// <summary>
        /// 公共窗体关闭按钮图片
        /// </summary>
        private static Image close_Image;

        /// <summary>
        /// 公共窗体关闭按钮图片
        /// </summary>
        public static Image Close_Image
        {
            get
            {
                // close.png, with two 15×15 frames.
                if (close_Image == null) close_Image = GetImageIcon(PathUtility.ImagePath + "close.png", new Point(0, 0), new Size(15, 15));
                return close_Image;
            }
        }

        /// <summary>
        /// 公共窗体关闭按钮点击图片
        /// </summary>
        private static Image close_Click_Image;

        /// <summary>
        /// 公共窗体关闭按钮点击图片
        /// </summary>
        public static Image Close_Click_Image
        {
            get
            {
                // Columns 15–29 of close.png.
                if (close_Click_Image == null) close_Click_Image = GetImageIcon(PathUtility.ImagePath + "close.png", new Point(15, 0), new Size(15, 15));
                return close_Click_Image;
            }
        }
        #endregion

        #region 图表界面右侧拖拽图标

        /// <summary>
        /// (图表页面右侧的拖拽图标常规图片)显示指标区域用图片
        /// </summary>
        private static Image show_Expand_Image;

        /// <summary>
        /// (图表页面右侧的拖拽图标常规图片)显示指标区域用图片
        /// </summary>
        public static Image Show_Expand_Image
        {
            get
            {
                // drap_arrow.png holds three 14×15 frames at X = 0, 14 and 28. Each frame is one
                // pixel taller than it is wide.
                if (show_Expand_Image == null) show_Expand_Image = GetImageIcon(PathUtility.ImagePath + "drap_arrow.png", new Point(0, 0), new Size(14, 15));
                return show_Expand_Image;
            }
        }

        /// <summary>
        /// (图表页面右侧的拖拽图标感应图片)显示指标区域用图片
        /// </summary>
        private static Image show_Expand_Image_Hover;

        /// <summary>
        /// (图表页面右侧的拖拽图标感应图片)显示指标区域用图片
        /// </summary>
        public static Image Show_Expand_Image_Hover
        {
            get
            {
                // Columns 14–27 of drap_arrow.png.
                if (show_Expand_Image_Hover == null) show_Expand_Image_Hover = GetImageIcon(PathUtility.ImagePath + "drap_arrow.png", new Point(14, 0), new Size(14, 15));
                return show_Expand_Image_Hover;
            }
        }

        /// <summary>
        /// (图表页面右侧的拖拽图标点击图片)显示指标区域用图片
        /// </summary>
        private static Image show_Expand_Click_Image;

        /// <summary>
        /// (图表页面右侧的拖拽图标点击图片)显示指标区域用图片
        /// </summary>
        public static Image Show_Expand_Click_Image
        {
            get
            {
                // Columns 28–41 of drap_arrow.png.
                if (show_Expand_Click_Image == null) show_Expand_Click_Image = GetImageIcon(PathUtility.ImagePath + "drap_arrow.png", new Point(28, 0), new Size(14, 15));
                return show_Expand_Click_Image;
            }
        }

        #endregion

        #region 图表页右侧指标板块图标按钮
        /// <summary>
        /// 展开和收起图片
        /// </summary>
        private static Image sexpand_Image;

        /// <summary>
        /// 展开和收起图片
        /// </summary>
        public static Image Expand_Image
        {
            get
            {
                // The first 10×10 frame of expand_arrow.png, held in the field sexpand_Image.
                if (sexpand_Image == null) sexpand_Image = GetImageIcon(PathUtility.ImagePath + "expand_arrow.png", new Point(0, 0), new Size(10, 10));
                return sexpand_Image;
            }
        }

        /// <summary>
        /// 展开和收起图片感应
        /// </summary>
        private static Image expand_Image_Hover;

        /// <summary>
        /// 展开和收起图片感应
        /// </summary>
        public static Image Expand_Image_Hover
        {
            get
            {
                // Columns 10–19 of expand_arrow.png.
                if (expand_Image_Hover == null) expand_Image_Hover = GetImageIcon(PathUtility.ImagePath + "expand_arrow.png", new Point(10, 0), new Size(10, 10));
                return expand_Image_Hover;
            }
        }

        /// <summary>
        /// 图表页面收缩图标展开后收起图片
        /// </summary>
        private static Image show_Collect_Image;

        /// <summary>
        /// 图表页面收缩图标展开后收起图片
        /// </summary>
        public static Image Show_Collect_Image
        {
            get
            {
                // drap_arrow_up.png holds two 10×10 frames. This is the first.
                if (show_Collect_Image == null) show_Collect_Image = GetImageIcon(PathUtility.ImagePath + "drap_arrow_up.png", new Point(0, 0), new Size(10, 10));
                return show_Collect_Image;
            }
        }

        /// <summary>
        /// 图表页面收缩图标展开后收起图片感应
        /// </summary>
        private static Image show_Collect_Click_Image;

        /// <summary>
        /// 图表页面收缩图标展开后收起图片感应
        /// </summary>
        public static Image Show_Collect_Click_Image
        {
            get
            {
                // Columns 10–19 of drap_arrow_up.png.
                if (show_Collect_Click_Image == null) show_Collect_Click_Image = GetImageIcon(PathUtility.ImagePath + "drap_arrow_up.png", new Point(10, 0), new Size(10, 10));
                return show_Collect_Click_Image;
            }
        }

        /// <summary>
        /// 公共拖拽按钮常规
        /// </summary>
        private static Image drap_Needle_Image;
        /// <summary>
        /// 公共拖拽按钮常规
        /// </summary>
        public static Image Drap_Needle_Image
        {
            get
            {
                // drap_needle.png holds three tall 20×108 frames at X = 0, 20 and 40.
                if (drap_Needle_Image == null) drap_Needle_Image = GetImageIcon(PathUtility.ImagePath + "drap_needle.png", new Point(0, 0), new Size(20, 108));
                return drap_Needle_Image;
            }
        }

        /// <summary>
        /// 公共拖拽按钮感应
        /// </summary>
        private static Image drap_Needle_Hover_Image;
        /// <summary>
        /// 公共拖拽按钮感应
        /// </summary>
        public static Image Drap_Needle_Hover_Image
        {
            get
            {
                // Columns 20–39 of drap_needle.png.
                if (drap_Needle_Hover_Image == null) drap_Needle_Hover_Image = GetImageIcon(PathUtility.ImagePath + "drap_needle.png", new Point(20, 0), new Size(20, 108));
                return drap_Needle_Hover_Image;
            }
        }

        /// <summary>
        /// 公共拖拽按钮点击
        /// </summary>
        private static Image drap_Needle_Click_Image;
        /// <summary>
        /// 公共拖拽按钮点击
        /// </summary>
        public static Image Drap_Needle_Click_Image
        {
            get
            {
                // Columns 40–59 of drap_needle.png.
                if (drap_Needle_Click_Image == null) drap_Needle_Click_Image = GetImageIcon(PathUtility.ImagePath + "drap_needle.png", new Point(40, 0), new Size(20, 108));
                return drap_Needle_Click_Image;
            }
        }

        #endregion

        #region 公式界面图标

        /// <summary>
        /// 帮助常规图片
        /// </summary>
        private static Image express_Image;

        /// <summary>
        /// 帮助常规图片
        /// </summary>
        public static Image Express_Image
        {
            get
            {
                // express_help.png holds three 18×18 frames at X = 0, 18 and 36.
                if (express_Image == null) express_Image = GetImageIcon(PathUtility.ImagePath + "express_help.png", new Point(0, 0), new Size(18, 18));
                return express_Image;
            }
        }

        /// <summary>
        /// 帮助感应图片
        /// </summary>
        private static Image express_Hover_Image;

        /// <summary>
        /// 帮助图片
        /// </summary>
        public static Image Express_Hover_Image
        {
            get
            {
                // Columns 18–35 of express_help.png.
                if (express_Hover_Image == null) express_Hover_Image = GetImageIcon(PathUtility.ImagePath + "express_help.png", new Point(18, 0), new Size(18, 18));
                return express_Hover_Image;
            }
        }

        /// <summary>
        /// 帮助点击图片
        /// </summary>
        private static Image express_Click_Image;

        /// <summary>
        /// 帮助点击图片
        /// </summary>
        public static Image Express_Click_Image
        {
            get
            {
                // Columns 36–53 of express_help.png.
                if (express_Click_Image == null) express_Click_Image = GetImageIcon(PathUtility.ImagePath + "express_help.png", new Point(36, 0), new Size(18, 18));

                return express_Click_Image;
            }
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        private static Image insert_Image;
        /// <summary>
        /// 插入图片
        /// </summary>
        public static Image Insert_Image
        {
            get
            {
                // A single 16×16 crop from insert.png.
                if (insert_Image == null) insert_Image = GetImageIcon(PathUtility.ImagePath + "insert.png", new Point(0, 0), new Size(16, 16));

                return insert_Image;
            }
        }

        /// <summary>
        /// 日历图片图片
        /// </summary>
        private static Image calendar_Image;

        /// <summary>
        /// 日历图片图片
        /// </summary>
        public static Image Calendar_Image
        {
            get
            {
                // A single 15×15 crop from calendar.png.
                if (calendar_Image == null) calendar_Image = GetImageIcon(PathUtility.ImagePath + "calendar.png", new Point(0, 0), new Size(15, 15));

                return calendar_Image;
            }
        }


        /// <summary>
        /// 地图模式下的正常图片
        /// </summary>
        private static Image map_normal_Image;

        /// <summary>
        /// 地图模式下的正常图片
        /// </summary>
        public static Image Map_normal_Image
        {
            get
            {
                // map_close.png holds two 15×15 frames. This is the first.
                if (map_normal_Image == null) map_normal_Image = GetImageIcon(PathUtility.ImagePath + "map_close.png", new Point(0, 0), new Size(15, 15));

                return map_normal_Image;
            }
        }

        /// <summary>
        /// 地图模式下的点击图片
        /// </summary>
        private static Image map_Click_Image;

        /// <summary>
        /// 地图模式下的点击图片
        /// </summary>
        public static Image Map_Click_Image
        {
            get
            {
                // Columns 15–29 of map_close.png.
                if (map_Click_Image == null) map_Click_Image = GetImageIcon(PathUtility.ImagePath + "map_close.png", new Point(15, 0), new Size(15, 15));

                return map_Click_Image;
            }
        }

        /// <summary>
        /// 右键菜单图片
        /// </summary>
        private static Image right_Collect_Image;

        /// <summary>
        /// 右键菜单图片
        /// </summary>
        public static Image Right_Collect_Image
        {
            get
            {
                // A single 16×16 crop from rightCollect.png.
                if (right_Collect_Image == null) right_Collect_Image = GetImageIcon(PathUtility.ImagePath + "rightCollect.png", new Point(0, 0), new Size(16, 16));

                return right_Collect_Image;
            }
        }

        #endregion 公式界面图标

        #region 自定义排序界面标准插入序时行情界面

        #region 标准序时
        /// <summary>
        /// 序时免费正常状态
        /// </summary>
        private static Image se_Normal_Image;

        /// <summary>
        /// 序时免费正常状态
        /// </summary>
        public static Image Se_Normal_Image
        {
            get
            {
                // sequence_normal.png is read in 16×16 frames. The plain states are at X = 0, 16
                // and 32, and the selected states at 64, 80 and 96. This is X = 0.
                if (se_Normal_Image == null) se_Normal_Image = GetImageIcon(PathUtility.ImagePath + "sequence_normal.png", new Point(0, 0), new Size(16, 16));
                return se_Normal_Image;
            }
        }

        /// <summary>
        /// 序时免费感应状态
        /// </summary>
        private static Image se_Hover_Image;

        /// <summary>
        /// 序时免费感应状态
        /// </summary>
        public static Image Se_Hover_Image
        {
            get
            {
                // Columns 16–31 of sequence_normal.png.
                if (se_Hover_Image == null) se_Hover_Image = GetImageIcon(PathUtility.ImagePath + "sequence_normal.png", new Point(16, 0), new Size(16, 16));
                return se_Hover_Image;
            }
        }

        /// <summary>
        /// 序时免费选中状态
        /// </summary>
        private static Image se_Click_Image;

        /// <summary>
        /// 序时免费选中状态
        /// </summary>
        public static Image Se_Click_Image
        {
            get
            {
                // Columns 32–47 of sequence_normal.png.
                if (se_Click_Image == null) se_Click_Image = GetImageIcon(PathUtility.ImagePath + "sequence_normal.png", new Point(32, 0), new Size(16, 16));
                return se_Click_Image;
            }
        }

        /// <summary>
        /// 选择后序时行情正常状态
        /// </summary>
        private static Image seq_Selected_Normal_Image;

        /// <summary>
        /// 选择后序时行情正常状态
        /// </summary>
        public static Image Seq_Selected_Normal_Image
        {
            get
            {
                // Columns 64–79 of sequence_normal.png; the selected group starts at X = 64, not
                // right after the click frame.
                if (seq_Selected_Normal_Image == null) seq_Selected_Normal_Image = GetImageIcon(PathUtility.ImagePath + "sequence_normal.png", new Point(64, 0), new Size(16, 16));
                return seq_Selected_Normal_Image;
            }
        }

        /// <summary>
        /// 选择后序时行情感应状态
        /// </summary>
        private static Image seq_Selected_Hover_Image;

        /// <summary>
        /// 选择后序时行情感应状态
        /// </summary>
        public static Image Seq_Selected_Hover_Image
        {
            get
            {
                // Columns 80–95 of sequence_normal.png.
                if (seq_Selected_Hover_Image == null) seq_Selected_Hover_Image = GetImageIcon(PathUtility.ImagePath + "sequence_normal.png", new Point(80, 0), new Size(16, 16));
                return seq_Selected_Hover_Image;
            }
        }

        /// <summary>
        /// 选择后序时行情点击状态
        /// </summary>
        private static Image seq_Selected_Click_Image;

        /// <summary>
        /// 选择后序时行情点击状态
        /// </summary>
        public static Image Seq_Selected_Click_Image
        {
            get
            {
                // Columns 96–111 of sequence_normal.png, so the file must be at least 112 wide.
                if (seq_Selected_Click_Image == null) seq_Selected_Click_Image = GetImageIcon(PathUtility.ImagePath + "sequence_normal.png", new Point(96, 0), new Size(16, 16));
                return seq_Selected_Click_Image;
            }
        }
        #endregion

        #region 5档实时行情
        /// <summary>
        /// 5档实时行情正常图片
        /// </summary>
        private static Image port_Normal_Image;

        /// <summary>
        /// 5档实时行情正常图片
        /// </summary>
        public static Image Port_Normal_Image
        {
            get
            {
                // stock_part.png uses the same X offsets as sequence_normal.png: 0, 16 and 32 for
                // the plain states and 64, 80 and 96 for the selected states.
                if (port_Normal_Image == null) port_Normal_Image = GetImageIcon(PathUtility.ImagePath + "stock_part.png", new Point(0, 0), new Size(16, 16));
                return port_Normal_Image;
            }
        }

        /// <summary>
        /// 5档实时行情感应图片
        /// </summary>
        private static Image port_Hover_Image;

        /// <summary>
        /// 5档实时行情感应图片
        /// </summary>
        public static Image Port_Hover_Image
        {
            get
            {
                // Columns 16–31 of stock_part.png.
                if (port_Hover_Image == null) port_Hover_Image = GetImageIcon(PathUtility.ImagePath + "stock_part.png", new Point(16, 0), new Size(16, 16));
                return port_Hover_Image;
            }
        }

        /// <summary>
        /// 5档实时行情点击图片
        /// </summary>
        private static Image port_Click_Image;

        /// <summary>
        /// 5档实时行情点击图片
        /// </summary>
        public static Image Port_Click_Image
        {
            get
            {
                // Columns 32–47 of stock_part.png.
                if (port_Click_Image == null) port_Click_Image = GetImageIcon(PathUtility.ImagePath + "stock_part.png", new Point(32, 0), new Size(16, 16));
                return port_Click_Image;
            }
        }

        /// <summary>
        /// 选择5档实时行情正常图片
        /// </summary>
        private static Image port_Selected_Normal_Image;

        /// <summary>
        /// 选择5档实时行情正常图片
        /// </summary>
        public static Image Port_Selected_Normal_Image
        {
            get
            {
                // Columns 64–79 of stock_part.png.
                if (port_Selected_Normal_Image == null) port_Selected_Normal_Image = GetImageIcon(PathUtility.ImagePath + "stock_part.png", new Point(64, 0), new Size(16, 16));
                return port_Selected_Normal_Image;
            }
        }

        /// <summary>
        /// 选择5档实时行情感应图片
        /// </summary>
        private static Image port_Selected_Hover_Image;

        /// <summary>
        /// 选择5档实时行情感应图片
        /// </summary>
        public static Image Port_Selected_Hover_Image
        {
            get
            {
                // Columns 80–95 of stock_part.png.
                if (port_Selected_Hover_Image == null) port_Selected_Hover_Image = GetImageIcon(PathUtility.ImagePath + "stock_part.png", new Point(80, 0), new Size(16, 16));
                return port_Selected_Hover_Image;
            }
        }

        /// <summary>
        /// 选择5档实时行情点击图片
        /// </summary>
        private static Image port_Selected_Click_Image;

        /// <summary>
        /// 选择5档实时行情点击图片
        /// </summary>
        public static Image Port_Selected_Click_Image
        {
            get
            {
                // Columns 96–111 of stock_part.png.
                if (port_Selected_Click_Image == null) port_Selected_Click_Image = GetImageIcon(PathUtility.ImagePath + "stock_part.png", new Point(96, 0), new Size(16, 16));
                return port_Selected_Click_Image;
            }
        }

        #endregion

        #endregion

        #region 消息盒子中式样列表中的选择框
        /// <summary>
        /// 消息盒子中式样列表中的选择框正常状态
        /// </summary>
        private static Image combox_Normal_Image;

        /// <summary>
        /// 消息盒子中式样列表中的选择框正常状态
        /// </summary>
        public static Image Combox_Normal_Image
        {
            get
            {
                // dropdown.png holds two 11×11 frames. This is the first.
                if (combox_Normal_Image == null) combox_Normal_Image = GetImageIcon(PathUtility.ImagePath + "dropdown.png", new Point(0, 0), new Size(11, 11));
                return combox_Normal_Image;
            }
        }

        /// <summary>
        /// 消息盒子中式样列表中的选择框点击状态
        /// </summary>
        private static Image combox_Click_Image;

        /// <summary>
        /// 消息盒子中式样列表中的选择框点击状态
        /// </summary>
        public static Image Combox_Click_Image
        {
            get
            {
                // Columns 11–21 of dropdown.png.
                if (combox_Click_Image == null) combox_Click_Image = GetImageIcon(PathUtility.ImagePath + "dropdown.png", new Point(11, 0), new Size(11, 11));
                return combox_Click_Image;
            }
        } 
        #endregion

        #region 广播消息的三个类型图标

        #region 浏览器提示界面图标
        /// <summary>
        /// 浏览器提示界面图标正常状态
        /// </summary>
        private static Image broad_browser_normal_Image;

        /// <summary>
        /// 浏览器提示界面图标正常状态
        /// </summary>
        public static Image Broad_browser_normal_Image
        {
            get
            {
                // Each broadcast sheet holds three 108×26 frames at X = 0, 108 and 216, for
                // normal, hover and click. This is the first frame of broad_browser.png.
                if (broad_browser_normal_Image == null) broad_browser_normal_Image = GetImageIcon(PathUtility.ImagePath + "broad_browser.png", new Point(0, 0), new Size(108, 26));
                return broad_browser_normal_Image;
            }
        }


        /// <summary>
        /// 浏览器提示界面图标感应状态
        /// </summary>
        private static Image broad_browser_hover_Image;

        /// <summary>
        /// 浏览器提示界面图标感应状态
        /// </summary>
        public static Image Broad_browser_hover_Image
        {
            get
            {
                // Columns 108–215 of broad_browser.png.
                if (broad_browser_hover_Image == null) broad_browser_hover_Image = GetImageIcon(PathUtility.ImagePath + "broad_browser.png", new Point(108, 0), new Size(108, 26));
                return broad_browser_hover_Image;
            }
        }

        /// <summary>
        /// 浏览器提示界面图标点击状态
        /// </summary>
        private static Image broad_browser_click_Image;

        /// <summary>
        /// 浏览器提示界面图标点击状态
        /// </summary>
        public static Image Broad_browser_click_Image
        {
            get
            {
                // Columns 216–323 of broad_browser.png, so each broadcast sheet must be at least
                // 324 wide.
                if (broad_browser_click_Image == null) broad_browser_click_Image = GetImageIcon(PathUtility.ImagePath + "broad_browser.png", new Point(216, 0), new Size(108, 26));
                return broad_browser_click_Image;
            }
        }
        #endregion

        #region 生意经广告相关的广播展示界面图标
        /// <summary>
        /// 生意经广告相关的广播展示界面图标正常状态
        /// </summary>
        private static Image broad_market_normal_Image;

        /// <summary>
        /// 生意经广告相关的广播展示界面图标正常状态
        /// </summary>
        public static Image Broad_market_normal_Image
        {
            get
            {
                // The first 108×26 frame of broad_market.png.
                if (broad_market_normal_Image == null) broad_market_normal_Image = GetImageIcon(PathUtility.ImagePath + "broad_market.png", new Point(0, 0), new Size(108, 26));
                return broad_market_normal_Image;
            }
        }

        /// <summary>
        /// 生意经广告相关的广播展示界面图标感应状态
        /// </summary>
        private static Image broad_market_hover_Image;

        /// <summary>
        /// 生意经广告相关的广播展示界面图标感应状态
        /// </summary>
        public static Image Broad_market_hover_Image
        {
            get
            {
                // Columns 108–215 of broad_market.png.
                if (broad_market_hover_Image == null) broad_market_hover_Image = GetImageIcon(PathUtility.ImagePath + "broad_market.png", new Point(108, 0), new Size(108, 26));
                return broad_market_hover_Image;
            }
        }

        /// <summary>
        /// 生意经广告相关的广播展示界面图标点击状态
        /// </summary>
        private static Image broad_market_click_Image;

        /// <summary>
        /// 生意经广告相关的广播展示界面图标点击状态
        /// </summary>
        public static Image Broad_market_click_Image
        {
            get
            {
                // Columns 216–323 of broad_market.png.
                if (broad_market_click_Image == null) broad_market_click_Image = GetImageIcon(PathUtility.ImagePath + "broad_market.png", new Point(216, 0), new Size(108, 26));
                return broad_market_click_Image;
            }
        }


        #endregion

        #region 生意经社区消息广播展示界面图标
        /// <summary>
        /// 生意经社区消息广播展示界面图标正常状态
        /// </summary>
        private static Image broad_community_normal_Image;

        /// <summary>
        /// 生意经社区消息广播展示界面图标正常状态
        /// </summary>
        public static Image Broad_community_normal_Image
        {
            get
            {
                // The first 108×26 frame of broad_community.png.
                if (broad_community_normal_Image == null) broad_community_normal_Image = GetImageIcon(PathUtility.ImagePath + "broad_community.png", new Point(0, 0), new Size(108, 26));
                return broad_community_normal_Image;
            }
        }

        /// <summary>
        /// 生意经社区消息广播展示界面图标感应状态
        /// </summary>
        private static Image broad_community_hover_Image;

        /// <summary>
        /// 生意经社区消息广播展示界面图标感应状态
        /// </summary>
        public static Image Broad_community_hover_Image
        {
            get
            {
                // Columns 108–215 of broad_community.png.
                if (broad_community_hover_Image == null) broad_community_hover_Image = GetImageIcon(PathUtility.ImagePath + "broad_community.png", new Point(108, 0), new Size(108, 26));
                return broad_community_hover_Image;
            }
        }

        /// <summary>
        /// 生意经社区消息广播展示界面图标点击状态
        /// </summary>
        private static Image broad_community_click_Image;

        /// <summary>
        /// 生意经社区消息广播展示界面图标点击状态
        /// </summary>
        public static Image Broad_community_click_Image
        {
            get
            {
                // Columns 216–323 of broad_community.png.
                if (broad_community_click_Image == null) broad_community_click_Image = GetImageIcon(PathUtility.ImagePath + "broad_community.png", new Point(216, 0), new Size(108, 26));
                return broad_community_click_Image;
            }
        } 
        #endregion

        #region 生意经特殊消息广播展示界面图标
        /// <summary>
        /// 生意经特殊消息广播展示界面图标正常状态
        /// </summary>
        private static Image broad_specical_normal_Image;

        /// <summary>
        /// 生意经特殊消息广播展示界面图标正常状态
        /// </summary>
        public static Image Broad_specical_normal_Image
        {
            get
            {
                // The first 108×26 frame of broad_specical.png, the file name used as written.
                if (broad_specical_normal_Image == null) broad_specical_normal_Image = GetImageIcon(PathUtility.ImagePath + "broad_specical.png", new Point(0, 0), new Size(108, 26));
                return broad_specical_normal_Image;
            }
        }

        /// <summary>
        /// 生意经特殊消息广播展示界面图标感应状态
        /// </summary>
        public static Image Broad_specical_hover_Image
        {
            get
            {
                // Unlike its neighbours, this getter keeps no field. Every read loads
                // broad_specical.png, copies columns 108–215 again and returns a new Image, so two
                // reads never return the same object.
                return GetImageIcon(PathUtility.ImagePath + "broad_specical.png", new Point(108, 0), new Size(108, 26));
            }
        }

        /// <summary>
        /// 生意经特殊消息广播展示界面图标点击状态
        /// </summary>
        private static Image broad_specical_click_Image;

        /// <summary>
        /// 生意经特殊消息广播展示界面图标点击状态
        /// </summary>
        public static Image Broad_specical_click_Image
        {
            get
            {
                // Columns 216–323 of broad_specical.png, cached like the normal-state frame.
                if (broad_specical_click_Image == null) broad_specical_click_Image = GetImageIcon(PathUtility.ImagePath + "broad_specical.png", new Point(216, 0), new Size(108, 26));
                return broad_specical_click_Image;
            }
        } 
        #endregion

        #endregion 广播界面图标

        #region 横向滚动条使用的图片

        #region 横向滚动条左箭头图标
        /// <summary>
        /// 横向滚动条左箭头普通状态
        /// </summary>
        private static Image hScroll_LeftArrow_Normal_Img;

        /// <summary>
        /// 横向滚动条左箭头普通状态
        /// </summary>
        public static Image HScroll_LeftArrow_Normal_Img
        {
            get
            {
                // hscroll.png is read as a grid. Rows at Y = 0, 16 and 32 are the normal,
                // mouse-move and mouse-down states. The thumb is at X = 0 (22 wide), the left
                // arrow at X = 23 and the right arrow at X = 52 (10 wide each). This cell covers
                // columns 23–32, rows 0–15.
                if (hScroll_LeftArrow_Normal_Img == null) hScroll_LeftArrow_Normal_Img = GetImageIcon(PathUtility.ImagePath + "hscroll.png", new Point(23, 0), new Size(10, 16));
                return hScroll_LeftArrow_Normal_Img;
            }
        }

        /// <summary>
        /// 横向滚动条左箭头鼠标感应状态
        /// </summary>
        private static Image hScroll_LeftArrow_MouseMove_Img;

        /// <summary>
        /// 横向滚动条左箭头鼠标感应状态
        /// </summary>
        public static Image HScroll_LeftArrow_MouseMove_Img
        {
            get
            {
                // Left arrow, second row: columns 23–32, rows 16–31.
                if (hScroll_LeftArrow_MouseMove_Img == null) hScroll_LeftArrow_MouseMove_Img = GetImageIcon(PathUtility.ImagePath + "hscroll.png", new Point(23, 16), new Size(10, 16));
                return hScroll_LeftArrow_MouseMove_Img;
            }
        }

        /// <summary>
        /// 横向滚动条左箭头正常状态
        /// </summary>
        private static Image hScroll_LeftArrow_MouseDown_Img;

        /// <summary>
        /// 横向滚动条左箭头正常状态
        /// </summary>
        public static Image HScroll_LeftArrow_MouseDown_Img
        {
            get
            {
                // Left arrow, third row: columns 23–32, rows 32–47.
                if (hScroll_LeftArrow_MouseDown_Img == null) hScroll_LeftArrow_MouseDown_Img = GetImageIcon(PathUtility.ImagePath + "hscroll.png", new Point(23, 32), new Size(10, 16));
                return hScroll_LeftArrow_MouseDown_Img;
            }
        }
        #endregion

        #region 横向滚动条右箭头图标
        /// <summary>
        /// 横向滚动条右箭头普通状态
        /// </summary>
        private static Image hScroll_RightArrow_Normal_Img;

        /// <summary>
        /// 横向滚动条右箭头普通状态
        /// </summary>
        public static Image HScroll_RightArrow_Normal_Img
        {
            get
            {
                // Right arrow, first row: columns 52–61, rows 0–15.
                if (hScroll_RightArrow_Normal_Img == null) hScroll_RightArrow_Normal_Img = GetImageIcon(PathUtility.ImagePath + "hscroll.png", new Point(52, 0), new Size(10, 16));
                return hScroll_RightArrow_Normal_Img;
            }
        }

        /// <summary>
        /// 横向滚动条右箭头鼠标感应状态
        /// </summary>
        private static Image hScroll_RightArrow_MouseMove_Img;

        /// <summary>
        /// 横向滚动条右箭头鼠标感应状态
        /// </summary>
        public static Image HScroll_RightArrow_MouseMove_Img
        {
            get
            {
                // Right arrow, second row: columns 52–61, rows 16–31.
                if (hScroll_RightArrow_MouseMove_Img == null) hScroll_RightArrow_MouseMove_Img = GetImageIcon(PathUtility.ImagePath + "hscroll.png", new Point(52, 16), new Size(10, 16));
                return hScroll_RightArrow_MouseMove_Img;
            }
        }

        /// <summary>
        /// 横向滚动条右箭头正常状态
        /// </summary>
        private static Image hScroll_RightArrow_MouseDown_Img;

        /// <summary>
        /// 横向滚动条右箭头正常状态
        /// </summary>
        public static Image HScroll_RightArrow_MouseDown_Img
        {
            get
            {
                // Right arrow, third row: columns 52–61, rows 32–47, so the sheet must be at least
                // 62 wide and 48 tall.
                if (hScroll_RightArrow_MouseDown_Img == null) hScroll_RightArrow_MouseDown_Img = GetImageIcon(PathUtility.ImagePath + "hscroll.png", new Point(52, 32), new Size(10, 16));
                return hScroll_RightArrow_MouseDown_Img;
            }
        }
        #endregion

        #region 横向滚动条滑块
        /// <summary>
        /// 横向滚动条滑块普通状态
        /// </summary>
        private static Image hScroll_Thumb_Normal_Img;

        /// <summary>
        /// 横向滚动条滑块普通状态
        /// </summary>
        public static Image HScroll_Thumb_Normal_Img
        {
            get
            {
                // Thumb, first row: columns 0–21, rows 0–15.
                if (hScroll_Thumb_Normal_Img == null) hScroll_Thumb_Normal_Img = GetImageIcon(PathUtility.ImagePath + "hscroll.png", new Point(0, 0), new Size(22, 16));
                return hScroll_Thumb_Normal_Img;
            }
        }

        /// <summary>
        /// 横向滚动条滑块鼠标感应状态
        /// </summary>
        private static Image hScroll_Thumb_MouseMove_Img;

        /// <summary>
        /// 横向滚动条滑块鼠标感应状态
        /// </summary>
        public static Image HScroll_Thumb_MouseMove_Img
        {
            get
            {
                // Thumb, second row: columns 0–21, rows 16–31.
                if (hScroll_Thumb_MouseMove_Img == null) hScroll_Thumb_MouseMove_Img = GetImageIcon(PathUtility.ImagePath + "hscroll.png", new Point(0, 16), new Size(22, 16));
                return hScroll_Thumb_MouseMove_Img;
            }
        }

        /// <summary>
        /// 横向滚动条滑块正常状态
        /// </summary>
        private static Image hScroll_Thumb_MouseDown_Img;

        /// <summary>
        /// 横向滚动条滑块正常状态
        /// </summary>
        public static Image HScroll_Thumb_MouseDown_Img
        {
            get
            {
                // Thumb, third row: columns 0–21, rows 32–47.
                if (hScroll_Thumb_MouseDown_Img == null) hScroll_Thumb_MouseDown_Img = GetImageIcon(PathUtility.ImagePath + "hscroll.png", new Point(0, 32), new Size(22, 16));
                return hScroll_Thumb_MouseDown_Img;
            }
        }
        #endregion

        #endregion

        #region 3个标签页上的按钮图片
        #region 表格状态指标界面上的关闭按钮图标
        /// <summary>
        /// 表格状态指标界面上的关闭按钮图标常规图片
        /// </summary>
        private static Image normal_close_image;

        /// <summary>
        /// 表格状态指标界面上的关闭按钮图标常规图片
        /// </summary>
        public static Image Normal_close_image
        {
            get
            {
                // normal_close.png holds three 9×9 frames at X = 0, 9 and 18.
                if (normal_close_image == null) normal_close_image = GetImageIcon(PathUtility.ImagePath + "normal_close.png", new Point(0, 0), new Size(9, 9));
                return normal_close_image;
            }
        }

        /// <summary>
        /// 表格状态指标界面上的关闭按钮图标感应图片
        /// </summary>
        private static Image hover_close_image;

        /// <summary>
        /// 表格状态指标界面上的关闭按钮图标感应图片
        /// </summary>
        public static Image Hover_close_image
        {
            get
            {
                // Columns 9–17 of normal_close.png.
                if (hover_close_image == null) hover_close_image = GetImageIcon(PathUtility.ImagePath + "normal_close.png", new Point(9, 0), new Size(9, 9));
                return hover_close_image;
            }
        }

        /// <summary>
        /// 表格状态指标界面上的关闭按钮图标点击图片
        /// </summary>
        private static Image click_close_image;

        /// <summary>
        /// 表格状态指标界面上的关闭按钮图标点击图片
        /// </summary>
        public static Image Click_close_image
        {
            get
            {
                // Columns 18–26 of normal_close.png.
                if (click_close_image == null) click_close_image = GetImageIcon(PathUtility.ImagePath + "normal_close.png", new Point(18, 0), new Size(9, 9));
                return click_close_image;
            }
        }
        #endregion

        #region 消息盒子的关闭按钮图标
        /// <summary>
        /// 消息盒子的关闭按钮图标常规图片
        /// </summary>
        private static Image lanse_close_image;

        /// <summary>
        /// 消息盒子的关闭按钮图标常规图片
        /// </summary>
        public static Image Lanse_close_image
        {
            get
            {
                // lan_close.png uses the same three-frame 9×9 layout as normal_close.png.
                if (lanse_close_image == null) lanse_close_image = GetImageIcon(PathUtility.ImagePath + "lan_close.png", new Point(0, 0), new Size(9, 9));
                return lanse_close_image;
            }
        }

        /// <summary>
        /// 消息盒子的关闭按钮图标感应图片
        /// </summary>
        private static Image lanse_close_image_hover;

        /// <summary>
        /// 消息盒子的关闭按钮图标感应图片
        /// </summary>
        public static Image Lanse_close_image_hover
        {
            get
            {
                // Columns 9–17 of lan_close.png.
                if (lanse_close_image_hover == null) lanse_close_image_hover = GetImageIcon(PathUtility.ImagePath + "lan_close.png", new Point(9, 0), new Size(9, 9));
                return lanse_close_image_hover;
            }
        }

        /// <summary>
        /// 消息盒子的关闭按钮图标点击图片
        /// </summary>
        private static Image lanse_close_image_click;

        /// <summary>
        /// 消息盒子的关闭按钮图标点击图片
        /// </summary>
        public static Image Lanse_close_image_click
        {
            get
            {
                // Columns 18–26 of lan_close.png.
                if (lanse_close_image_click == null) lanse_close_image_click = GetImageIcon(PathUtility.ImagePath + "lan_close.png", new Point(18, 0), new Size(9, 9));
                return lanse_close_image_click;
            }
        } 
        #endregion

        #endregion 3个标签页上的按钮图片

        #region 行情菜单上面按钮图片
        /// <summary>
        /// 行情菜单上面传值模式使用的图片
        /// </summary>
        private static Image buttonRun_icon_Image;

        /// <summary>
        /// 行情菜单上面传值模式使用的图片
        /// </summary>
        public static Image ButtonRun_icon_Image
        {
            get
            {
                // Ext_Filter_Image.png holds three 20×20 frames at X = 0, 20 and 40: normal,
                // disabled and disabled hover.
                if (buttonRun_icon_Image == null) buttonRun_icon_Image = GetImageIcon(PathUtility.ImagePath + "Ext_Filter_Image.png", new Point(0, 0), new Size(20, 20));
                return buttonRun_icon_Image;

            }
        }

        /// <summary>
        /// 行情菜单上面传值模式使用的图片灰色状态
        /// </summary>
        private static Image buttonRun_Disable_Image;

        /// <summary>
        /// 行情菜单上面传值模式使用的图片灰色状态
        /// </summary>
        public static Image ButtonRun_Disable_Image
        {
            get
            {
                // Columns 20–39 of Ext_Filter_Image.png.
                if (buttonRun_Disable_Image == null) buttonRun_Disable_Image = GetImageIcon(PathUtility.ImagePath + "Ext_Filter_Image.png", new Point(20, 0), new Size(20, 20));
                return buttonRun_Disable_Image;
            }
        }

        /// <summary>
        /// 行情菜单上面传值模式使用的图片灰色感应状态
        /// </summary>
        private static Image buttonRun_Disable_Image_Hover;

        /// <summary>
        /// 行情菜单上面传值模式使用的图片灰色感应状态
        /// </summary>
        public static Image ButtonRun_Disable_Image_Hover
        {
            get
            {
                // Columns 40–59 of Ext_Filter_Image.png.
                if (buttonRun_Disable_Image_Hover == null) buttonRun_Disable_Image_Hover = GetImageIcon(PathUtility.ImagePath + "Ext_Filter_Image.png", new Point(40, 0), new Size(20, 20));
                return buttonRun_Disable_Image_Hover;
            }
        }



        /// <summary>
        /// 编辑指标参数工具栏按钮
        /// </summary>
        private static Image menu_ButtonEditParam_Image;

        /// <summary>
        /// 编辑指标参数工具栏按钮
        /// </summary>
        public static Image Menu_ButtonEditParam_Image
        {
            get
            {
                // Most toolbar sheets from here on hold two 20×20 frames, normal at X = 0 and
                // hover at X = 20.
                if (menu_ButtonEditParam_Image == null) menu_ButtonEditParam_Image = GetImageIcon(PathUtility.ImagePath + "edit_param_icon.png", new Point(0, 0), new Size(20, 20));
                return menu_ButtonEditParam_Image;
            }
        }

        /// <summary>
        /// 编辑指标参数工具栏按钮感应状态
        /// </summary>
        private static Image menu_ButtonEditParam_Image_Hover;

        /// <summary>
        /// 编辑指标参数工具栏按钮感应状态
        /// </summary>
        public static Image Menu_ButtonEditParam_Image_Hover
        {
            get
            {
                // Columns 20–39 of edit_param_icon.png.
                if (menu_ButtonEditParam_Image_Hover == null) menu_ButtonEditParam_Image_Hover = GetImageIcon(PathUtility.ImagePath + "edit_param_icon.png", new Point(20, 0), new Size(20, 20));
                return menu_ButtonEditParam_Image_Hover;
            }
        }

        /// <summary>
        /// 独立菜单样式工具栏按钮
        /// </summary>
        private static Image style_image;

        /// <summary>
        /// 独立菜单样式工具栏按钮
        /// </summary>
        public static Image Style_Image
        {
            get
            {
                // The first 20×20 frame of style.png.
                if (style_image == null) style_image = GetImageIcon(PathUtility.ImagePath + "style.png", new Point(0, 0), new Size(20, 20));
                return style_image;
            }
        }

        /// <summary>
        /// 独立菜单样式工具栏按钮感应状态
        /// </summary>
        private static Image style_image_hover;

        /// <summary>
        /// 独立菜单样式工具栏按钮感应状态
        /// </summary>
        public static Image Style_Image_Hover
        {
            get
            {
                // Columns 20–39 of style.png.
                if (style_image_hover == null) style_image_hover = GetImageIcon(PathUtility.ImagePath + "style.png", new Point(20, 0), new Size(20, 20));
                return style_image_hover;
            }
        }

        /// <summary>
        /// 独立菜单资金流向工具栏按钮
        /// </summary>
        private static Image money_image;

        /// <summary>
        /// 独立菜单资金流向工具栏按钮
        /// </summary>
        public static Image Money_Image
        {
            get
            {
                // The first 20×20 frame of money.png.
                if (money_image == null) money_image = GetImageIcon(PathUtility.ImagePath + "money.png", new Point(0, 0), new Size(20, 20));
                return money_image;
            }
        }

        /// <summary>
        /// 独立菜单资金流向工具栏按钮感应状态
        /// </summary>
        private static Image money_image_hover;

        /// <summary>
        /// 独立菜单资金流向工具栏按钮感应状态
        /// </summary>
        public static Image Money_Image_Hover
        {
            get
            {
                // Columns 20–39 of money.png.
                if (money_image_hover == null) money_image_hover = GetImageIcon(PathUtility.ImagePath + "money.png", new Point(20, 0), new Size(20, 20));
                return money_image_hover;
            }
        }

        /// <summary>
        /// 板块总览工具栏按钮
        /// </summary>
        private static Image compare_image;

        /// <summary>
        /// 板块总览工具栏按钮
        /// </summary>
        public static Image Compare_Image
        {
            get
            {
                // The first 20×20 frame of compare.png.
                if (compare_image == null) compare_image = GetImageIcon(PathUtility.ImagePath + "compare.png", new Point(0, 0), new Size(20, 20));
                return compare_image;
            }
        }

        /// <summary>
        /// 板块总览工具栏按钮感应状态
        /// </summary>
        private static Image compare_image_hover;

        /// <summary>
        /// 板块总览工具栏按钮感应状态
        /// </summary>
        public static Image Compare_Image_Hover
        {
            get
            {
                // Columns 20–39 of compare.png.
                if (compare_image_hover == null) compare_image_hover = GetImageIcon(PathUtility.ImagePath + "compare.png", new Point(20, 0), new Size(20, 20));
                return compare_image_hover;
            }
        }

        /// <summary>
        /// 指标分析工具栏按钮
        /// </summary>
        private static Image anysis_image;

        /// <summary>
        /// 指标分析工具栏按钮
        /// </summary>
        public static Image Anysis_Image
        {
            get
            {
                // The first 20×20 frame of anysis.png, the file name used as written.
                if (anysis_image == null) anysis_image = GetImageIcon(PathUtility.ImagePath + "anysis.png", new Point(0, 0), new Size(20, 20));
                return anysis_image;
            }
        }

        /// <summary>
        /// 指标分析工具栏按钮感应状态
        /// </summary>
        private static Image anysis_image_hover;

        /// <summary>
        /// 指标分析工具栏按钮感应状态
        /// </summary>
        public static Image Anysis_Image_Hover
        {
            get
            {
                // Columns 20–39 of anysis.png.
                if (anysis_image_hover == null) anysis_image_hover = GetImageIcon(PathUtility.ImagePath + "anysis.png", new Point(20, 0), new Size(20, 20));
                return anysis_image_hover;
            }
        }

        /// <summary>
        /// 生成报告工具栏按钮
        /// </summary>
        private static Image report_image;

        /// <summary>
        /// 生成报告工具栏按钮
        /// </summary>
        public static Image Report_Image
        {
            get
            {
                // The first 20×20 frame of report.png.
                if (report_image == null) report_image = GetImageIcon(PathUtility.ImagePath + "report.png", new Point(0, 0), new Size(20, 20));
                return report_image;
            }
        }

        /// <summary>
        /// 生成报告工具栏按钮感应状态
        /// </summary>
        private static Image report_image_hover;

        /// <summary>
        /// 生成报告工具栏按钮感应状态
        /// </summary>
        public static Image Report_Image_Hover
        {
            get
            {
                // Columns 20–39 of report.png.
                if (report_image_hover == null) report_image_hover = GetImageIcon(PathUtility.ImagePath + "report.png", new Point(20, 0), new Size(20, 20));
                return report_image_hover;
            }
        }

        /// <summary>
        /// 指标计算工具栏按钮
        /// </summary>
        private static Image menu_ButtonIndicatorCa_Image;

        /// <summary>
        /// 指标计算工具栏按钮
        /// </summary>
        public static Image Menu_ButtonIndicatorCa_Image
        {
            get
            {
                // The first 20×20 frame of ind_cal_icon.png.
                if (menu_ButtonIndicatorCa_Image == null) menu_ButtonIndicatorCa_Image = GetImageIcon(PathUtility.ImagePath + "ind_cal_icon.png", new Point(0, 0), new Size(20, 20));
                return menu_ButtonIndicatorCa_Image;
            }
        }

        /// <summary>
        /// 指标计算工具栏按钮感应状态
        /// </summary>
        private static Image menu_ButtonIndicatorCa_Image_Hover;

        /// <summary>
        /// 指标计算工具栏按钮感应状态
        /// </summary>
        public static Image Menu_ButtonIndicatorCa_Image_Hover
        {
            get
            {
                // Columns 20–39 of ind_cal_icon.png.
                if (menu_ButtonIndicatorCa_Image_Hover == null) menu_ButtonIndicatorCa_Image_Hover = GetImageIcon(PathUtility.ImagePath + "ind_cal_icon.png", new Point(20, 0), new Size(20, 20));
                return menu_ButtonIndicatorCa_Image_Hover;
            }
        }

        /// <summary>
        /// 数据汇总工具栏按钮
        /// </summary>
        private static Image menu_ButtonStatical_Image;

        /// <summary>
        /// 数据汇总工具栏按钮
        /// </summary>
        public static Image Menu_ButtonStatical_Image
        {
            get
            {
                // The first 20×20 frame of data_staic_icon.png.
                if (menu_ButtonStatical_Image == null) menu_ButtonStatical_Image = GetImageIcon(PathUtility.ImagePath + "data_staic_icon.png", new Point(0, 0), new Size(20, 20));
                return menu_ButtonStatical_Image;
            }
        }

        /// <summary>
        /// 数据汇总工具栏按钮感应状态
        /// </summary>
        private static Image menu_ButtonStatical_Image_Hover;

        /// <summary>
        /// 数据汇总工具栏按钮感应状态
        /// </summary>
        public static Image Menu_ButtonStatical_Image_Hover
        {
            get
            {
                // Columns 20–39 of data_staic_icon.png.
                if (menu_ButtonStatical_Image_Hover == null) menu_ButtonStatical_Image_Hover = GetImageIcon(PathUtility.ImagePath + "data_staic_icon.png", new Point(20, 0), new Size(20, 20));
                return menu_ButtonStatical_Image_Hover;
            }
        }

        /// <summary>
        /// 删除指标工具栏按钮
        /// </summary>
        private static Image menu_ButtonDeleteIndicator_Image;

        /// <summary>
        /// 删除指标工具栏按钮
        /// </summary>
        public static Image Menu_ButtonDeleteIndicator_Image
        {
            get
            {
                // The first 20×20 frame of del_ind_icon.png.
                if (menu_ButtonDeleteIndicator_Image == null) menu_ButtonDeleteIndicator_Image = GetImageIcon(PathUtility.ImagePath + "del_ind_icon.png", new Point(0, 0), new Size(20, 20));
                return menu_ButtonDeleteIndicator_Image;
            }
        }

        /// <summary>
        /// 删除指标工具栏按钮感应状态
        /// </summary>
        private static Image menu_ButtonDeleteIndicator_Image_Hover;

        /// <summary>
        /// 删除指标工具栏按钮感应状态
        /// </summary>
        public static Image Menu_ButtonDeleteIndicator_Image_Hover
        {
            get
            {
                // Columns 20–39 of del_ind_icon.png.
                if (menu_ButtonDeleteIndicator_Image_Hover == null) menu_ButtonDeleteIndicator_Image_Hover = GetImageIcon(PathUtility.ImagePath + "del_ind_icon.png", new Point(20, 0), new Size(20, 20));
                return menu_ButtonDeleteIndicator_Image_Hover;
            }
        }

        /// <summary>
        /// 行情页面上删除指标图标
        /// </summary>
        private static Image stock_ind_shape_image;

        /// <summary>
        /// 行情页面上删除指标图标
        /// </summary>
        public static Image Stock_Ind_Shape_Image
        {
            get
            {
                // The first 20×20 frame of stock_ind_shape.png.
                if (stock_ind_shape_image == null) stock_ind_shape_image = GetImageIcon(PathUtility.ImagePath + "stock_ind_shape.png", new Point(0, 0), new Size(20, 20));
                return stock_ind_shape_image;
            }
        }


        /// <summary>
        /// 行情页面上删除指标按钮感应图标
        /// </summary>
        private static Image stock_ind_shape_image_hover;

        /// <summary>
        /// 行情页面上删除指标按钮感应图标
        /// </summary>
        public static Image Stock_Ind_Shape_Image_Hover
        {
            get
            {
                // Columns 20–39 of stock_ind_shape.png.
                if (stock_ind_shape_image_hover == null) stock_ind_shape_image_hover = GetImageIcon(PathUtility.ImagePath + "stock_ind_shape.png", new Point(20, 0), new Size(20, 20));
                return stock_ind_shape_image_hover;
            }
        }


        /// <summary>
        /// 行情页面上版成标小图标
        /// </summary>
        private static Image quote_int_set_image;

        /// <summary>
        /// 行情页面上版成标小图标
        /// </summary>
        public static Image Quote_int_set_Image
        {
            get
            {
                // quote_int_set.png holds three 14×15 frames at X = 0, 14 and 28: normal, hover
                // and down.
                if (quote_int_set_image == null) quote_int_set_image = GetImageIcon(PathUtility.ImagePath + "quote_int_set.png", new Point(0, 0), new Size(14, 15));
                return quote_int_set_image;
            }
        }

        /// <summary>
        /// 行情页面上版成标小图标感应图片
        /// </summary>
        private static Image quote_int_set_image_hover;

        /// <summary>
        /// 行情页面上版成标小图标感应图片
        /// </summary>
        public static Image Quote_int_set_Image_Hover
        {
            get
            {
                // Columns 14–27 of quote_int_set.png.
                if (quote_int_set_image_hover == null) quote_int_set_image_hover = GetImageIcon(PathUtility.ImagePath + "quote_int_set.png", new Point(14, 0), new Size(14, 15));
                return quote_int_set_image_hover;
            }
        }


        /// <summary>
        /// 行情页面上版成标小图标点击图片
        /// </summary>
        private static Image quote_int_set_image_down;

        /// <summary>
        /// 行情页面上版成标小图标点击图片
        /// </summary>
        public static Image Quote_int_set_Image_Down
        {
            get
            {
                // Columns 28–41 of quote_int_set.png.
                if (quote_int_set_image_down == null) quote_int_set_image_down = GetImageIcon(PathUtility.ImagePath + "quote_int_set.png", new Point(28, 0), new Size(14, 15));
                return quote_int_set_image_down;
            }
        }

        /// <summary>
        /// 小的垃圾桶图标
        /// </summary>
        private static Image block_image;

        /// <summary>
        /// 小的垃圾桶图标
        /// </summary>
        public static Image Block_Image
        {
            get
            {
                // The first 20×20 frame of del_block.png, a different file from
                // right_del_block.png used by Del_Block_Image.
                if (block_image == null) block_image = GetImageIcon(PathUtility.ImagePath + "del_block.png", new Point(0, 0), new Size(20, 20));
                return block_image;
            }
        }

        /// <summary>
        /// 小的垃圾桶感应图标
        /// </summary>
        private static Image block_image_hover;
        /// <summary>
        /// 小的垃圾桶感应图标
        /// </summary>
        public static Image Block_Image_Hover
        {
            get
            {
                // Columns 20–39 of del_block.png.
                if (block_image_hover == null) block_image_hover = GetImageIcon(PathUtility.ImagePath + "del_block.png", new Point(20, 0), new Size(20, 20));
                return block_image_hover;
            }
        }

        /// <summary>
        /// 保存模板工具栏按钮
        /// </summary>
        private static Image menu_ButtonSaveModel_Image;

        /// <summary>
        /// 保存模板工具栏按钮
        /// </summary>
        public static Image Menu_ButtonSaveModel_Image
        {
            get
            {
                // The first 20×20 frame of save_model_icon.png.
                if (menu_ButtonSaveModel_Image == null) menu_ButtonSaveModel_Image = GetImageIcon(PathUtility.ImagePath + "save_model_icon.png", new Point(0, 0), new Size(20, 20));
                return menu_ButtonSaveModel_Image;
            }
        }

        /// <summary>
        /// 保存模板工具栏按钮感应状态
        /// </summary>
        private static Image menu_ButtonSaveModel_Image_Hover;

        /// <summary>
        /// 保存模板工具栏按钮感应状态
        /// </summary>
        public static Image Menu_ButtonSaveModel_Image_Hover
        {
            get
            {
                // Columns 20–39 of save_model_icon.png.
                if (menu_ButtonSaveModel_Image_Hover == null) menu_ButtonSaveModel_Image_Hover = GetImageIcon(PathUtility.ImagePath + "save_model_icon.png", new Point(20, 0), new Size(20, 20));
                return menu_ButtonSaveModel_Image_Hover;
            }
        }

        /// <summary>
        /// 导出Excel工具栏按钮
        /// </summary>
        private static Image menu_ButtonExcel_Image;

        /// <summary>
        /// 导出Excel工具栏按钮
        /// </summary>
        public static Image Menu_ButtonExcel_Image
        {
            get
            {
                // The first 20×20 frame of export_exl_icon.png.
                if (menu_ButtonExcel_Image == null) menu_ButtonExcel_Image = GetImageIcon(PathUtility.ImagePath + "export_exl_icon.png", new Point(0, 0), new Size(20, 20));
                return menu_ButtonExcel_Image;
            }
        }

        /// <summary>
        /// 导出Excel工具栏按钮感应状态
        /// </summary>
        private static Image menu_ButtonExcel_Image_Hover;

        /// <summary>
        /// 导出Excel工具栏按钮感应状态
        /// </summary>
        public static Image Menu_ButtonExcel_Image_Hover
        {
            get
            {
                // Columns 20–39 of export_exl_icon.png.
                if (menu_ButtonExcel_Image_Hover == null) menu_ButtonExcel_Image_Hover = GetImageIcon(PathUtility.ImagePath + "export_exl_icon.png", new Point(20, 0), new Size(20, 20));
                return menu_ButtonExcel_Image_Hover;
            }
        }

        /// <summary>
        /// 左上角按钮感应状态
        /// </summary>
        private static Image menu_ButtonExcel_Moving_Image;

        /// <summary>
        /// 左上角按钮感应状态
        /// </summary>
        public static Image Menu_ButtonExcel_Moving_Image
        {
            get
            {
                // Uses GetImage instead of a plain crop, stretching a 62-wide slice of
                // returnOld.png into a 92-wide image at the sheet's full height. Output columns
                // 0–1 come from source columns 0–1, columns 2–89 repeat source column 5, and
                // columns 90–91 come from source columns 60–61.
                if (menu_ButtonExcel_Moving_Image == null) menu_ButtonExcel_Moving_Image = GetImage(PathUtility.ImagePath + "returnOld.png", 92, new Point(0, 0), 62, 2);
                return menu_ButtonExcel_Moving_Image;
            }
        }


        /// <summary>
        /// 左上角按钮按下状态
        /// </summary>
        private static Image menu_ButtonExcel_Down_Image;

        /// <summary>
        /// 左上角按钮按下状态
        /// </summary>
        public static Image Menu_ButtonExcel_Down_Image
        {
            get
            {
                // The second 62-wide slice of returnOld.png, starting at X = 62. Output columns
                // 0–1 come from source 62–63, columns 2–89 repeat source column 67, and columns
                // 90–91 come from source 122–123.
                if (menu_ButtonExcel_Down_Image == null) menu_ButtonExcel_Down_Image = GetImage(PathUtility.ImagePath + "returnOld.png", 92, new Point(62, 0), 62, 2);
                return menu_ButtonExcel_Down_Image;
            }
        }

        /// <summary>
        /// 更多按钮右下角的图标
        /// </summary>
        private static Image menu_ButtonExpand_Image;

        /// <summary>
        /// 更多按钮右下角的图标
        /// </summary>
        public static Image Menu_ButtonExpand_Image
        {
            get
            {
                // A single 10×10 crop from menu_expand_arrow.png.
                if (menu_ButtonExpand_Image == null) menu_ButtonExpand_Image = GetImageIcon(PathUtility.ImagePath + "menu_expand_arrow.png", new Point(0, 0), new Size(10, 10));
                return menu_ButtonExpand_Image;
            }
        }

        /// <summary>
        /// 更多按钮感应状态
        /// </summary>
        private static Image menu_ButtonExpand_Moving_Image;

        /// <summary>
        /// 更多按钮感应状态
        /// </summary>
        public static Image Menu_ButtonExpand_Moving_Image
        {
            get
            {
                // menu_button.png holds 99×26 frames at X = 0, 99 and 198. This is the first,
                // columns 0–98.
                if (menu_ButtonExpand_Moving_Image == null) menu_ButtonExpand_Moving_Image = GetImageIcon(PathUtility.ImagePath + "menu_button.png", new Point(0, 0), new Size(99, 26));
                return menu_ButtonExpand_Moving_Image;
            }
        }


        /// <summary>
        /// 更多按钮点击状态
        /// </summary>
        private static Image menu_ButtonExpand_Down_Image;

        /// <summary>
        /// 更多按钮点击状态
        /// </summary>
        public static Image Menu_ButtonExpand_Down_Image
        {
            get
            {
                // Columns 99–197 of menu_button.png.
                if (menu_ButtonExpand_Down_Image == null) menu_ButtonExpand_Down_Image = GetImageIcon(PathUtility.ImagePath + "menu_button.png", new Point(99, 0), new Size(99, 26));
                return menu_ButtonExpand_Down_Image;
            }
        }

        /// <summary>
        /// 更多按钮右下角的图标下感应状态
        /// </summary>
        private static Image menu_ButtonExpand_RightDown_Image;

        /// <summary>
        /// 更多按钮右下角的图标下感应状态
        /// </summary>
        public static Image Menu_ButtonExpand_RightDown_Image
        {
            get
            {
                // Columns 198–296 of menu_button.png, so the file must be at least 297 wide.
                if (menu_ButtonExpand_RightDown_Image == null) menu_ButtonExpand_RightDown_Image = GetImageIcon(PathUtility.ImagePath + "menu_button.png", new Point(198, 0), new Size(99, 26));
                return menu_ButtonExpand_RightDown_Image;
            }
        }


        /// <summary>
        /// 行情页面感应图片
        /// </summary>
        private static Image menu_Button_Moving_Image;

        /// <summary>
        /// 行情页感应图片
        /// </summary>
        public static Image Menu_Button_Moving_Image
        {
            get
            {
                // The same origin of menu_button.png as Menu_ButtonExpand_Moving_Image, but only
                // 85 columns (0–84). It is a separate Bitmap held in its own field.
                if (menu_Button_Moving_Image == null) menu_Button_Moving_Image = GetImageIcon(PathUtility.ImagePath + "menu_button.png", new Point(0, 0), new Size(85, 26));
                return menu_Button_Moving_Image;
            }
        }

        /// <summary>
        /// 行情页面点击图片
        /// </summary>
        private static Image menu_Button_Down_Image;

        /// <summary>
        /// 行情页点击图片
        /// </summary>
        public static Image Menu_Button_Down_Image
        {
            get
            {
                // Starts at X = 99 like Menu_ButtonExpand_Down_Image, but copies only 85 columns
                // (99–183).
                if (menu_Button_Down_Image == null) menu_Button_Down_Image = GetImageIcon(PathUtility.ImagePath + "menu_button.png", new Point(99, 0), new Size(85, 26));
                return menu_Button_Down_Image;
            }
        }

        /// <summary>
        /// 帮助按钮图标
        /// </summary>
        private static Image menu_Help_Normal_Image;

        /// <summary>
        /// 帮助按钮图标
        /// </summary>
        public static Image Menu_Help_Normal_Image
        {
            get
            {
                // help.png is read as three 14×15 frames at X = 0, 14 and 28.
                if (menu_Help_Normal_Image == null) menu_Help_Normal_Image = GetImageIcon(PathUtility.ImagePath + "help.png", new Point(0, 0), new Size(14, 15));
                return menu_Help_Normal_Image;
            }
        }

        /// <summary>
        /// 帮助按钮感应图标
        /// </summary>
        private static Image menu_Help_Moving_Image;

        /// <summary>
        /// 帮助按钮感应图标
        /// </summary>
        public static Image Menu_Help_Moving_Image
        {
            get
            {
                // Columns 14–27 of help.png.
                if (menu_Help_Moving_Image == null) menu_Help_Moving_Image = GetImageIcon(PathUtility.ImagePath + "help.png", new Point(14, 0), new Size(14, 15));
                return menu_Help_Moving_Image;
            }
        }

        /// <summary>
        /// 帮助按钮按下状态图标
        /// </summary>
        private static Image menu_Help_Down_Image;

        /// <summary>
        /// 帮助按钮按下状态图标
        /// </summary>
        public static Image Menu_Help_Down_Image
        {
            get
            {
                // Columns 28–41 of help.png.
                if (menu_Help_Down_Image == null) menu_Help_Down_Image = GetImageIcon(PathUtility.ImagePath + "help.png", new Point(28, 0), new Size(14, 15));
                return menu_Help_Down_Image;
            }
        }

        /// <summary>
        /// 上箭头图片
        /// </summary>
        private static Image up_Arrow_Image;

        /// <summary>
        /// 上箭头图片
        /// </summary>
        public static Image Up_Arrow_Image
        {
            get
            {
                // Frame 0 of up_down_arrow.png, a square with side equal to the sheet height.
                if (up_Arrow_Image == null) up_Arrow_Image = GetImageIcon(ImageType.UpDownArrow, 0);
                return up_Arrow_Image;
            }
        }

        /// <summary>
        /// 下箭头图片
        /// </summary>
        private static Image down_Arrow_Image;

        /// <summary>
        /// 下箭头图片
        /// </summary>
        public static Image Down_Arrow_Image
        {
            get
            {
                // Frame 1 of up_down_arrow.png: columns h to 2h−1.
                if (down_Arrow_Image == null) down_Arrow_Image = GetImageIcon(ImageType.UpDownArrow, 1);
                return down_Arrow_Image;
            }
        }

        /// <summary>
        /// 上箭头选中状态
        /// </summary>
        private static Image up_Arrow_Selected_Image;

        /// <summary>
        /// 上箭头选中状态
        /// </summary>
        public static Image Up_Arrow_Selected_Image
        {
            get
            {
                // up_down_arrow_write.png holds two 11×11 frames. This is the first, columns 0–10.
                if (up_Arrow_Selected_Image == null) up_Arrow_Selected_Image = GetImageIcon(PathUtility.ImagePath + "up_down_arrow_write.png", new Point(0, 0), new Size(11, 11));
                return up_Arrow_Selected_Image;
            }
        }

        /// <summary>
        /// 下箭头选中状态
        /// </summary>
        private static Image down_Arrow_Selected_Image;

        /// <summary>
        /// 下箭头选中状态
        /// </summary>
        public static Image Down_Arrow_Selected_Image
        {
            get
            {
                // Columns 11–21 of up_down_arrow_write.png.
                if (down_Arrow_Selected_Image == null) down_Arrow_Selected_Image = GetImageIcon(PathUtility.ImagePath + "up_down_arrow_write.png", new Point(11, 0), new Size(11, 11));
                return down_Arrow_Selected_Image;
            }
        }

        /// <summary>
        /// 选中图片
        /// </summary>
        private static Image selected_Image;

        /// <summary>
        /// 选中图片
        /// </summary>
        public static Image Selected_Image
        {
            get
            {
                // A single 13×13 crop from selected_icon.png.
                if (selected_Image == null) selected_Image = GetImageIcon(PathUtility.ImagePath + "selected_icon.png", new Point(0, 0), new Size(13, 13));
                return selected_Image;
            }
        }

        /// <summary>
        /// 水平分割线横向拉动时的图片
        /// </summary>
        private static Image hs_Point_Image;

        /// <summary>
        /// 水平分割线横向拉动时的图片
        /// </summary>
        public static Image Hs_Point_Image
        {
            get
            {
                // A wide, flat 25×3 crop from hs_point_icon.png.
                if (hs_Point_Image == null) hs_Point_Image = GetImageIcon(PathUtility.ImagePath + "hs_point_icon.png", new Point(0, 0), new Size(25, 3));
                return hs_Point_Image;
            }
        }

        /// <summary>
        /// 垂直分割线横向拉动时的图片
        /// </summary>
        private static Image vs_Point_Image;

        /// <summary>
        /// 垂直分割线横向时的图片
        /// </summary>
        public static Image Vs_Point_Image
        {
            get
            {
                // A narrow, tall 3×23 crop from vs_point.png, the transpose-like counterpart of
                // Hs_Point_Image.
                if (vs_Point_Image == null) vs_Point_Image = GetImageIcon(PathUtility.ImagePath + "vs_point.png", new Point(0, 0), new Size(3, 23));
                return vs_Point_Image;
            }
        }

        /// <summary>
        /// 统计数据统一使用同一个按钮常规状态
        /// </summary>
        private static Image statcal_Btn_Image;

        /// <summary>
        /// 统计数据统一使用同一个按钮常规状态
        /// </summary>
        public static Image Statcal_Btn_Image
        {
            get
            {
                // big_button.png holds three 80×24 frames at X = 0, 80 and 160.
                if (statcal_Btn_Image == null) statcal_Btn_Image = GetImageIcon(PathUtility.ImagePath + "big_button.png", new Point(0, 0), new Size(80, 24));
                return statcal_Btn_Image;
            }
        }

        /// <summary>
        /// 统计数据统一使用同一个按钮移动状态
        /// </summary>
        private static Image statcal_Btn_Moving_Image;

        /// <summary>
        /// 统计数据统一使用同一个按钮移动状态
        /// </summary>
        public static Image Statcal_Btn_Moving_Image
        {
            get
            {
                // Columns 80–159 of big_button.png.
                if (statcal_Btn_Moving_Image == null) statcal_Btn_Moving_Image = GetImageIcon(PathUtility.ImagePath + "big_button.png", new Point(80, 0), new Size(80, 24));
                return statcal_Btn_Moving_Image;
            }
        }

        /// <summary>
        /// 统计数据统一使用同一个按钮点击状态
        /// </summary>
        private static Image statcal_Btn_Click_Image;

        /// <summary>
        /// 统计数据统一使用同一个按钮点击状态
        /// </summary>
        public static Image Statcal_Btn_Click_Image
        {
            get
            {
                // Columns 160–239 of big_button.png.
                if (statcal_Btn_Click_Image == null) statcal_Btn_Click_Image = GetImageIcon(PathUtility.ImagePath + "big_button.png", new Point(160, 0), new Size(80, 24));
                return statcal_Btn_Click_Image;
            }
        }

        /// <summary>
        /// 汇总界面上使用同一个贴子按钮常规状态
        /// </summary>
        private static Image drop_Button_Image;

        /// <summary>
        /// 汇总界面上使用同一个贴子按钮常规状态
        /// </summary>
        public static Image Drop_Button_Image
        {
            get
            {
                // drop_button.png uses the same three-frame 80×24 layout as big_button.png.
                if (drop_Button_Image == null) drop_Button_Image = GetImageIcon(PathUtility.ImagePath + "drop_button.png", new Point(0, 0), new Size(80, 24));
                return drop_Button_Image;
            }
        }

        /// <summary>
        ///  汇总界面上使用同一个贴子按钮移动状态
        /// </summary>
        private static Image drop_Button_Moving_Image;

        /// <summary>
        ///  汇总界面上使用同一个贴子按钮移动状态
        /// </summary>
        public static Image Drop_Button_Moving_Image
        {
            get
            {
                // Columns 80–159 of drop_button.png.
                if (drop_Button_Moving_Image == null) drop_Button_Moving_Image = GetImageIcon(PathUtility.ImagePath + "drop_button.png", new Point(80, 0), new Size(80, 24));
                return drop_Button_Moving_Image;
            }
        }

        /// <summary>
        /// 统计界面上使用同一个贴子按钮点击状态
        /// </summary>
        private static Image drop_Button_Click_Image;

        /// <summary>
        /// 统计界面上使用同一个贴子按钮点击状态
        /// </summary>
        public static Image Drop_Button_Click_Image
        {
            get
            {
                // Columns 160–239 of drop_button.png.
                if (drop_Button_Click_Image == null) drop_Button_Click_Image = GetImageIcon(PathUtility.ImagePath + "drop_button.png", new Point(160, 0), new Size(80, 24));
                return drop_Button_Click_Image;
            }
        }

        /// <summary>
        /// 板块战绩展示界面上的打叉图标
        /// </summary>
        private static Image block_cross_marked_image;

        /// <summary>
        /// 板块战绩展示界面上的打叉图标
        /// </summary>
        public static Image Block_cross_marked_image
        {
            get
            {
                // A single 17×17 crop from Market.png.
                if (block_cross_marked_image == null) block_cross_marked_image = GetImageIcon(PathUtility.ImagePath + "Market.png", new Point(0, 0), new Size(17, 17));

                return block_cross_marked_image;
            }
        }

        /// <summary>
        /// 筛选条件工具栏按钮
        /// </summary>
        private static Image menu_ButtonFilter_Image;

        /// <summary>
        /// 筛选条件工具栏按钮
        /// </summary>
        public static Image Menu_ButtonFilter_Image
        {
            get
            {
                // filter.png holds three 20×20 frames at X = 0, 20 and 40.
                if (menu_ButtonFilter_Image == null) menu_ButtonFilter_Image = GetImageIcon(PathUtility.ImagePath + "filter.png", new Point(0, 0), new Size(20, 20));
                return menu_ButtonFilter_Image;
            }
        }

        /// <summary>
        /// 没有筛选工具栏按钮
        /// </summary>
        private static Image menu_ButtonFilter_No_Image;

        /// <summary>
        /// 没有筛选工具栏按钮
        /// </summary>
        public static Image Menu_ButtonFilter_No_Image
        {
            get
            {
                // Columns 20–39 of filter.png.
                if (menu_ButtonFilter_No_Image == null) menu_ButtonFilter_No_Image = GetImageIcon(PathUtility.ImagePath + "filter.png", new Point(20, 0), new Size(20, 20));
                return menu_ButtonFilter_No_Image;
            }
        }

        /// <summary>
        /// 没有筛选工具栏按钮感应状态
        /// </summary>
        private static Image menu_ButtonFilter_No_Image_Hover;

        /// <summary>
        /// 没有筛选工具栏按钮感应状态
        /// </summary>
        public static Image Menu_ButtonFilter_No_Image_Hover
        {
            get
            {
                // Columns 40–59 of filter.png.
                if (menu_ButtonFilter_No_Image_Hover == null) menu_ButtonFilter_No_Image_Hover = GetImageIcon(PathUtility.ImagePath + "filter.png", new Point(40, 0), new Size(20, 20));
                return menu_ButtonFilter_No_Image_Hover;
            }
        }

        /// <summary>
        /// 清除筛选条件工具栏按钮
        /// </summary>
        private static Image menu_ButtonCancelFilter_Image;

        /// <summary>
        /// 清除筛选条件工具栏按钮
        /// </summary>
        public static Image Menu_ButtonCancelFilter_Image
        {
            get
            {
                // clearFilter.png uses the same three-frame 20×20 layout as filter.png.
                if (menu_ButtonCancelFilter_Image == null) menu_ButtonCancelFilter_Image = GetImageIcon(PathUtility.ImagePath + "clearFilter.png", new Point(0, 0), new Size(20, 20));
                return menu_ButtonCancelFilter_Image;
            }
        }

        /// <summary>
        /// 解锁工具栏按钮
        /// </summary>
        private static Image menu_ButtonCancel_No_Filter_Image;

        /// <summary>
        /// 解锁工具栏按钮
        /// </summary>
        public static Image Menu_ButtonCancel_No_Filter_Image
        {
            get
            {
                // Columns 20–39 of clearFilter.png.
                if (menu_ButtonCancel_No_Filter_Image == null) menu_ButtonCancel_No_Filter_Image = GetImageIcon(PathUtility.ImagePath + "clearFilter.png", new Point(20, 0), new Size(20, 20));
                return menu_ButtonCancel_No_Filter_Image;
            }
        }

        /// <summary>
        /// 解锁工具栏按钮感应状态
        /// </summary>
        private static Image menu_ButtonCancel_No_Filter_Image_Hover;

        /// <summary>
        /// 解锁工具栏按钮感应状态
        /// </summary>

        public static Image Menu_ButtonCancel_No_Filter_Image_Hover
        {
            get
            {
                // Columns 40–59 of clearFilter.png.
                if (menu_ButtonCancel_No_Filter_Image_Hover == null) menu_ButtonCancel_No_Filter_Image_Hover = GetImageIcon(PathUtility.ImagePath + "clearFilter.png", new Point(40, 0), new Size(20, 20));
                return menu_ButtonCancel_No_Filter_Image_Hover;
            }
        }

        /// <summary>
        /// 筛选条件重置图标
        /// </summary>
        private static Image filter_Reset_Image;

        /// <summary>
        /// 筛选条件重置图标
        /// </summary>
        public static Image Filter_Reset_Image
        {
            get
            {
                // filter_close.png holds two 15×15 frames. This is the first.
                if (filter_Reset_Image == null) filter_Reset_Image = GetImageIcon(PathUtility.ImagePath + "filter_close.png", new Point(0, 0), new Size(15, 15));
                return filter_Reset_Image;
            }
        }

        /// <summary>
        /// 筛选条件重置点击状态
        /// </summary>
        private static Image filter_Reset_Click_Image;

        /// <summary>
        /// 筛选条件重置点击状态
        /// </summary>
        public static Image Filter_Reset_Click_Image
        {
            get
            {
                // Columns 15–29 of filter_close.png.
                if (filter_Reset_Click_Image == null) filter_Reset_Click_Image = GetImageIcon(PathUtility.ImagePath + "filter_close.png", new Point(15, 0), new Size(15, 15));
                return filter_Reset_Click_Image;
            }
        }

        /// <summary>
        /// 消息提示界面左侧正常状态图标
        /// </summary>
        private static Image msgImage;

        /// <summary>
        /// 消息提示界面左侧正常状态图标
        /// </summary>
        public static Image MsgImage
        {
            get
            {
                // A single 68×68 crop from msg.png.
                if (msgImage == null) msgImage = GetImageIcon(PathUtility.ImagePath + "msg.png", new Point(0, 0), new Size(68, 68));

                return msgImage;
            }
        }

        /// <summary>
        /// 消息提示界面左侧成功图标
        /// </summary>
        private static Image succImage;

        /// <summary>
        /// 消息提示界面左侧成功图标
        /// </summary>
        public static Image SuccessImage
        {
            get
            {
                // A single 68×68 crop from ok.png, the same size as MsgImage.
                if (succImage == null) succImage = GetImageIcon(PathUtility.ImagePath + "ok.png", new Point(0, 0), new Size(68, 68));

                return succImage;
            }
        }

        /// <summary>
        /// 行情菜单栏的刷新按钮图标
        /// </summary>
        private static Image refresh_Image;

        /// <summary>
        /// 行情菜单栏的刷新按钮图标
        /// </summary>
        public static Image Refresh_Image
        {
            get
            {
                // A single 14×14 crop from refresh.png.
                if (refresh_Image == null) refresh_Image = GetImageIcon(PathUtility.ImagePath + "refresh.png", new Point(0, 0), new Size(14, 14));

                return refresh_Image;
            }
        }

        /// <summary>
        /// 行情菜单栏的锁图标
        /// </summary>
        private static Image lock_Image;

        /// <summary>
        /// 行情菜单栏的锁图标
        /// </summary>
        public static Image Lock_Image
        {
            get
            {
                // A 13×15 crop from lock.png.
                if (lock_Image == null) lock_Image = GetImageIcon(PathUtility.ImagePath + "lock.png", new Point(0, 0), new Size(13, 15));

                return lock_Image;
            }
        }

        /// <summary>
        /// 行情菜单栏的挂革命图标
        /// </summary>
        private static Image lock_Private_Image;

        /// <summary>
        /// 行情菜单栏的挂革命图标
        /// </summary>
        public static Image Lock_Private_Image
        {
            get
            {
                // A 10×13 crop from lock_privi_net.png.
                if (lock_Private_Image == null) lock_Private_Image = GetImageIcon(PathUtility.ImagePath + "lock_privi_net.png", new Point(0, 0), new Size(10, 13));
                return lock_Private_Image;
            }
        }

        /// <summary>
        /// 增加页签子窗体的按钮图标白色
        /// </summary>
        private static Image tab_add_white_Image;

        /// <summary>
        /// 增加页签子窗体的按钮图标白色
        /// </summary>
        public static Image Tab_Add_White_Image
        {
            get
            {
                // A single 13×13 crop from addtab.png.
                if (tab_add_white_Image == null) tab_add_white_Image = GetImageIcon(PathUtility.ImagePath + "addtab.png", new Point(0, 0), new Size(13, 13));

                return tab_add_white_Image;
            }
        }

        /// <summary>
        /// 关闭页签子窗体的按钮图标白色
        /// </summary>
        private static Image tab_Close_white_Image;

        /// <summary>
        /// 关闭页签子窗体的按钮图标白色
        /// </summary>
        public static Image Tab_Close_White_Image
        {
            get
            {
                // A single 10×10 crop from closetab.png.
                if (tab_Close_white_Image == null) tab_Close_white_Image = GetImageIcon(PathUtility.ImagePath + "closetab.png", new Point(0, 0), new Size(10, 10));

                return tab_Close_white_Image;
            }
        }

        /// <summary>
        /// 序时行情窗体上的关闭子窗体的按钮图标
        /// </summary>
        private static Image tab_Close_Image;

        /// <summary>
        /// 序时行情窗体上的关闭子窗体的按钮图标
        /// </summary>
        public static Image Tab_Close_Image
        {
            get
            {
                // tab_close.png holds two 13×13 frames. This is the first.
                if (tab_Close_Image == null) tab_Close_Image = GetImageIcon(PathUtility.ImagePath + "tab_close.png", new Point(0, 0), new Size(13, 13));

                return tab_Close_Image;
            }
        }

        /// <summary>
        /// 序时行情窗体上的关闭子窗体的按钮图标感应
        /// </summary>
        private static Image tab_Close_Click_Image;

        /// <summary>
        /// 序时行情窗体上的关闭子窗体的按钮图标感应
        /// </summary>
        public static Image Tab_Close_Click_Image
        {
            get
            {
                // Columns 13–25 of tab_close.png.
                if (tab_Close_Click_Image == null) tab_Close_Click_Image = GetImageIcon(PathUtility.ImagePath + "tab_close.png", new Point(13, 0), new Size(13, 13));

                return tab_Close_Click_Image;
            }
        }

        /// <summary>
        ///  序时行情窗体上的增加子窗体的按钮图标白色
        /// </summary>
        private static Image tab_Add_Image;

        /// <summary>
        ///  序时行情窗体上的增加子窗体的按钮图标白色
        /// </summary>
        public static Image Tab_Add_Image
        {
            get
            {
                // tab_add.png holds three 18×18 frames at X = 0, 18 and 36.
                if (tab_Add_Image == null) tab_Add_Image = GetImageIcon(PathUtility.ImagePath + "tab_add.png", new Point(0, 0), new Size(18, 18));

                return tab_Add_Image;
            }
        }


        /// <summary>
        /// 序时行情窗体上的增加子窗体的按钮图标白色
        /// </summary>
        private static Image tab_Add_Moving_Image;

        /// <summary>
        /// 序时行情窗体上的增加子窗体的按钮图标白色
        /// </summary>
        public static Image Tab_Add_Moving_Image
        {
            get
            {
                // Columns 18–35 of tab_add.png.
                if (tab_Add_Moving_Image == null) tab_Add_Moving_Image = GetImageIcon(PathUtility.ImagePath + "tab_add.png", new Point(18, 0), new Size(18, 18));
                return tab_Add_Moving_Image;
            }
        }


        /// <summary>
        /// 序时行情窗体上的增加子窗体的按钮图标白色
        /// </summary>
        private static Image tab_Add_Click_Image;
        /// <summary>
        /// 序时行情窗体上的增加子窗体的按钮图标白色
        /// </summary>
        public static Image Tab_Add_Click_Image
        {
            get
            {
                // Columns 36–53 of tab_add.png.
                if (tab_Add_Click_Image == null) tab_Add_Click_Image = GetImageIcon(PathUtility.ImagePath + "tab_add.png", new Point(36, 0), new Size(18, 18));
                return tab_Add_Click_Image;
            }
        }

        /// <summary>
        /// 右按钮图标
        /// </summary>
        private static Image tab_Right_Image;

        /// <summary>
        /// 右按钮图标
        /// </summary>
        public static Image Tab_Right_Image
        {
            get
            {
                // tab_right.png holds four 11×11 frames: grey at X = 0, normal at 11, moving at 22
                // and click at 33. The normal image is the second frame, columns 11–21.
                if (tab_Right_Image == null) tab_Right_Image = GetImageIcon(PathUtility.ImagePath + "tab_right.png", new Point(11, 0), new Size(11, 11));
                return tab_Right_Image;
            }
        }

        /// <summary>
        /// 右灰色按钮图标
        /// </summary>
        private static Image tab_Right_Grey_Image;

        /// <summary>
        ///  右灰色按钮图标
        /// </summary>
        public static Image Tab_Right_Grey_Image
        {
            get
            {
                // The grey frame of tab_right.png, columns 0–10.
                if (tab_Right_Grey_Image == null) tab_Right_Grey_Image = GetImageIcon(PathUtility.ImagePath + "tab_right.png", new Point(0, 0), new Size(11, 11));
                return tab_Right_Grey_Image;
            }
        }

        /// <summary>
        /// 右感应按钮图标
        /// </summary>
        private static Image tab_Right_Moving_Image;

        /// <summary>
        ///  右感应按钮图标
        /// </summary>
        public static Image Tab_Right_Moving_Image
        {
            get
            {
                // Columns 22–32 of tab_right.png.
                if (tab_Right_Moving_Image == null) tab_Right_Moving_Image = GetImageIcon(PathUtility.ImagePath + "tab_right.png", new Point(22, 0), new Size(11, 11));

                return tab_Right_Moving_Image;
            }
        }

        /// <summary>
        /// 右点击按钮图标
        /// </summary>
        private static Image tab_Right_Click_Image;

        /// <summary>
        /// 右点击按钮图标
        /// </summary>
        public static Image Tab_Right_Click_Image
        {
            get
            {
                // Columns 33–43 of tab_right.png, so the file must be at least 44 wide.
                if (tab_Right_Click_Image == null) tab_Right_Click_Image = GetImageIcon(PathUtility.ImagePath + "tab_right.png", new Point(33, 0), new Size(11, 11));

                return tab_Right_Click_Image;
            }
        }

        /// <summary>
        /// 左按钮图标
        /// </summary>
        private static Image tab_Left_Image;

        /// <summary>
        /// 左按钮图标
        /// </summary>
        public static Image Tab_Left_Image
        {
            get
            {
                // tab_left.png uses the same order as tab_right.png. The normal image is columns
                // 11–21.
                if (tab_Left_Image == null) tab_Left_Image = GetImageIcon(PathUtility.ImagePath + "tab_left.png", new Point(11, 0), new Size(11, 11));

                return tab_Left_Image;
            }
        }

        /// <summary>
        /// 左灰色按钮图标
        /// </summary>
        private static Image tab_Left_Grey_Image;

        /// <summary>
        /// 左灰色按钮图标
        /// </summary>
        public static Image Tab_Left_Grey_Image
        {
            get
            {
                // The grey frame of tab_left.png, columns 0–10.
                if (tab_Left_Grey_Image == null) tab_Left_Grey_Image = GetImageIcon(PathUtility.ImagePath + "tab_left.png", new Point(0, 0), new Size(11, 11));

                return tab_Left_Grey_Image;
            }
        }

        /// <summary>
        /// 左感应按钮图标
        /// </summary>
        private static Image tab_Left_Moving_Image;
        /// <summary>
        /// 左感应按钮图标
        /// </summary>
        public static Image Tab_Left_Moving_Image
        {
            get
            {
                // Columns 22–32 of tab_left.png.
                if (tab_Left_Moving_Image == null) tab_Left_Moving_Image = GetImageIcon(PathUtility.ImagePath + "tab_left.png", new Point(22, 0), new Size(11, 11));

                return tab_Left_Moving_Image;
            }
        }

        /// <summary>
        /// 左点击按钮图标
        /// </summary>
        private static Image tab_Left_Click_Image;

        /// <summary>
        /// 左点击按钮图标
        /// </summary>
        public static Image Tab_Left_Click_Image
        {
            get
            {
                // Columns 33–43 of tab_left.png.
                if (tab_Left_Click_Image == null) tab_Left_Click_Image = GetImageIcon(PathUtility.ImagePath + "tab_left.png", new Point(33, 0), new Size(11, 11));

                return tab_Left_Click_Image;
            }
        }

        #endregion


        /// <summary>
        /// Cuts frame index out of a horizontal strip of square frames, where each frame's side is
        /// the sheet's height h and frame n starts at X = h·n. There is no try/catch here, so a
        /// failure to load the file reaches whoever read the property.
        /// </summary>
        private static Image GetImageIcon(ImageType iType, int index)
        {

            string filePath = "";
            // Maps each handled ImageType to its sprite file under PathUtility.ImagePath; the
            // frame layout is decided by the sheet's own height, not by anything in this switch.
            switch (iType)
            {
                case ImageType.ButtonRunImage:
                    filePath = PathUtility.ImagePath + "sheet_btn.png";
                    break;
                case ImageType.CheckboxImage:
                    filePath = PathUtility.ImagePath + "checkbox.png";
                    break;
                case ImageType.Collect:
                    filePath = PathUtility.ImagePath + "collect_icon.png";
                    break;
                case ImageType.DetailsImage:
                    filePath = PathUtility.ImagePath + "btn_deail.png";
                    break;
                case ImageType.EditImage:
                    filePath = PathUtility.ImagePath + "edit_icon.png";
                    break;
                case ImageType.FileterImage:
                    filePath = PathUtility.ImagePath + "filter_icon.png";
                    break;
                case ImageType.TreeArrowImage:
                    filePath = PathUtility.ImagePath + "tree_arrow.png";
                    break;
                case ImageType.AddImage:
                    filePath = PathUtility.ImagePath + "btn_add.png";
                    break;
                case ImageType.TabImage:
                    filePath = PathUtility.ImagePath + "btn_tab.png";
                    break;
                case ImageType.FloderImage:
                    filePath = PathUtility.ImagePath + "folder.png";
                    break;
                case ImageType.DeleteImage:
                    filePath = PathUtility.ImagePath + "delete.png";
                    break;
                case ImageType.CancelImage:
                    filePath = PathUtility.ImagePath + "cancel_asc.png";
                    break;
                case ImageType.AddCatagoryImage:
                    filePath = PathUtility.ImagePath + "add_normal.png";
                    break;
                case ImageType.AddCatagorySelectedImage:
                    filePath = PathUtility.ImagePath + "add_up.png";
                    break;
                case ImageType.SeperateImage:
                    filePath = PathUtility.ImagePath + "seperate.png";
                    break;
                case ImageType.ExcelImage:
                    filePath = PathUtility.ImagePath + "excel.png";
                    break;
                case ImageType.HelpImage:
                    filePath = PathUtility.ImagePath + "help.png";
                    break;
                case ImageType.Left_Arrow_Image:
                    filePath = PathUtility.ImagePath + "left.png";
                    break;
                case ImageType.Right_Arrow_Image:
                    filePath = PathUtility.ImagePath + "right.png";
                    break;
                case ImageType.Search_Image:

                    filePath = PathUtility.ImagePath + "search.png";

                    break;
                case ImageType.CommonCheckBoxImage:

                    filePath = PathUtility.ImagePath + "common_checkbox.png";

                    break;
                case ImageType.UpDownArrow:
                    filePath = PathUtility.ImagePath + "up_down_arrow.png";

                    break;
                default:
                    break;
            }

            // Loads the whole sheet from disk on every call; only the caller's cached field
            // prevents repeated loads.
            Bitmap bitmap = new Bitmap(filePath);
            Bitmap icon;

            // The output is square, with its side set to the sheet height. For a 16-pixel-high
            // sheet this is a 16×16 bitmap whatever the sheet's width.
            icon = new Bitmap(bitmap.Height, bitmap.Height);

            // Integer division gives the number of whole frames. A 70×14 sheet has 5 frames
            // (indices 0–4), so index 5 returns null. A 75×14 sheet also has 5 frames, and its
            // last 5 columns are never read.
            if (bitmap.Width / bitmap.Height <= index)
            {
                return null;
            }

            // Copies column by column. Source column h·index + x maps to output column x, and rows
            // map one to one. With h = 16 and index 2, this copies source columns 32–47.
            for (int x = 0; x < icon.Width; x++)
            {
                for (int y = 0; y < icon.Height; y++)
                {
                    icon.SetPixel(x, y, bitmap.GetPixel(bitmap.Height * index + x, y));
                }
            }

            return icon;
        }

        /// <summary>
        /// Copies the rectangle at location with the given size into a new Bitmap. Any failure,
        /// including a missing file or a rectangle that runs past the sheet's edges, is logged and
        /// turned into null.
        /// </summary>
        public static Image GetImageIcon(string imagePath, Point location, Size size)
        {
            try
            {
                // The source sheet is reloaded on each call, so two properties cropping the same
                // file each pay for their own load.
                Bitmap bitmap = new Bitmap(imagePath), icon;

                icon = new Bitmap(size.Width, size.Height);

                // Loops run over source coordinates, and location is subtracted for the
                // destination. With location (80,0) and size 80×23, source columns 80–159 land in
                // output columns 0–79.
                for (int x = location.X; x < location.X + size.Width; x++)
                {
                    for (int y = location.Y; y < location.Y + size.Height; y++)
                    {
                        // GetPixel throws ArgumentOutOfRangeException when x or y falls outside
                        // the sheet. That is caught below, so an oversized size or offset yields
                        // null rather than a partial image.
                        icon.SetPixel(x - location.X, y - location.Y, bitmap.GetPixel(x, y));
                    }
                }

                return icon;
            }
            catch(Exception ex)
            {
                // Logs the exception text with a fixed prefix and returns null. The calling
                // property then leaves its field null, so the next read retries the whole load and
                // crop.
                LogUtility.LogMessage("数据中心:ImageIconManager初始化异常" + ex);

                return null;
            }
        }

        /// <summary>
        /// Stretches a slice of the sheet, starting at location.X and oldWidth wide, to width
        /// pixels. It keeps cutHeaderWidth edge columns at each side and fills the middle by
        /// repeating one column. Only location.X is used: rows always run from 0 to the sheet's
        /// height.
        /// </summary>
        public static Image GetImage(string path, int width, Point location, int oldWidth, int cutHeaderWidth = 2)
        {
            try
            {
                // The output is width wide and exactly as tall as the whole source sheet, so
                // callers get the full height whatever Y they pass.
                Bitmap bitmap = new Bitmap(path), icon = new Bitmap(width, bitmap.Height);
                // Copies the left edge unchanged. With the default cutHeaderWidth of 2, source
                // columns location.X and location.X+1 become output columns 0 and 1.
                for (int x = location.X; x < location.X + cutHeaderWidth; x++)
                {
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        icon.SetPixel(x - location.X, y, bitmap.GetPixel(x, y));
                    }
                }

                // Fills output columns cutHeaderWidth to width−cutHeaderWidth−1 with the single
                // source column location.X + 5. With width 92 and the default edge of 2, this
                // covers output columns 2–89.
                for (int x = location.X + cutHeaderWidth; x < location.X + icon.Width - cutHeaderWidth; x++)
                {
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        icon.SetPixel(x - location.X, y, bitmap.GetPixel(location.X + 5, y));
                    }
                }
                // Counts down from cutHeaderWidth so the rightmost source edge columns map to the
                // rightmost output columns in the same order.
                int rightOffset = cutHeaderWidth;
                // The loop variable only sets the number of iterations (cutHeaderWidth). Pixel
                // positions come from rightOffset, which ties the right edge to the output width
                // rather than to the slice's source position.
                for (int x = location.X + oldWidth - cutHeaderWidth; x < location.X + oldWidth; x++)
                {
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        // With location.X 62, oldWidth 62 and width 92, the first pass copies
                        // source column 122 to output column 90, and the second copies source
                        // column 123 to output column 91.
                        icon.SetPixel(icon.Width - rightOffset, y, bitmap.GetPixel(location.X + oldWidth - rightOffset, y));
                    }
                    // Moves one column to the right in both the source edge and the output edge
                    // for the next pass.
                    rightOffset--;
                }

                // Returns the stretched bitmap. Unlike the string overload of GetImageIcon, any
                // exception here is dropped without logging and the caller simply gets null.
                return icon;
            }
            catch { return null; }
        }
    }
}
