// Stands in for WPF's PresentationFramework at run time under Mono: the add-in's views and view
// models run on elements that keep their values; LoadComponent reads no XAML and nothing is
// drawn. Message boxes are shown through Windows Forms.
using System.Windows.Media;

namespace System.Windows
{
    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) { TopLeft = TopRight = BottomRight = BottomLeft = uniformRadius; }
        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
    }

    public class SizeChangedEventArgs : RoutedEventArgs { }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        /// <summary>
        /// Nothing is laid out here, so ActualWidth and ActualHeight are just the set Width and
        /// Height, or 0 while unset; WPF gives the size from its last layout pass.
        /// </summary>
        public double ActualWidth => double.IsNaN(Width) ? 0 : Width;
        public double ActualHeight => double.IsNaN(Height) ? 0 : Height;
        public Thickness Margin { get; set; }
        /// <summary>
        /// This stub never raises Loaded or SizeChanged, unlike WPF, which raises them on load and
        /// when the rendered size changes.
        /// </summary>
        public event RoutedEventHandler Loaded;
        public event SizeChangedEventHandler SizeChanged;
    }

    public class FrameworkTemplate
    {
        /// <summary>
        /// FindName always gives null in this stub; WPF returns the named element of the template
        /// applied to the given parent.
        /// </summary>
        public object FindName(string name, FrameworkElement templatedParent) => null;
    }

    public class Application
    {
        /// <summary>The compiled XAML is not read here: a window's named elements are made empty, and the element keeps the values its code sets.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            if (component is Window) foreach (var field in component.GetType().GetFields(Reflection.BindingFlags.Instance | Reflection.BindingFlags.NonPublic))
                if (field.IsAssembly && field.GetValue(component) == null && typeof(FrameworkElement).IsAssignableFrom(field.FieldType) && field.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
        }
    }

    public class Window : Controls.ContentControl
    {
        public bool? DialogResult { get; set; }
        /// <summary>
        /// ShowDialog shows nothing and at once returns whatever DialogResult was set, and Close
        /// does nothing; in WPF, ShowDialog returns only after the modal window closes.
        /// </summary>
        public bool? ShowDialog() => DialogResult;
        public void Close() { }
    }

    public enum MessageBoxButton { OK = 0, OKCancel = 1, YesNoCancel = 3, YesNo = 4 }
    public enum MessageBoxImage { None = 0, Hand = 16, Error = 16, Stop = 16, Question = 32, Exclamation = 48, Warning = 48, Asterisk = 64, Information = 64 }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK, MessageBoxImage.None);
        public static MessageBoxResult Show(string messageBoxText, string caption) => Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return (MessageBoxResult)Forms.MessageBox.Show(messageBoxText, caption, (Forms.MessageBoxButtons)button, (Forms.MessageBoxIcon)icon);
        }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard { }
}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}

namespace System.Windows.Controls
{
    public class ControlTemplate : FrameworkTemplate { }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public ControlTemplate Template { get; set; } = new ControlTemplate();
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl { }

    public class Decorator : FrameworkElement
    {
        public UIElement Child { get; set; }
    }

    public class Border : Decorator
    {
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }
    }

    public class ItemsControl : Control
    {
        public Collections.IEnumerable ItemsSource { get; set; }
    }

    public class TabControl : ItemsControl { }

    public class ListBox : ItemsControl { }

    public class DataGrid : ItemsControl
    {
        public void ScrollIntoView(object item) { }
    }

    public class Button : Primitives.ButtonBase { }

    public class Expander : ContentControl
    {
        public bool IsExpanded { get; set; }
        public event RoutedEventHandler Expanded;
        public event RoutedEventHandler Collapsed;
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public class ScrollViewer : ContentControl
    {
        public double HorizontalOffset { get; private set; }
        public double VerticalOffset { get; private set; }
        public double ScrollableWidth => 0;
        public void ScrollToHorizontalOffset(double offset) => HorizontalOffset = Math.Max(0, Math.Min(offset, ScrollableWidth));
        public void ScrollToTop() => VerticalOffset = 0;
        public void ScrollToRightEnd() => HorizontalOffset = ScrollableWidth;
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public double FontSize { get; set; } = 12;
        public Brush Foreground { get; set; }
    }

    public class TextBox : Primitives.TextBoxBase
    {
        public string Text { get; set; } = "";
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
    }

    public class TextBoxBase : Control { }
}
