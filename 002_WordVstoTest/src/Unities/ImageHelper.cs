/*
 * Locates add-in resources under the application base directory and loads images on demand. The
 * WPF BitmapImage properties load through GetImage, and the System.Drawing Image properties crop a
 * fixed top-left square through GetImageIcon. Each property stores its result in a static field
 * through ??=, so a load that failed and gave null is tried again on the next access. Two
 * dictionaries map file extensions to icon paths or to 40 by 40 cropped icons. The loaders swallow
 * exceptions and return null, so callers receive null rather than an error for a missing or
 * unreadable file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace WordVstoTest.Unities;

public static class ImageHelper
{
    /// <summary>
    /// Every path is built once, at type initialisation, from
    /// AppDomain.CurrentDomain.BaseDirectory. GifPath is the WordVsto folder itself rather than a
    /// file.
    /// </summary>
    public static string ImagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"WordVsto", "Resources", "images");

    public static string GifPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"WordVsto");

    public static string ConfigPath =
        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WordVsto", "config.ini");

    public static string GuidePath =
        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WordVsto", "choiceReportEditorGuid.docx");

    public static string IconFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WordVsto", "Resources", "images", "file.ico");

    private static BitmapImage _imgAddAssociate;
    public static BitmapImage ImgAddAssociate => _imgAddAssociate ??= GetImage("addAssociate.png");

    private static BitmapImage _imgdelete_clipitem;
    public static BitmapImage Imgdelete_clipitem => _imgdelete_clipitem ??= GetImage("delete_clipitem.png");

    private static BitmapImage _imgclear_clipitem;
    public static BitmapImage Imgclear_clipitem => _imgclear_clipitem ??= GetImage("clear_clip.png");

    private static BitmapImage _imgOnTop;
    public static BitmapImage ImgOnTop => _imgOnTop ??= GetImage("ontop.png");

    private static BitmapImage _imgCancelTop;
    public static BitmapImage ImgCancelTop => _imgCancelTop ??= GetImage("canceltop.png");

    private static BitmapImage _warn_img;
    public static BitmapImage warn_img => _warn_img ??= GetImage("warn.png");

    private static BitmapImage _warn_num_img;
    public static BitmapImage warn_num_img => _warn_num_img ??= GetImage("warnNum.png");

    private static BitmapImage _pass_img;
    public static BitmapImage pass_img=> _pass_img ??= GetImage("pass.png");

    private static BitmapImage _pass_num_img;
    public static BitmapImage pass_num_img => _pass_num_img ??= GetImage("passNum.png");

    private static BitmapImage _none_img;
    public static BitmapImage none_img => _none_img ??= GetImage("none.png");


    private static BitmapImage pdf_dark;
    public static BitmapImage Pdf_dark => pdf_dark ??= GetImage("pdf_dark.png");

    private static BitmapImage pdf_light;
    public static BitmapImage Pdf_light => pdf_light ??= GetImage("pdf_light.png");

    private static BitmapImage excelTableIcon;
    public static BitmapImage ExcelTableIcon => excelTableIcon ??= GetImage("ExcelTableIcon.png");

    private static BitmapImage file_mark;
    public static BitmapImage File_mark => file_mark ??= GetImage("file_mark.png");

    private static BitmapImage imageIcon;
    public static BitmapImage ImageIcon => imageIcon ??= GetImage("ImageIcon.png");

    private static BitmapImage textIcon;
    public static BitmapImage TextIcon => textIcon ??= GetImage("TextIcon.png");
    private static BitmapImage file_excel;
    public static BitmapImage File_excel => file_excel ??= GetImage("file_excel.png");
    private static BitmapImage file_excel_gray;
    public static BitmapImage File_excel_gray => file_excel_gray ??= GetImage("file_excel_gray.png");

    private static BitmapImage top;
    public static BitmapImage Top => top ??= GetImage("top.png");

    private static BitmapImage top_gray;
    public static BitmapImage Top_gray => top_gray ??= GetImage("top_gray.png");

    private static BitmapImage info_green;
    public static BitmapImage Info_green => info_green ??= GetImage("info_green.png");

    private static BitmapImage info_red;
    public static BitmapImage Info_red => info_red ??= GetImage("info_red.png");

    private static BitmapImage link_green;
    public static BitmapImage Link_green => link_green ??= GetImage("link_green.png");

    private static BitmapImage link_gray;
    public static BitmapImage Link_gray => link_gray ??= GetImage("link_gray.png");

    /// <summary>
    /// An empty path selects ImagePath; any other path is used as the folder for imageName. The
    /// check compares with the literal empty string, so a null path reaches Path.Combine, which
    /// throws. That exception, like any other raised while building the Uri or the image, is
    /// swallowed and null is returned.
    /// </summary>
    public static BitmapImage GetImage(string imageName, string path = "")
    {
        try
        {
            return new BitmapImage(new Uri(Path.Combine(path == "" ? ImagePath : path, imageName)));
        }
        catch (Exception)
        {
        }

        return null;
    }

    public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
    {
        // The bitmap is encoded as PNG into memory and rewound so BitmapImage reads from the
        // start. CacheOption OnLoad makes the image read the whole stream during EndInit. That is
        // why the using block can dispose the stream while the returned image stays usable.
        using (MemoryStream ms = new MemoryStream())
        {
            bitmap.Save(ms, ImageFormat.Png);
            ms.Position = 0;
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();
            return bitmapImage;
        }
    }


    private static Image check;
    /// <summary>
    /// Check, Exit, Login, AddAssociate, Total and Cut take the top-left 30 by 30 pixels of their
    /// files. The radio images take 15 by 15 and the rest 16 by 16. These are crops, not resizes.
    /// </summary>
    public static Image Check => check ??= GetImageIcon(Path.Combine(ImagePath, "check.png"), new Point(0, 0), new Size(30, 30));

    private static Image warnNum;
    public static Image WarnNum => warnNum ??= GetImageIcon(Path.Combine(ImagePath, "warnNum.png"), new Point(0, 0), new Size(16, 16));

    private static Image passNum;
    public static Image PassNum => passNum ??= GetImageIcon(Path.Combine(ImagePath, "passNum.png"), new Point(0, 0), new Size(16, 16));

    private static Image exit;
    public static Image Exit => exit ??= GetImageIcon(Path.Combine(ImagePath, "exit.png"), new Point(0, 0), new Size(30, 30));

    private static Image login;
    public static Image Login => login ??= GetImageIcon(Path.Combine(ImagePath, "login.png"), new Point(0, 0), new Size(30, 30));

    private static Image addAssociate;
    public static Image AddAssociate => addAssociate ??= GetImageIcon(Path.Combine(ImagePath, "addAssociate.png"), new Point(0, 0), new Size(30, 30));

    private static Image total;
    public static Image Total => total ??= GetImageIcon(Path.Combine(ImagePath, "total.png"), new Point(0, 0), new Size(30, 30));

    private static Image cut;
    public static Image Cut => cut ??= GetImageIcon(Path.Combine(ImagePath, "cut.png"), new Point(0, 0), new Size(30, 30));

    private static Image radio_g;
    public static Image Radio_g => radio_g ??= GetImageIcon(Path.Combine(ImagePath, "radio_g.png"), new Point(0, 0), new Size(15, 15));


    private static Image radio_y;
    public static Image Radio_y => radio_y ??= GetImageIcon(Path.Combine(ImagePath, "radio_y.png"), new Point(0, 0), new Size(15, 15));

    private static Image help;
    public static Image Help => help ??= GetImageIcon(Path.Combine(ImagePath, "help.png"), new Point(0, 0), new Size(16, 16));

    private static Image record;
    public static Image Record => record ??= GetImageIcon(Path.Combine(ImagePath, "record.png"), new Point(0, 0), new Size(16, 16));

    /// <summary>
    /// Copies the rectangle of the given size starting at location out of the file, pixel by pixel,
    /// into a new bitmap of that size. For location (0,0) and size 16 by 16 on a 32 by 32 image,
    /// the result is the top-left quarter at full scale. If the rectangle reaches past the source
    /// image, GetPixel throws, and like a missing file this ends in a null result.
    /// </summary>
    public static Image GetImageIcon(string imagePath, Point location, Size size)
    {
        try
        {
            Bitmap bitmap = new Bitmap(imagePath);
            Bitmap icon = new Bitmap(size.Width, size.Height);
            // i and j are source coordinates; subtracting location maps them to 0-based
            // coordinates in the icon.
            for (var i = location.X; i < location.X + size.Width; i++)
            {
                for (var j = location.Y; j < location.Y + size.Height; j++)
                {
                    icon.SetPixel(i - location.X, j - location.Y, bitmap.GetPixel(i, j));
                }
            }

            return icon;
        }
        catch (Exception)
        {
        }

        return null;
    }

    private static Dictionary<string, string> _objImgDic;
    public static Dictionary<string, string> ObjImgDic
    {
        get
        {
            // The map is rebuilt when it is null or empty. Keys are lowercase extensions without a
            // dot and use the default case-sensitive comparer, so a lookup of "PDF" finds nothing.
            // Both spellings of each Office format share one icon, and "other" is an entry callers
            // may use for extensions not listed.
            if (_objImgDic == null || _objImgDic.Count == 0)
            {
                _objImgDic = new Dictionary<string, string>();
                _objImgDic["ppt"] = Path.Combine(ImagePath, "ppt.ico");
                _objImgDic["pptx"] = Path.Combine(ImagePath, "ppt.ico");
                _objImgDic["doc"] = Path.Combine(ImagePath, "word.ico");
                _objImgDic["docx"] = Path.Combine(ImagePath, "word.ico");
                _objImgDic["xls"] = Path.Combine(ImagePath, "excel.ico");
                _objImgDic["xlsx"] = Path.Combine(ImagePath, "excel.ico");
                _objImgDic["pdf"] = Path.Combine(ImagePath, "pdf.ico");
                _objImgDic["other"] = Path.Combine(ImagePath, "other.ico");
            }
            return _objImgDic;
        }
    }

    private static Dictionary<string, Image> _objSpireImgDic;
    public static Dictionary<string, Image> ObjSpireImgDic
    {
        get
        {
            // Each value is a 40 by 40 crop of the icon file, and it is null where cropping
            // failed. Null values still count, so once built the map holds eight entries and is
            // not rebuilt. This differs from the lazy properties above, which retry after a null
            // load.
            if (_objSpireImgDic == null || _objSpireImgDic.Count == 0)
            {
                _objSpireImgDic = new Dictionary<string, Image>();
                _objSpireImgDic["ppt"] = GetImageIcon(Path.Combine(ImagePath, "ppt.ico"), new Point(0, 0), new Size(40, 40));
                _objSpireImgDic["pptx"] = GetImageIcon(Path.Combine(ImagePath, "ppt.ico"), new Point(0, 0), new Size(40, 40));
                _objSpireImgDic["doc"] = GetImageIcon(Path.Combine(ImagePath, "word.ico"), new Point(0, 0), new Size(40, 40));
                _objSpireImgDic["docx"] = GetImageIcon(Path.Combine(ImagePath, "word.ico"), new Point(0, 0), new Size(40, 40));
                _objSpireImgDic["xls"] = GetImageIcon(Path.Combine(ImagePath, "excel.ico"), new Point(0, 0), new Size(40, 40));
                _objSpireImgDic["xlsx"] = GetImageIcon(Path.Combine(ImagePath, "excel.ico"), new Point(0, 0), new Size(40, 40));
                _objSpireImgDic["pdf"] = GetImageIcon(Path.Combine(ImagePath, "pdf.ico"), new Point(0, 0), new Size(40, 40));
                _objSpireImgDic["other"] = GetImageIcon(Path.Combine(ImagePath, "other.ico"), new Point(0, 0), new Size(40, 40));
            }
            return _objSpireImgDic;
        }
    }
}
