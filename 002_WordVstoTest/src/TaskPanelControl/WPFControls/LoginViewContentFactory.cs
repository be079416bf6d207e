/*
 * Content factory whose only and default view is a LoginView under the key "Login".
 */
using System.Windows;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    public class LoginViewContentFactory : UIContentFactory
    {
        public const string LoginViewKey = "Login";


        public override string DefaultKey => LoginViewKey;


        public override void InitDic()
        {
            // Called during base construction; one LoginView per factory instance.
            ContentDic.Add(LoginViewKey,new LoginView());
        }
    }
}
