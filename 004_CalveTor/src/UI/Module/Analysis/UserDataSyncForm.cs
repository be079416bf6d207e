using System.Drawing;
using System.Windows.Forms;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.Analysis
{
    /// <summary>
    /// Settings of the user data (templates, favourites, own indicators) kept in step with the
    /// server: automatic sync and the prompt on switching users. OK saves them, and with automatic
    /// sync on uploads the local data at once.
    /// </summary>
    public class UserDataSyncForm : BaseForm
    {
        private CheckBox chkAutoSync;
        private CheckBox chkRemind;

        public UserDataSyncForm()
        {
            Text = "数据同步";
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            ClientSize = new Size(DPIHelper.Instance.GetDPIValue(320), DPIHelper.Instance.GetDPIValue(130));

            UserSyncOperatorInfo info = UserDataSynchronous.Instance.GetUserSyncSetInfo();
            chkAutoSync = new CheckBox();
            chkAutoSync.Text = "自动同步模板、收藏和自定义指标";
            chkAutoSync.Checked = info != null && info.IsAutoSync;
            chkAutoSync.Bounds = new Rectangle(DPIHelper.Instance.GetDPIValue(20), DPIHelper.Instance.GetDPIValue(18),
                DPIHelper.Instance.GetDPIValue(280), DPIHelper.Instance.GetDPIValue(22));
            Controls.Add(chkAutoSync);

            chkRemind = new CheckBox();
            chkRemind.Text = "切换用户时提示同步";
            chkRemind.Checked = info != null && info.IsRemind;
            chkRemind.Bounds = new Rectangle(chkAutoSync.Left, chkAutoSync.Bottom + DPIHelper.Instance.GetDPIValue(8),
                chkAutoSync.Width, chkAutoSync.Height);
            Controls.Add(chkRemind);

            ButtonControlEx buttons = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            buttons.Location = new Point(DPIHelper.Instance.GetDPIValue(1), ClientSize.Height - DPIHelper.Instance.GetDPIValue(36));
            buttons.Size = new Size(ClientSize.Width - DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(34));
            buttons.ButtonClick += buttons_ButtonClick;
            Controls.Add(buttons);
        }

        private void buttons_ButtonClick(string id)
        {
            if (id != "ok")
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            UserSyncOperatorInfo old = UserDataSynchronous.Instance.GetUserSyncSetInfo();
            UserSyncOperatorInfo info = new UserSyncOperatorInfo();
            info.IsAutoSync = chkAutoSync.Checked;
            info.IsRemind = chkRemind.Checked;
            info.IsUpdate = old != null && old.IsUpdate;
            UserDataSynchronous.Instance.SaveUserSyncSetInfo(info);
            if (info.IsAutoSync)
                UpDownFile.Intance.UpLoadUserData();
            DialogResult = DialogResult.OK;
        }
    }
}
