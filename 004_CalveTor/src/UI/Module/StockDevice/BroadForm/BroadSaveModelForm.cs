/*
 * Builds and runs the dialog that saves a stock-filter template: a name, a category, a
 * description, a picture, up to five tags and a "key focus" flag are collected and written into a
 * BroadTemplatePlan held by BroadDataHelper. The constructor lays out the controls and preselects
 * a default category and picture. For an existing plan, EditTemplate must then be called to
 * prefill the fields and restore the tags. Each chosen picture is uploaded asynchronously, and
 * only the completion event whose id matches the latest upload sets picUrl. When OK passes
 * validation, Save adds the plan to its category, or updates or moves it, then persists and
 * uploads the template data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.StockDevice.NewTemplate;
using EmHost;

namespace CalveTor.UI.Module.StockDevice.BroadForm
{
    /// <summary>
    /// 保存模版
    /// </summary>
    public partial class BroadSaveModelForm : RalbeMex
    {
        /// <summary>
        /// Controls created in the constructor rather than the designer; all later layout is
        /// computed from their positions.
        /// </summary>
        private TextBoxControl textBoxControlName; //模板名称
        private TextBoxControl textBoxNodeName;  //节点名称
        private TextBoxControl textBoxControlDes; //描述
        private TextBoxControl textBoxTag;  //标签
        
        /// <summary>
        /// 保存类型列表
        /// </summary>
        private List<string> tagList = new List<string>();

        /// <summary>
        /// 按纽集合
        /// </summary>
        private List<ButtonControl> buttonList = new List<ButtonControl>();

        /// <summary>
        /// Remote picture address stored in the plan; set by the matching upload-completed event or
        /// by the picture dialog.
        /// </summary>
        private string picUrl = "";
        /// <summary>
        /// Category the plan will be saved into; chosen by IniNode, EditTemplate or the
        /// edit-category dialog, and read by Save without a null check.
        /// </summary>
        private BroadTemplateCategory selectdTemplateCategory;
        /// <summary>
        /// Plan being edited; null means Save creates a new plan with a fresh GUID.
        /// </summary>
        private BroadTemplatePlan broadTemplatePlan = null;
        /// <summary>
        /// Category the plan belonged to when EditTemplate was called; Save compares it with
        /// selectdTemplateCategory to detect a move.
        /// </summary>
        private string categoryId = string.Empty;
        /// <summary>
        /// File name only (the last '\\' segment), e.g. "C:\pics\a.png" gives "a.png"; saved as the
        /// plan's LocalPicPath.
        /// </summary>
        private string selectedImagePath = "";
        /// <summary>
        /// GUID of the latest upload request; completion events with a different id are ignored.
        /// </summary>
        private string updatePicId = "";
        private ButtonControlEx buttonControlEx;
        /// <summary>
        /// Spacing in pixels between controls; the designer layout also uses it for label3.
        /// </summary>
        private const int padding = 10;

        /// <summary>
        /// Identity of the source plan in "save as" mode, kept after broadTemplatePlan is cleared
        /// so OK can reject reusing the old name.
        /// </summary>
        private string oldTemplateName = "";
        private string oldTemplateID = "";
        /// <summary>
        /// Local picture files from BroadDataHelper; its first entry is the default picture and the
        /// fallback in EditTemplate.
        /// </summary>
        private List<string> picPathList = null;

        /// <summary>
        /// 筛选元素集合
        /// </summary>
        public List<NewBroadFilterElement> NewBroadFilterElementList { get; set; }
        
        /// <summary>
        /// 模板名称
        /// </summary>
        public string TempalteName
        {
            get
            {
                // Trimmed, so leading or trailing spaces never reach the name.
                return textBoxControlName.TextBoxText.Trim();
            }
        }
        /// <summary>
        /// 筛选辅助器
        /// </summary>
        public StockFilterHelper FilterHelper { get; set; }

        /// <summary>
        /// 是否保存成功
        /// </summary>
        public bool IsSaveSucc { get; set; }

        /// <summary>
        /// 是否另存为
        /// </summary>
        public bool IsOtherSave { get; set; }

        /// <summary>
        /// 保存模板界面
        /// </summary>
        public BroadSaveModelForm()
        {
            try
            {
                // Designer controls must exist first, because every position below is derived from
                // them.
                InitializeComponent();
                Style = RalbeMexStyle.Blue;
                BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;


                // The name box sits right of its label and 5 px higher so the text lines up with
                // the label text.
                textBoxControlName = new TextBoxControl();
                textBoxControlName.MutiLine = false;
                textBoxControlName.Location = new Point(lblName.Right + padding, lblName.Top - 5);
                textBoxControlName.Size = new Size(274,22);
                this.Controls.Add(textBoxControlName);

                textBoxNodeName = new TextBoxControl();
                textBoxNodeName.MutiLine = false;
                // Read-only because the category can only change through the edit-category button.
                textBoxNodeName.IsReadOnly = true;
                textBoxNodeName.Location = new Point(lblNode.Right + padding, lblNode.Top - 5);
                textBoxNodeName.Size = textBoxControlName.Size;
                this.Controls.Add(textBoxNodeName);

                //编辑节点
                Image bImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 40, new Point(0, 0),
                 80, 24);
                // Three 80×24 slices of the same image at x = 0, 80 and 160 become the normal,
                // pressed and hover images.
                Image bImage1 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 40,
                   new Point(80, 0),
                   80, 24);
                Image bImage2 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 40, new Point(160, 0),
                    80, 24);
                btnEditCategory = new ButtonControl();
                btnEditCategory.ID = "edit";
                btnEditCategory.Caption = "编辑";
                btnEditCategory.BackImage = bImage;
                btnEditCategory.MouseClickImage = bImage1;
                btnEditCategory.MouseHoverImage = bImage2;
                btnEditCategory.Location = new Point(textBoxNodeName.Right + padding, textBoxNodeName.Top);
                btnEditCategory.Size = new Size(40, 24);
                // All three ButtonControl buttons share one handler, which switches on their ID
                // ("edit", "editpicture", "add").
                btnEditCategory.ButtonClick += new ButtonControl.ButtonClickHandler(this.btnAddTag_ButtonClick);
                this.Controls.Add(btnEditCategory);

                btnEditPicture = new ButtonControl();
                btnEditPicture.ID = "editpicture";
                btnEditPicture.Caption = "更改图片";
                btnEditPicture.BackImage = ImageIconManager.Statcal_Btn_Image;
                btnEditPicture.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
                btnEditPicture.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
                // Centred under the picture: 12 + (160 − 80) / 2 = 52 px from the left, and 112 +
                // 10 = 122 px from the top.
                btnEditPicture.Location = new Point(pictureBox1.Left + (pictureBox1.Width - 80)/2,
                    pictureBox1.Bottom + padding);
                btnEditPicture.Size = new Size(80, 24);
                btnEditPicture.ButtonClick += new ButtonControl.ButtonClickHandler(this.btnAddTag_ButtonClick);
                this.Controls.Add(btnEditPicture);

                // The description label is moved below the picture button, so its designer
                // position is overwritten.
                label2.Left = pictureBox1.Left;
                label2.Top = btnEditPicture.Bottom + padding;

                textBoxControlDes = new TextBoxControl();
                textBoxControlDes.MutiLine = true;
                textBoxControlDes.Location = new Point(label2.Left, label2.Bottom + padding);
                textBoxControlDes.Size = new Size(566,140);
                this.Controls.Add(textBoxControlDes);

                label3.Left = label2.Left;
                // The 42 px gap leaves room for the row of tag buttons, which AddTag places at
                // textBoxControlDes.Bottom + padding.
                label3.Top = textBoxControlDes.Bottom + 42;
                textBoxTag = new TextBoxControl();
                textBoxTag.MutiLine = false;
                textBoxTag.Location = new Point(label3.Right + padding, label3.Top-5);
                textBoxTag.Size = new Size(205, 22);
                // Pressing Enter in the tag box adds the tag just as the add button does.
                textBoxTag.TextBoxKeyDown+=new TextBoxControl.TextBoxKeyDownHandler(textBoxTag_TextBoxKeyDown);
                this.Controls.Add(textBoxTag);

                Image bImage3 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 60, new Point(0, 0),
                 80, 24);
                Image bImage4 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 60,
                    new Point(80, 0),
                    80, 24);
                Image bImage5 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 60, new Point(160, 0),
                    80, 24);

                // Despite its variable name, this button carries ID "add", so the shared handler
                // treats it as the add-tag button.
                ButtonControl btnCancel = new ButtonControl();
                btnCancel.ID = "add";
                btnCancel.Caption = "添加";
                btnCancel.BackImage = bImage3;
                btnCancel.MouseClickImage = bImage4 ;
                btnCancel.MouseHoverImage = bImage5 ;
                btnCancel.Location = new Point(textBoxTag.Right+padding, textBoxTag.Top-1);
                btnCancel.Size = new Size(60,24);
                btnCancel.ButtonClick += new ButtonControl.ButtonClickHandler(this.btnAddTag_ButtonClick);
                this.Controls.Add(btnCancel);

                // OK/Cancel bar whose check box becomes the plan's IsImportant flag in UpdatePlan.
                buttonControlEx = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
                buttonControlEx.IsShowCheckbox = true;
                buttonControlEx.CheckBoxCaption = "重点关注";
                buttonControlEx.Location = new Point(1, btnCancel.Bottom + 6);
                buttonControlEx.Size = new Size(this.Width - 2, 34);
                buttonControlEx.ButtonClick += new ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
                this.Controls.Add(buttonControlEx);

                // Runs before any EditTemplate call, so at this point it only picks the default
                // category.
                IniNode();

                // Subscribed once here; the handler filters events by updatePicId.
                DataCore.CreateInstance().PictureUploadCompleted += BroadSaveModelForm_PictureUploadCompleted;

                //加载图片目录中的图片
                picPathList = BroadDataHelper.Intance.GetPictrueList();
                // Without a picture list, no default picture is shown or uploaded and
                // selectedImagePath stays empty.
                if (picPathList != null && picPathList.Count > 0)
                {
                    string[] strArray = picPathList[0].Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    if(strArray.Length>0)
                    selectedImagePath = strArray[strArray.Length - 1];

                    // The image is copied into a new Bitmap and the source disposed, so the
                    // picture box does not keep the file opened by Image.FromFile locked.
                    using (Image source = Image.FromFile(picPathList[0]))
                        pictureBox1.Image = new Bitmap(source);
                    // A fresh id per upload lets the completion handler skip results of earlier
                    // uploads.
                    updatePicId = Guid.NewGuid().ToString();
                    DataCore.CreateInstance().UploadPictureAsync(updatePicId, picPathList[0]);

                }

                
            }
            catch (Exception ex)
            {
                // Any construction failure is only logged, and the form is still shown with
                // whatever controls were created.
                LogUtility.LogTableMessage("数据中心-保存模板：" + ex.Message + ex.StackTrace);
            }
            
        }

        private void textBoxTag_TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers a tag add; other keys pass through to the text box.
            if (e.KeyCode == Keys.Enter)
            { 
                //回车
                AddTag();
            }
        }
        void BroadSaveModelForm_PictureUploadCompleted(FileUploadEventArgs args)
        {
            // Uploads from other requests, including earlier ones from this form, are ignored.
            if (args.Id != updatePicId)
            {
                return;
            }
            picUrl = args.FileUri;

            // URLs already on BroadUrlDomain are kept; any other URL has the address returned for
            // "APPJG" replaced by BroadUrlDomain.
            if (picUrl.StartsWith(PathUtility.BroadUrlDomain))
            {
                
            }
            else
            {
                picUrl = picUrl.Replace(PublicInterfaceForModel.GetUrlFromUrlServerList("APPJG"), PathUtility.BroadUrlDomain);
            }
        }

        private void IniNode()
        {
            // Only fills in a default; a category already selected is left unchanged.
            if (selectdTemplateCategory == null)
            {
                foreach (
                    BroadTemplateCategory templateCategory in
                        BroadDataHelper.Intance.GetBroadTemplate().BroadTemplateCategoryList)
                {
                    // The first category named exactly "我的模板" becomes the default; if there is
                    // none, the category box stays empty.
                    if (templateCategory.CategoryName == "我的模板")
                    {
                        selectdTemplateCategory = templateCategory;
                        break;
                    }
                }
                if (selectdTemplateCategory != null)
                    textBoxNodeName.TextBoxText = selectdTemplateCategory.CategoryName;
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="categroyId"></param>
        /// <param name="plan"></param>
        public void EditTemplate(string categroyId, BroadTemplatePlan plan)
        {
            // Must be called after IsOtherSave is set, because the "save as" handling at the end
            // reads it.
            try
            {
                // Remembers the original category so Save can remove the plan from it if the user
                // picks another.
                categoryId = categroyId;
                broadTemplatePlan = plan;
                textBoxControlName.TextBoxText = plan.TemplateName;
                textBoxControlDes.TextBoxText = plan.Description;

                // Finds the category whose id matches; if none matches, the selection made by
                // IniNode is kept.
                foreach (
                    BroadTemplateCategory templateCategory in
                        BroadDataHelper.Intance.GetBroadTemplate().BroadTemplateCategoryList)
                {
                    if (templateCategory.CategoryID == categroyId)
                    {
                        selectdTemplateCategory = templateCategory;
                        break;
                    }
                }
                if (selectdTemplateCategory != null)
                    textBoxNodeName.TextBoxText = selectdTemplateCategory.CategoryName;

                var strPicPath = "";
                // With no stored picture name, the first local picture is used, if any.
                if (String.IsNullOrEmpty(plan.LocalPicPath))
                {
                    if (picPathList != null && picPathList.Count > 0)
                    {
                        strPicPath = picPathList[0];
                    }
                }
                else
                {
                    if (picPathList != null)
                    {
                        bool isExist = false;
                        foreach (var picPath in picPathList)
                        {
                            // Matches by suffix, since LocalPicPath holds a file name and the list
                            // holds full paths.
                            if (picPath.EndsWith(plan.LocalPicPath))
                            {
                                isExist = true;
                                strPicPath = picPath;
                                break;
                            }
                        }
                        if (!isExist)
                        {
                            if (plan == null)
                            {
                                LogUtility.LogTableMessage("选股器：plan：" + plan);
                                strPicPath = picPathList[0];
                            }
                            else
                            {
                                // The picture is not available locally, so it is downloaded from
                                // PicUrl into BroadPicturePath; if the download fails, the first
                                // local picture is used.
                                string localPath = PathUtility.BroadPicturePath + plan.LocalPicPath;
                                LogUtility.LogTableMessage("选股器：PicUrl：" + plan.PicUrl + " localPic：" + localPath);
                                strPicPath = PathUtility.DownLoadPicture(plan.PicUrl, localPath)
                                    ? localPath
                                    : picPathList[0];
                            }
                            
                        }
                    }
                }


                if (!String.IsNullOrEmpty(strPicPath))
                {
                    // Same handling as the constructor: keep the file name, copy the image, then
                    // start a new upload whose id replaces the earlier one.
                    string[] strArray = strPicPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strArray.Length > 0)
                        selectedImagePath = strArray[strArray.Length - 1];

                    try
                    {
                        using (Image source = Image.FromFile(strPicPath))
                            pictureBox1.Image = new Bitmap(source);
                        updatePicId = Guid.NewGuid().ToString();
                        DataCore.CreateInstance().UploadPictureAsync(updatePicId, strPicPath);
                    }
                    catch (Exception ex)
                    {
                        // A picture that cannot be loaded is logged and the rest of the plan still
                        // loads.
                        LogUtility.LogTableMessage("选股器：编辑模板：" + ex.Message + ex.StackTrace);
                    }
                }

                // With no keywords there are no tags to restore, so only the "save as" handling
                // runs before returning.
                if (String.IsNullOrEmpty(broadTemplatePlan.Keyword))
                {
                    if (IsOtherSave)
                    {
                        oldTemplateID = plan.TemplateID;
                        oldTemplateName = plan.TemplateName;
                        // Clearing the plan makes Save create a new plan with a new id instead of
                        // overwriting the source.
                        broadTemplatePlan = null;
                    }
                    return;
                }
                // Keywords are stored '|'-joined, e.g. "a|b" restores tags "a" and "b";
                // AddTag(string) adds them without the checks made by AddTag().
                var strArr = broadTemplatePlan.Keyword.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var t in strArr)
                {
                    AddTag(t);
                }
                if (IsOtherSave)
                {
                    // Same "save as" handling as in the early-return branch above.
                    oldTemplateID = plan.TemplateID;
                    oldTemplateName = plan.TemplateName;
                    broadTemplatePlan = null;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选股器：编辑模板：" + ex.Message + ex.StackTrace);
            }
            
        }

        private void Save()
        {

            // Creates the list on demand so a new plan can be appended to an empty category.
            if (selectdTemplateCategory.BroadTemplatePlanList == null)
            {
                selectdTemplateCategory.BroadTemplatePlanList = new List<BroadTemplatePlan>();
            }

            // New plan: it gets a GUID and the current user id and is appended to the selected
            // category before its fields are filled.
            if (broadTemplatePlan == null)
            {
                broadTemplatePlan = new BroadTemplatePlan();
                broadTemplatePlan.TemplateID = Guid.NewGuid().ToString();
                broadTemplatePlan.UserID = Authentication.UniqueID;
                selectdTemplateCategory.BroadTemplatePlanList.Add(broadTemplatePlan);
                broadTemplatePlan.CreateDateTime = DateTime.Now;
            }
            else
            {                
                broadTemplatePlan.UpdateDateTime = DateTime.Now;
                // Runs only when the plan was loaded from a category and the user picked a
                // different one.
                if (!String.IsNullOrEmpty(categoryId) && categoryId != selectdTemplateCategory.CategoryID)//修改节点
                {
                    foreach (BroadTemplateCategory templateCategory in BroadDataHelper.Intance.GetBroadTemplate().BroadTemplateCategoryList)
                    {
                        //删除占位板块
                        if (categoryId == templateCategory.CategoryID && templateCategory.BroadTemplatePlanList != null)
                        {
                            // Removes the plan from its original category by TemplateID.
                            for (int i = 0; i < templateCategory.BroadTemplatePlanList.Count; i++)
                            {
                                var tempPlan = templateCategory.BroadTemplatePlanList[i];
                                if (tempPlan.TemplateID == broadTemplatePlan.TemplateID)
                                {
                                    templateCategory.BroadTemplatePlanList.RemoveAt(i);
                                }
                            }

                        }
                        //添加新板块
                        if (templateCategory.CategoryID == selectdTemplateCategory.CategoryID)
                        {
                            // Checks whether the target category already holds a plan with this
                            // TemplateID.
                            bool isUpdate = false;
                            BroadTemplatePlan tempUpdatePlan = null;
                            foreach (BroadTemplatePlan templatePlan in templateCategory.BroadTemplatePlanList)
                            {
                                if (templatePlan.TemplateID == broadTemplatePlan.TemplateID)
                                {
                                    isUpdate = true;
                                    tempUpdatePlan = templatePlan;
                                    break; 
                                }
                            }
                            if (!isUpdate)
                            {
                                templateCategory.BroadTemplatePlanList.Add(broadTemplatePlan);
                            }
                            else
                            {
                                //相同原有节点，执行更新
                                UpdatePlan(tempUpdatePlan);
                                // This branch updates the copy already in the target category,
                                // saves, and returns before the upload call at the end of Save.
                                IsSaveSucc = BroadDataHelper.Intance.SaveBroadTemplate();
                                return;
                            }
                        }
                    }
                }
            }


            // For new plans, unmoved plans and plans appended to a new category, the form's fields
            // are copied in before saving.
            UpdatePlan(broadTemplatePlan);
            // IsSaveSucc reports the result of persisting through BroadDataHelper.
            IsSaveSucc = BroadDataHelper.Intance.SaveBroadTemplate();

            //保存后上传自定义节点内容
            DataInterface.UpDownFile.Intance.UpLoadNew3BroadSync();
        }

        /// <summary>
        /// Copies every editable field from the form into the plan; used by both save paths.
        /// </summary>
        private void UpdatePlan(BroadTemplatePlan plan)
        {
            plan.LocalPicPath = selectedImagePath;
            plan.IsImportant = buttonControlEx.IsChecked;
            plan.TemplateName = textBoxControlName.TextBoxText.Trim();
            // A null or empty picUrl is stored as "".
            plan.PicUrl = String.IsNullOrEmpty(picUrl) ? "" : picUrl;
            plan.Description = textBoxControlDes.TextBoxText.Trim();
            plan.Socialurl = "";
            // An existing Attention value is kept; only a missing one becomes "".
            if (string.IsNullOrEmpty(plan.Attention)) plan.Attention = "";

            //保存标签
            plan.Keyword = tagList.Count == 0 ? "" : String.Join("|", tagList.ToArray());
            //保存筛选条件
            plan.NewBroadFilterElementList = NewBroadFilterElementList;
        }

        /// <summary>
        /// Checks, in order, that the tag is not empty, not a duplicate, that fewer than five tags
        /// exist, and that it fits the byte limit; the first failing check shows a message and puts
        /// focus back in the tag box.
        /// </summary>
        private void AddTag()
        {
            if (string.IsNullOrEmpty(textBoxTag.TextBoxText.Trim()))
            {
                CalveTor.UI.Base.MessageHelper.MessageShow("提示", "标签名称不能为空,请输入！");
                textBoxTag.TextContorlFocus();
                return;
            }
            if (tagList.Contains(textBoxTag.TextBoxText.Trim()))
            {
                CalveTor.UI.Base.MessageHelper.MessageShow("提示", "标签名称已存在,请修改！");
                textBoxTag.TextContorlFocus();
                return;
            }
            if (tagList.Count >= 5)
            {
                CalveTor.UI.Base.MessageHelper.MessageShow("提示", "标签个数不能超过五个！");
                textBoxTag.TextContorlFocus();
                return;
            }

            // The limit is counted in bytes of Encoding.Default, not characters, so a character
            // encoded in several bytes uses up more than one of the 30.
            if (Encoding.Default.GetBytes(textBoxTag.TextBoxText.Trim()).Length > 30)
            {
                CalveTor.UI.Base.MessageHelper.MessageShow("提示", "标签名称不能超过30个字符，请修改！",
                     CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
                textBoxTag.TextContorlFocus();
                return;
            }
            AddTag(textBoxTag.TextBoxText.Trim());
            // The box is cleared only after a successful add, so a rejected tag stays in the box
            // for editing.
            textBoxTag.TextBoxText = "";
        }

        /// <summary>
        /// Creates a removable tag button, records its caption in tagList and places it at the end
        /// of the tag row.
        /// </summary>
        private void AddTag(string keyText)
        {
            ButtonControl button = new ButtonControl();
            // The ID is the count of tag buttons plus one, e.g. "3" for the third tag.
            button.ID = (buttonList.Count + 1).ToString()==null?"":(buttonList.Count+1).ToString();
            button.Caption = keyText;
            button.BackgourndBrush = CalveTor.UI.Base.BrushManager.Brush_82_168_255;
            button.MouseHoverBackgroundBrush = CalveTor.UI.Base.BrushManager.Brush_82_168_255;
            button.MouseClickBackgroundBrush = CalveTor.UI.Base.BrushManager.Brush_82_168_255;
            button.FontSolidBrush = CalveTor.UI.Base.BrushManager.Brush_255_255_255;
            button.Icon = CalveTor.UI.Base.ImageIconManager.Lanse_close_image;
            button.HoverIcon = CalveTor.UI.Base.ImageIconManager.Lanse_close_image_hover;
            button.ClickIcon = CalveTor.UI.Base.ImageIconManager.Lanse_close_image_click;
            button.IconAnthorPosition = CalveTor.UI.Controls.ButtonExChart.IconAnthor.Right;

            // Clicking a tag button removes the tag.
            button.ButtonClick += new ButtonControl.ButtonClickHandler(btnControl_ButtonClick);
            tagList.Add(button.Caption);
            // Tags are 100×22 and laid out left to right 5 px apart, e.g. the second starts at
            // label3.Left + 105, all one padding below the description box.
            if (buttonList.Count > 0)
            {
                button.Size = new Size(100, 22);
                button.Location = new Point(buttonList[buttonList.Count - 1].Right+5, textBoxControlDes.Bottom + padding);
            }
            else
            {
                button.Size = new Size(100, 22);
                button.Location = new Point(label3.Left, textBoxControlDes.Bottom + padding);
            }
            buttonList.Add(button);
            this.Controls.Add(button);
        }

        /// <summary>
        /// 添加类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddTag_ButtonClick(object sender, MouseEventArgs e)
        {
            // Senders that are not ButtonExChart are ignored.
            var button = sender as ButtonExChart;
            if (button == null) return;
            switch (button.ID)
            {
                case "add"://添加
                    AddTag();
                    break;
                case "cacel"://清空
                    textBoxTag.TextBoxText = "";
                    break;
                case "edit"://编辑
                    // On OK, the category picked in the manager dialog replaces the current one; a
                    // null choice leaves it unchanged.
                    BoradTemplateManageForm form = new BoradTemplateManageForm(true, false);
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        var chosenCategory = form.SelectedTemplateCategory;
                        if (chosenCategory != null)
                        {
                            selectdTemplateCategory = chosenCategory;
                            textBoxNodeName.TextBoxText = selectdTemplateCategory.CategoryName;
                        }
                    }
                    break;
                case "editpicture":
                    // The picture dialog is opened with the current file name preselected.
                    EditPictureForm fm = new EditPictureForm(); 
                    fm.SelectedImage = selectedImagePath;
                    if (fm.ShowDialog() == DialogResult.OK)
                    {
                        // Takes the file name, remote URL and image from the dialog.
                        selectedImagePath = fm.LocalSelectdImagePath;
                        picUrl = fm.PictureUrl;
                        using (Image source = Image.FromFile(fm.SelectedPath))
                            pictureBox1.Image = new Bitmap(source);
                    }
                    break;
            }
        }
        /// <summary>
        /// 删除标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnControl_ButtonClick(object sender, MouseEventArgs e)
        {
            // Removes the clicked tag both from tagList and, by matching caption, from the row of
            // buttons and the form.
            var tempButton = sender as ButtonExChart;
            if (tagList.Contains(tempButton.Caption))
                tagList.Remove(tempButton.Caption);

            for (int i = 0; i < buttonList.Count; i++)
            {
                if (buttonList[i].Caption == tempButton.Caption)
                {
                    Controls.Remove(buttonList[i]);
                    buttonList.RemoveAt(i);
                    break;
                }
            }

            // The remaining tags are packed left to right again from label3.Left, at the row's
            // current top, 5 px apart.
            if (buttonList.Count > 0)
            {
                int top = buttonList[0].Top;
                for (int i = 0; i < buttonList.Count; i++)
                {
                    buttonList[i].Location = i == 0 ? new Point(label3.Left, top) : new Point(buttonList[i - 1].Right + 5, top);
                }
            }
        }

        #region 按纽事件

        /// <summary>
        /// 保存 关闭
        /// </summary>
        /// <param name="id"></param>
        private void buttonControlEx_ButtonClick(string id)
        {
            // Each failed check uses break to leave the switch without setting DialogResult, so
            // the dialog stays open for correction.
            switch (id)
            {
                //保存
                case "ok":
                    var templateName = textBoxControlName.TextBoxText.Trim();
                    if (string.IsNullOrEmpty(templateName))
                    {
                        CalveTor.UI.Base.MessageHelper.MessageShow("提示", "名称不能为空,请输入！");
                        textBoxControlName.TextContorlFocus();
                        break;
                    }
                    if (PathUtility.IsContainsSpecChar(templateName))
                    {
                        CalveTor.UI.Base.MessageHelper.MessageShow("提示", "名称包含非法字符,请修改！");
                        textBoxControlName.TextContorlFocus();
                        break;
                    }

                    // The same 30-byte limit used for tags.
                    if (Encoding.Default.GetBytes(templateName).Length > 30)
                    {
                        CalveTor.UI.Base.MessageHelper.MessageShow("提示", "名称不能超过30个字符，请修改！",
                       CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
                        textBoxControlName.TextContorlFocus();
                        break;
                    }


                    // Empty for a new template; otherwise the plan's own id is passed to the name
                    // check.
                    string templateId = broadTemplatePlan == null ? "" : broadTemplatePlan.TemplateID;
                    if (IsOtherSave)
                    {
                        // In "save as" mode the source plan's id is used and its exact name is
                        // rejected.
                        templateId = oldTemplateID;
                        if (templateName == oldTemplateName)
                        {
                            CalveTor.UI.Base.MessageHelper.MessageShow("提示", "模板名称重复,请修改！");
                            textBoxControlName.TextContorlFocus();
                            break;
                        }
                    }

                    if (string.IsNullOrEmpty(textBoxNodeName.TextBoxText.Trim()))
                    {
                        CalveTor.UI.Base.MessageHelper.MessageShow("提示", "组合节点不能为空,请输入！");
                        textBoxNodeName.TextContorlFocus();
                        break;
                    }

                    // BroadDataHelper decides whether the name is already taken, given templateId.
                    if (BroadDataHelper.Intance.IsExist(templateId, templateName))
                    {
                        CalveTor.UI.Base.MessageHelper.MessageShow("提示", "模板名称重复,请修改！");
                        textBoxControlName.TextContorlFocus();
                        break;
                    }

                    // Setting DialogResult closes the modal dialog; callers can read IsSaveSucc to
                    // learn if persisting succeeded.
                    Save();
                    DialogResult = DialogResult.OK;
                    break;
                default:
                    // Any id other than "ok" closes the dialog as cancelled without saving.
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        #endregion

    }
}
