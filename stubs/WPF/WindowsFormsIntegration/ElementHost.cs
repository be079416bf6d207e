// Stands in for WPF's Windows Forms host (WindowsFormsIntegration) at run time under Mono: a
// Windows Forms control that holds a WPF element; the element is not drawn.
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        public UIElement Child { get; set; }
    }
}
