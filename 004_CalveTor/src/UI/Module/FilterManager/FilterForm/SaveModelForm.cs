using EmAppBase;

namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    /// <summary>
    /// Dialog asking for the name and the description of a template to save; the fields, the
    /// checks and the buttons are in the designer half.
    /// </summary>
    public partial class SaveModelForm : EMBaseForm
    {
    }
}
