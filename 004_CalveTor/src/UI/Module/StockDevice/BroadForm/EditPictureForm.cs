/*
 * Lets the user pick a background picture from the list returned by BroadDataHelper, or copy a
 * local file into PathUtility.BroadPicturePath, and then uploads the choice through DataCore. The
 * constructor builds a preview box, a thumbnail ListView backed by iList, an upload button and
 * OK/Cancel buttons, then fills the list and subscribes to DataCore's PictureUploadCompleted.
 * Selecting an item sets selectedPath and the file-name-only LocalSelectdImagePath. OK sends
 * selectedPath under a fresh GUID and stores that GUID with the file name in picDict. The dialog
 * gets DialogResult.OK only from the upload-completed handler, which also sets PictureUrl to the
 * returned URI.
 */
using CalveTor.Data.DataCore;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.StockDevice.NewTemplate;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.BroadForm
{
    public partial class EditPictureForm : EmAppBase.EMBaseForm
    {
        PictureBox picBox;
        ListView lView;
        /// <summary>
        /// Next ImageList slot for LoadPictures to assign. It has to equal iList.Images.Count
        /// before each load so every item's ImageIndex points at its own thumbnail, which is why it
        /// goes back to 0 whenever both lists are cleared.
        /// </summary>
        int index = 0;
        private ImageList iList = new ImageList();
        /// <summary>
        /// 选择图片路径
        /// </summary>
        private string selectedPath;
        /// <summary>
        /// GUID of the latest upload request, created on OK. picDict stores it with the chosen file
        /// name so the completion handler can map the event Id back to that name.
        /// </summary>
        private string updateId = "";
        /// <summary>
        /// key=ID value=图片名称
        /// </summary>
        Dictionary<string, string> picDict = new Dictionary<string, string>();
        /// <summary>
        /// 完整的图片路径
        /// </summary>
        public string PictureUrl { get; set; }
        /// <summary>
        /// Full path of the current picture, set by list selection or by a local upload.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                return selectedPath;
            }
        }
        /// <summary>
        /// 用户选择图片
        /// </summary>
        public string LocalSelectdImagePath { get; set; }
        /// <summary>
        /// 设置排序背景图片
        /// </summary>
        public string SelectedImage
        {
            // Matches by suffix on each item's Tag, which is a full path, so "a.png" selects the
            // first item whose path ends with it. An empty value sets Checked on the first item
            // instead of selecting it. An empty list is ignored.
            set
            {
                if (lView.Items.Count == 0)
                    return;
                if (string.IsNullOrEmpty(value))
                    lView.Items[0].Checked = true;
                else
                {
                    foreach (ListViewItem item in lView.Items)
                    {
                        if (item.Tag == null || !item.Tag.ToString().EndsWith(value))
                            continue;
                        item.Selected = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Controls are placed at fixed positions inside the 420x445 client area set in
        /// InitializeComponent. LoadPictures has to run after lView and iList exist, because it
        /// adds to both.
        /// </summary>
        public EditPictureForm()
        {
            InitializeComponent();
            Style = EmAppBase.EMBaseFormStyle.NormalForm;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            picBox = new PictureBox();
            picBox.Name = "picPreview";
            picBox.Location = new Point(110, 10);
            picBox.Size = new Size(200, 120);
            picBox.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(picBox);

            lView = new ListView();
            lView.Name = "picListView";
            lView.Location = new Point(20, 140);
            lView.Size = new Size(380, 230);
            lView.Margin = new Padding(10, 10, 10, 10);
            lView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(lView_ItemSelectionChanged);
            this.Controls.Add(lView);

            ButtonControl btnControl = new ButtonControl();
            btnControl.Name = "btnUpload";
            btnControl.Caption = "本地上传";
            btnControl.BackImage = ImageIconManager.Statcal_Btn_Image;
            btnControl.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            btnControl.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            btnControl.Location = new Point(20, 380);
            btnControl.Size = new Size(70, 25);
            btnControl.ButtonClick += new ButtonControl.ButtonClickHandler(btnControl_Click);
            this.Controls.Add(btnControl);

            ButtonControlEx btnExControl = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            btnExControl.Location = new Point(1, 415);
            // Starting at x=1 with width this.Width-2 leaves a one-pixel gap on each side of the
            // button bar.
            btnExControl.Size = new Size(this.Width - 2, 34);
            btnExControl.ButtonClick += new ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
            this.Controls.Add(btnExControl);

            LoadPictures();
            // The handler attached here is what sets DialogResult.OK after an upload, so the form
            // stays open between clicking OK and the upload finishing.
            DataCore.CreateInstance().PictureUploadCompleted += new Action<FileUploadEventArgs>(EditPictureForm_PictureUploadCompleted);
        }

        /// <summary>
        /// PictureUrl and DialogResult are set for whatever completion event arrives.
        /// LocalSelectdImagePath is updated only when the event Id is one this form stored in
        /// picDict on OK.
        /// </summary>
        void EditPictureForm_PictureUploadCompleted(FileUploadEventArgs obj)
        {
            try
            {
                PictureUrl = obj.FileUri;
                if (picDict.ContainsKey(obj.Id))
                    LocalSelectdImagePath = picDict[obj.Id];
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选股器-上传图片完成：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 选择图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // A 200x120 copy is made and the source Image is disposed, so the preview does not
            // hold the file open.
            using (Image source = Image.FromFile(e.Item.Tag.ToString()))
                picBox.Image = new Bitmap(source, new Size(200, 120));
            if (e.Item.Tag == null)
            {
                selectedPath = "";
                LocalSelectdImagePath = "";
            }
            else
            {
                selectedPath = e.Item.Tag.ToString();
                // Splitting on backslashes and taking the last part leaves only the file name,
                // e.g. C:\pics\a.png gives a.png.
                string[] arrayTag = selectedPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                if (arrayTag.Length > 0)
                    LocalSelectdImagePath = arrayTag[arrayTag.Length - 1];
            }
        }
        /// <summary>
        /// 本地上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnControl_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFile = new OpenFileDialog();
                openFile.Title = "选择图片";
                openFile.InitialDirectory = "";
                openFile.Filter = "图片文件|*.bmp;*.jpg;*.jpeg;*.gif;*.png";
                openFile.FilterIndex = 1;
                if (openFile.ShowDialog() == DialogResult.OK)  //若文件合法,执行以下代 
                {
                    index = index + 1;
                    // The cleaned name is used for the copy, so the stored file name can differ
                    // from the one the user picked.
                    string safeName = RemoteSpecChar(openFile.SafeFileName);
                    // BroadPicturePath is joined to the name with no separator added, so it has to
                    // end with one. Overwrite is true, so a file with the same cleaned name is
                    // replaced.
                    File.Copy(openFile.FileName, PathUtility.BroadPicturePath + safeName, true);
                    selectedPath = PathUtility.BroadPicturePath + safeName;
                    // LoadPictures appends every picture in the folder, so the list and
                    // image list are cleared first and rebuilt from the folder.
                    lView.Items.Clear();
                    iList.Images.Clear();
                    index = 0;
                    LoadPictures();
                    // Previews the copied file. selectedPath now points at it even though no list
                    // item is selected, so OK uploads this file.
                    using (Image source = Image.FromFile(selectedPath))
                        picBox.Image = new Bitmap(source, new Size(200, 120));
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选股器-上传图片：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Removes each listed sequence in turn, HTML entities before the bare characters, so
        /// "a&amp;amp;b" becomes "ab" and not "aamp;b". Null or empty input gives "". Example:
        /// "x,y&lt;1&gt;.png" loses "&lt;", then "&gt;", then ",", giving "xy1.png". A full-width
        /// comma is removed as well.
        /// </summary>
        public string RemoteSpecChar(string context)
        {
            if (string.IsNullOrEmpty(context))
                context = "";
            string result = context;
            #region
            if (result.Contains("&amp;"))
                result = result.Replace("&amp;", "");
            if (result.Contains("&lt;"))
                result = result.Replace("&lt;", "");
            if (result.Contains("&gt;"))
                result = result.Replace("&gt;", "");
            if (result.Contains("&quot;"))
                result = result.Replace("&quot;", "");
            if (result.Contains("&apos;"))
                result = result.Replace("&apos;", "");
            if (result.Contains("!="))
                result = result.Replace("!=", "");
            if (result.Contains("，"))
                result = result.Replace("，", "");
            if (result.Contains("&"))
                result = result.Replace("&", "");
            if (result.Contains("<"))
                result = result.Replace("<", "");
            if (result.Contains(">"))
                result = result.Replace(">", "");
            if (result.Contains("\""))
                result = result.Replace("\"", "");
            if (result.Contains("'"))
                result = result.Replace("'", "");
            if (result.Contains("<>"))
                result = result.Replace("<>", "");
            if (result.Contains(","))
                result = result.Replace(",", "");
            #endregion
            return result;
        }

        /// <summary>
        /// 加载图片列表
        /// </summary>
        /// <returns></returns>
        private void LoadPictures()
        {
            // Each entry is used both as an Image.FromFile path and as the item's Tag, so the list
            // is expected to hold full file paths.
            List<string> lstPictures = BroadDataHelper.Intance.GetPictrueList();
            foreach (string pictureItem in lstPictures)
            {
                iList.ImageSize = new Size(75, 50);
                // The file is copied into a Bitmap and disposed right away, and the ImageList
                // scales each copy to 75x50.
                using (Image i = Image.FromFile(pictureItem))
                    iList.Images.Add(new Bitmap(i));
                lView.LargeImageList = iList;
                ListViewItem litem = new ListViewItem();
                // Correct only while index matches the slot the image was just added at.
                litem.ImageIndex = index;
                litem.Tag = pictureItem;
                lView.Items.Add(litem);
                index++;
            }
        }
        /// <summary>
        /// "ok" starts an asynchronous upload and leaves the form open. The completion handler
        /// closes it. "exit" cancels at once, and any other id does nothing.
        /// </summary>
        private void buttonControlEx_ButtonClick(string id)
        {
            try
            {
                switch (id)
                {                    
                    case "ok":
                        // Only the file name after the last backslash goes into picDict. The full
                        // selectedPath is what gets uploaded.
                        string[] arrayTag = selectedPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                        updateId = Guid.NewGuid().ToString();
                        if (arrayTag.Length > 0)
                            picDict[updateId] = arrayTag[arrayTag.Length - 1];
                        // The upload is keyed by updateId, so the completion event can be matched
                        // in picDict.
                        DataCore.CreateInstance().UploadPictureAsync(updateId, selectedPath);
                        index = 0;
                        break;
                    case "exit":
                        index = 0;
                        DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选股器：选择图片：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
