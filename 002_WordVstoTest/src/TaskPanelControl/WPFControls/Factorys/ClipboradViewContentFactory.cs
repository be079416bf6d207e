namespace WordVstoTest.TaskPanelControl.WPFControls.Factorys
{
    public class ClipboradViewContentFactory : UIContentFactory
    {
        public const string ClipboradViewKey = "Clipborad";

        public override string DefaultKey => ClipboradViewKey;

        public override void InitDic()
        {
            // Builds the clipboard history view at once when the factory is constructed.
            ContentDic.Add(ClipboradViewKey, new HistoryView());
        }
    }
}
