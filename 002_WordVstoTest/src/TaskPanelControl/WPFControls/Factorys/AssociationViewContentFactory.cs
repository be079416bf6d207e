namespace WordVstoTest.TaskPanelControl.WPFControls.Factorys
{
    public class AssociationViewContentFactory : UIContentFactory
    {
        public const string StaticViewKey = "StaticView";
        public const string AssociateViewKey = "AssociateView";

        public override string DefaultKey => StaticViewKey;

        public override void InitDic()
        {
            // Both views of the association panel are built when the factory is constructed.
            ContentDic.Add(StaticViewKey, new StaticView());
            ContentDic.Add(AssociateViewKey, new AssociateView());
        }
    }
}
