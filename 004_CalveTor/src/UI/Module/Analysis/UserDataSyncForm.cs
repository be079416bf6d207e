/*
 * Shows the stored sync settings as two check boxes and writes them back on OK. When no settings
 * are stored, both boxes start unchecked. Accept builds a fresh settings object rather than
 * editing the stored one, carrying over the one field the form does not show.
 */
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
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
            // The second box sits 8 scaled pixels under the first, at the same width and height.
            chkRemind.Bounds = new Rectangle(chkAutoSync.Left, chkAutoSync.Bottom + DPIHelper.Instance.GetDPIValue(8),
                chkAutoSync.Width, chkAutoSync.Height);
            Controls.Add(chkRemind);
            FilterManager.FormFilterDes.Frame(this, "数据同步", 320, 130, ButtonControlExChart.ButtonType.OKANDCANCEL, Accept);
            // This is set after Frame, replacing the NoChangeStyleAndBorder style that Frame
            // assigns.
            Style = EMBaseFormStyle.Normal;
        }

        private bool Accept()
        {
            // The stored settings are read again only to keep IsUpdate, which the form does not
            // edit; with nothing stored, it becomes false.
            UserSyncOperatorInfo old = UserDataSynchronous.Instance.GetUserSyncSetInfo();
            UserSyncOperatorInfo info = new UserSyncOperatorInfo();
            info.IsAutoSync = chkAutoSync.Checked;
            info.IsRemind = chkRemind.Checked;
            info.IsUpdate = old != null && old.IsUpdate;
            UserDataSynchronous.Instance.SaveUserSyncSetInfo(info);
            // The upload runs on every OK while automatic sync is checked, not only when the box
            // was just turned on.
            if (info.IsAutoSync)
                UpDownFile.Intance.UpLoadUserData();
            // There is nothing to validate, so OK always closes the dialog.
            return true;
        }
    }
}
