using EmAppBase;

namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    /// <summary>
    /// Dialog asking for a search keyword; the field, the check and the buttons are in the
    /// designer half.
    /// </summary>
    public partial class SearchForm : EMBaseForm
    {
    }
}
