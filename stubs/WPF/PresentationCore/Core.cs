// Stands in for WPF's PresentationCore at run time under Mono: elements keep their values and
// raise nothing on their own (nothing is drawn); the clipboard is the clipboard stand-in of
// stubs/Windows.
namespace System.Windows
{
    public enum Visibility { Visible = 0, Hidden = 1, Collapsed = 2 }

    public class RoutedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}

namespace System.Windows.Input
{
    public class KeyEventArgs : RoutedEventArgs { }
}

namespace System.Windows
{
    public class UIElement : Media.Visual
    {
        public Media.Transform RenderTransform { get; set; }
        public event DependencyPropertyChangedEventHandler IsVisibleChanged;
        /// <summary>
        /// Unlike WPF, which returns false when the element cannot take focus, this stub always
        /// returns true and moves no focus.
        /// </summary>
        public bool Focus() => true;
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; }
        public static implicit operator Duration(TimeSpan timeSpan) => new Duration(timeSpan);
    }

    public static class DataFormats
    {
        public static readonly string Text = "Text";
        public static readonly string Html = "HTML Format";
        public static readonly string Bitmap = "Bitmap";
    }

    public static class Clipboard
    {
        public static void SetText(string text)
        {
            var package = new global::Windows.ApplicationModel.DataTransfer.DataPackage();
            package.SetText(text);
            global::Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);
        }
    }
}

namespace System.Windows.Media
{
    public class Visual : DependencyObject { }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color FromRgb(byte r, byte g, byte b) => new Color { A = 255, R = r, G = g, B = b };
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
    }

    public static class Colors
    {
        public static Color White => Color.FromRgb(255, 255, 255);
        public static Color Black => Color.FromRgb(0, 0, 0);
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
    }

    public abstract class Brush : Freezable { }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public static class Brushes
    {
        /// <summary>
        /// WPF hands back one shared, frozen brush for each named colour, but this stub makes a
        /// new, unfrozen brush on every get, so two reads are never the same instance.
        /// </summary>
        public static SolidColorBrush Black => new SolidColorBrush(Colors.Black);
        public static SolidColorBrush White => new SolidColorBrush(Colors.White);
        public static SolidColorBrush Transparent => new SolidColorBrush(Colors.Transparent);
    }

    public abstract class Transform : Animation.Animatable { }

    public sealed class TranslateTransform : Transform
    {
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double), typeof(TranslateTransform), new PropertyMetadata(0.0));
    }

    public sealed class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    /// <summary>Written as a string, as WPF's image converter writes an image (JSON keeps its text, not its pixels).</summary>
    [ComponentModel.TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Freezable
    {
        public abstract double Width { get; }
        public abstract double Height { get; }
    }

    public class ImageSourceConverter : ComponentModel.TypeConverter { }
}

namespace System.Windows.Media.Animation
{
    public enum FillBehavior { HoldEnd = 0, Stop = 1 }

    /// <summary>Nothing is drawn, so an animation takes no time: the property reaches its end value at once (or goes back to its base value with FillBehavior.Stop) and Completed is raised.</summary>
    public abstract class Animatable : Freezable
    {
        public void BeginAnimation(DependencyProperty dp, AnimationTimeline animation)
        {
            // In WPF a null animation removes any animations running on the property, but in this
            // stub it does nothing at all.
            if (animation == null) return;
            var baseValue = GetValue(dp);
            SetValue(dp, animation.EndValue(baseValue));
            if (animation.FillBehavior == FillBehavior.Stop) SetValue(dp, baseValue);
            animation.OnCompleted();
        }
    }

    public abstract class Timeline : Animatable
    {
        public Duration Duration { get; set; }
        public FillBehavior FillBehavior { get; set; }
        public event EventHandler Completed;
        internal void OnCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public abstract class AnimationTimeline : Timeline
    {
        internal abstract object EndValue(object baseValue);
    }

    public class DoubleAnimation : AnimationTimeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        internal override object EndValue(object baseValue) => To ?? baseValue;
    }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCacheOption { Default = 0, OnDemand = 0, OnLoad = 1, None = 2 }

    [Flags]
    public enum BitmapCreateOptions { None = 0, PreservePixelFormat = 1, DelayCreation = 2, IgnoreColorProfile = 4, IgnoreImageCache = 8 }

    /// <summary>A decoded picture: its encoded bytes and its size in pixels.</summary>
    public abstract class BitmapSource : ImageSource
    {
        internal byte[] Encoded;
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }
        public double DpiX { get; protected set; } = 96;
        public double DpiY { get; protected set; } = 96;
        public override double Width => PixelWidth * 96 / DpiX;
        public override double Height => PixelHeight * 96 / DpiY;

        internal void Decode(IO.Stream stream)
        {
            using (var ms = new IO.MemoryStream())
            {
                stream.CopyTo(ms);
                Encoded = ms.ToArray();
            }
            using (var image = Drawing.Image.FromStream(new IO.MemoryStream(Encoded)))
            {
                PixelWidth = image.Width;
                PixelHeight = image.Height;
                DpiX = image.HorizontalResolution > 0 ? image.HorizontalResolution : 96;
                DpiY = image.VerticalResolution > 0 ? image.VerticalResolution : 96;
            }
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage() { }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
            EndInit();
        }

        public Uri UriSource { get; set; }
        public IO.Stream StreamSource { get; set; }
        public BitmapCacheOption CacheOption { get; set; }
        public void BeginInit() { }

        public void EndInit()
        {
            // CacheOption is ignored in this stub: the picture is always read and decoded at once.
            // UriSource is opened only as a local file path, whereas WPF also loads pack and web
            // URIs.
            if (StreamSource != null) Decode(StreamSource);
            else using (var file = IO.File.OpenRead(UriSource.LocalPath)) Decode(file);
        }
    }

    public sealed class BitmapFrame : BitmapSource
    {
        BitmapFrame() { }

        /// <summary>
        /// Both options are ignored in this stub, and the stream is always read to its end at once,
        /// whereas WPF honours DelayCreation and OnDemand.
        /// </summary>
        public static BitmapFrame Create(IO.Stream bitmapStream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            var frame = new BitmapFrame();
            frame.Decode(bitmapStream);
            return frame;
        }

        public static BitmapFrame Create(BitmapSource source) => Create(new IO.MemoryStream(source.Encoded), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source) => Decode(new IO.MemoryStream(source.Encoded));
    }

    /// <summary>Writes its first frame in the encoder's format.</summary>
    public abstract class BitmapEncoder
    {
        internal abstract Drawing.Imaging.ImageFormat Format { get; }
        public Collections.Generic.IList<BitmapFrame> Frames { get; } = new Collections.Generic.List<BitmapFrame>();

        public void Save(IO.Stream stream)
        {
            using (var image = Drawing.Image.FromStream(new IO.MemoryStream(Frames[0].Encoded))) image.Save(stream, Format);
        }
    }

    public sealed class BmpBitmapEncoder : BitmapEncoder
    {
        internal override Drawing.Imaging.ImageFormat Format => Drawing.Imaging.ImageFormat.Bmp;
    }

    public sealed class PngBitmapEncoder : BitmapEncoder
    {
        internal override Drawing.Imaging.ImageFormat Format => Drawing.Imaging.ImageFormat.Png;
    }
}
