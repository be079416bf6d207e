namespace WordVstoTest.TaskPanelControl.WPFControls.Factorys
{
    public class CheckViewContentFactory : UIContentFactory
    {
        public const string CheckViewKey = "CheckView";
        public const string CheckListKey = "CheckList";

        public override string DefaultKey => CheckViewKey;

        public override void InitDic()
        {
            // Both views of the review panel are built when the factory is constructed.
            ContentDic.Add(CheckViewKey, new CheckView());
            ContentDic.Add(CheckListKey, new CheckListView());
        }
    }
}
