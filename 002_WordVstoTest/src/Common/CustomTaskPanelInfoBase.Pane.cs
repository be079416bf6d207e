namespace WordVstoTest.Common
{
    public abstract partial class CustomTaskPanelInfoBase
    {
        /// <summary>
        /// The Word task pane holding MainViewPanel; null until the panel is first shown.
        /// </summary>
        public Microsoft.Office.Tools.CustomTaskPane CustomTaskPane { get; set; }
    }
}
