/*
 * Small dialog that exports template files to a folder the user picks once. The folder path is
 * read from saved settings when the dialog opens and is shared by both buttons. The open button
 * shows the folder; the copy button asks for a folder if none is saved, or empties the saved one.
 * It then copies the back template and every listed template data file from the user's
 * AnalysisModule directory into it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Base;
using System.IO;
using CalveTor.UI.Module.Parameter;
using CalveTor.Global;
namespace CalveTor.UI.Module.IndexMgr.form
{
    public class FileCopyForm : EMBaseForm
    {
        private Button btnOK;
        private Button btnOpen;

        /// <summary>
        /// Stays null until a folder is saved or chosen, and the open button does nothing while it
        /// is empty.
        /// </summary>
        private string folderPath = null;
        /// <summary>
        /// Settings key under which the chosen folder path is stored and read back.
        /// </summary>
        private string folderKey = "systemplatecopyfolder";
        public FileCopyForm()
        {
            Style = EMBaseFormStyle.Win7Dialog;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            Text = "拷贝文件";
            MaximizeBox = false;
            MinimizeBox = false;

            // A saved target folder is created if it is missing as soon as the dialog opens; files
            // already in it are kept.
            folderPath = SerializeFormatHelper.GetInfo(this.folderKey);
            if (!string.IsNullOrEmpty(folderPath))
            {
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);
            }


            btnOK = new Button();
            btnOK.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(60), DPIHelper.Instance.GetDPIValue(56));
            btnOK.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(75), DPIHelper.Instance.GetDPIValue(26));
            btnOK.TabIndex = 1;
            btnOK.Text = "拷贝模板文件";
            btnOK.Font = new System.Drawing.Font("微软雅黑", 9.57f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            btnOK.Click += BtnOK_Click;
            this.Controls.Add(btnOK);

            btnOpen = new Button();
            // Placed relative to btnOK's right edge, so btnOK must be positioned and sized first.
            btnOpen.Location = new System.Drawing.Point(btnOK.Right+DPIHelper.Instance.GetDPIValue(40), btnOK.Top);
            btnOpen.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(75), DPIHelper.Instance.GetDPIValue(26));
            btnOpen.TabIndex = 1;
            btnOpen.Text = "打开文件";
            btnOpen.Font = new System.Drawing.Font("微软雅黑", 9.57f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            btnOpen.Click+=BtnOpen_Click;
            this.Controls.Add(btnOpen);

            this.Size = new Size(DPIHelper.Instance.GetDPIValue(300), DPIHelper.Instance.GetDPIValue(160));

        }

        private void BtnOpen_Click(object sender, EventArgs e)
        {
            // Nothing to open until a folder has been chosen; the path is then passed straight to
            // Process.Start.
            if (string.IsNullOrEmpty(folderPath)) return;
            System.Diagnostics.Process.Start(folderPath);
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled until the copy finishes, so a second click cannot start
            // another run. Each exit path below re-enables them.
            btnOK.Enabled = false;
            btnOpen.Enabled = false;

            // BeginInvoke queues the work to run later on the UI thread, after this handler
            // returns, and the file work still runs on that thread.
            this.BeginInvoke(new CalveTor.UI.Module.Parameter.Action(() =>
            {
                try
                {
                    if (string.IsNullOrEmpty(folderPath))
                    {
                        FolderBrowserDialog openFileDialog = new FolderBrowserDialog();
                        openFileDialog.Description = "请选择文件路径";
                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            folderPath = openFileDialog.SelectedPath;
                            // The chosen folder is saved, so later openings reuse it.
                            SerializeFormatHelper.SaveInfo(folderKey, folderPath);
                        }
                    }
                    else
                    {
                        // A saved folder has its whole contents deleted and is recreated, so each
                        // export starts empty. A newly chosen folder is not emptied, and
                        // same-named files in it are overwritten.
                        if (Directory.Exists(folderPath))
                            Directory.Delete(folderPath, true);
                        Directory.CreateDirectory(folderPath);
                    }

                    // Still empty only when the user cancelled the folder dialog.
                    if (string.IsNullOrEmpty(folderPath))
                    {
                        btnOK.Enabled = true;
                        btnOpen.Enabled = true;
                        return;
                    }

                    string filePath = Path.Combine(Authentication.UserInfoDir, "AnalysisModule\\");

                    string backTemplateFile = Path.Combine(filePath, "back\\BackTemplate.tls");
                    string copyfilepath = Path.Combine(folderPath, "BackTemplate.tls");
                    // The back template is copied with overwrite. If it is missing, the copy
                    // throws, the catch below reports the error and no data files are copied.
                    File.Copy(backTemplateFile, copyfilepath, true);
                    // Each value in a template item's dictionary that is a Template names a data
                    // file relative to the AnalysisModule directory. Files that exist are copied
                    // with overwrite, and absent ones are skipped without notice.
                    Dictionary<BrowserType, List<CollectIndicatorItem>> dict = SerializeFormatHelper.GetTemplate();
                    foreach (BrowserType key in dict.Keys)
                    { 
                       List< CollectIndicatorItem > listCol = dict[key];
                       foreach (CollectIndicatorItem col in listCol)
                       {
                           foreach(string str in col.Dict.Keys)
                            if (col.Dict[str] is Template)
                            {
                                Template temp = col.Dict[str] as Template;
                                string sourcefilepath = Path.Combine(filePath, temp.DataFile);
                                if (File.Exists(sourcefilepath))
                                {
                                    string thecfilepath = Path.Combine(folderPath, temp.DataFile);
                                    File.Copy(sourcefilepath,thecfilepath, true);
                                }
                                
                            }
                       }
                    }
                   
                    MessageHelper.MessageShow("提示", "处理完毕");
                }
                catch (Exception ee)
                {
                    // Any failure is logged, and its full exception text is shown to the user.
                    LogUtility.LogTableMessage("数据中心：拷贝文件 " + ee.ToString());
                    MessageHelper.MessageShow("提示", ee.ToString());
                }

                btnOK.Enabled = true;
                btnOpen.Enabled = true;
            }));


        }





    }
}
