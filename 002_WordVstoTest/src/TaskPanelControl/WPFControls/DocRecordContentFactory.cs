/*
 * Content factory whose only and default view is a DocRecordView under the key "DocRecord".
 */
using System.Windows;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    public class DocRecordContentFactory : UIContentFactory
    {
        public const string DocRecordViewKey = "DocRecord";


        public override string DefaultKey => DocRecordViewKey;


        public override void InitDic()
        {
            // Runs from the base constructor, so the view is built when the factory is.
            ContentDic.Add(DocRecordViewKey,new DocRecordView());
        }
    }
}
