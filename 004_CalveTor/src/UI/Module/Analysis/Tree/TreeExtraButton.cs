/*
 * Draws a row of three image buttons (add, edit, delete) for the analysis tree and decides which
 * of them show and with which image. The constructor builds the three ImgButtonItem objects, binds
 * them to a ButtonContainer that sizes, draws and hit-tests them, and collects the ids that
 * IsRootNode accepts. CreateButtonStatus turns a node type and a button index into a three-digit
 * status string and hands it to SetButtonStatus, which sets each button's visibility and image
 * index. After Dispose the container is null, so only Width, Height, SetBgNone and IsRootNode can
 * still be called without a NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using CalveTor.UI.Module.Analysis.CenterControl;
using CalveTor.UI.Base;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.Tree
{
    /// <summary>
    /// Tree外部控制按钮
    /// </summary>
    public class TreeExtraButton
    {
        /// <summary>
        /// Owns the buttons' layout, painting and hit testing; DrawButton, SetLocation and
        /// FindClickButtonIndex all forward to it.
        /// </summary>
        private ButtonContainer _container;
        private List<ImgButtonItem> _dataSource;

        /// <summary>
        /// Kept as separate fields so SetButtonStatus can change each button directly; the same
        /// objects also sit in _dataSource.
        /// </summary>
        private ImgButtonItem _addButton;
        private ImgButtonItem _editButton;
        private ImgButtonItem _deleteButton;

        public List<Rectangle> ButtonRectList;

        /// <summary>
        /// 按钮个数
        /// </summary>
        private int _buttonCount = 3;

        /// <summary>
        /// Ids accepted by IsRootNode, filled once in the constructor.
        /// </summary>
        private string[] _rootNodeArray;
        /// <summary>
        /// ctor
        /// </summary>
        public TreeExtraButton()
        {
            ButtonRectList = new List<Rectangle>();
            _container = new ButtonContainer();
            _dataSource = new List<ImgButtonItem>();

            _addButton = new ImgButtonItem();
            _addButton.ImgOffSetY = 1;
            _addButton.Index = 0;
            _addButton.ButtonSize = new Size(15, 15);
            // Every image set is ordered normal, focus, clicked, so ImageIndex 0, 1 and 2 select
            // those images.
            _addButton.ImageCollection = new Image[] { ImageIconManager.Tree_Add_Nomal_Image, ImageIconManager.Tree_Add_Focus_Image, ImageIconManager.Tree_Add_Clicked_Image };

            _editButton = new ImgButtonItem();
            _editButton.ImgOffSetY = 2;
            _editButton.Index = 1;
            _editButton.ButtonSize = new Size(15, 15);
            _editButton.ImageCollection = new Image[] { ImageIconManager.Tree_Edit_Nomal_Image, ImageIconManager.Tree_Edit_Focus_Image, ImageIconManager.Tree_Edit_Clicked_Image };

            _deleteButton = new ImgButtonItem();
            _deleteButton.ImgOffSetX = -1;
            _deleteButton.ImgOffSetY = 1;
            _deleteButton.Index = 2;
            _deleteButton.ButtonSize = new Size(15, 15);
            _deleteButton.ImageCollection = new Image[] { ImageIconManager.Tree_Delete_Nomal_Image, ImageIconManager.Tree_Delete_Focus_Image, ImageIconManager.Tree_Delete_Clicked_Image };

            // The add, edit, delete order matches the Index values 0, 1, 2 and the digit positions
            // of the status string read by SetButtonStatus.
            _dataSource.Add(_addButton);
            _dataSource.Add(_editButton);
            _dataSource.Add(_deleteButton);

            // Only the height is scaled for screen DPI through DPIHelper; the width, spacing and
            // paddings stay fixed pixel values.
            _container.SetWidthHeight(81, DPIHelper.Instance.GetDPIValue(20));
            _container.SplitLength = 11;
            _container.PaddingLeft = 5;
            _container.PaddingRight = 12;
            _container.BindingData(_dataSource);

            // Copies the shared root id list instead of adding to it, so the two extra ids stay
            // local to this instance.
            List<string> rootIdList = new List<string>(CollectIndicatorConst.CollectRootIdStringList);
            rootIdList.Add(CollectIndicatorConst.CustomerIndicator_Id.ToString());
            rootIdList.Add(CollectIndicatorConst.Template_Id_Str);
            _rootNodeArray = rootIdList.ToArray();
        }

        public void SetBgNone()
        {
            // Null-checked because Dispose sets _container to null.
            if (_container != null)
            {
                _container.BFillBgColor = false;
            }
        }

        public int Width
        {
            get
            {
                // Reads the container's size fields directly; returns 0 once disposed.
                return _container == null ? 0 : _container._width;
            }
        }

        public int Height
        {
            get
            {
                return _container == null ? 0 : _container._height;
            }
        }

        /// <param name="status"></param>
        public void SetButtonStatus(string status)
        {
            try
            {
                // The string must hold exactly one digit per button, for add, edit and delete in
                // that order; any other length leaves all buttons unchanged. Digit 0 hides a
                // button and digit n shows it with ImageIndex n-1, so "013" hides add, shows edit
                // with its normal image and shows delete with its clicked image. A non-digit or a
                // null string throws, the exception is logged, and buttons already updated keep
                // their new state.
                if (status.Length != _buttonCount) return;
                int addStatus = Convert.ToInt32(status.Substring(0, 1));
                if (addStatus == 0)
                {
                    _addButton.Visible = false;
                }
                else
                {
                    _addButton.Visible = true;
                    _addButton.ImageIndex = addStatus - 1;
                }

                int editStatus = Convert.ToInt32(status.Substring(1, 1));
                if (editStatus == 0)
                {
                    _editButton.Visible = false;
                }
                else
                {
                    _editButton.Visible = true;
                    _editButton.ImageIndex = editStatus - 1;
                }

                int deleteStatus = Convert.ToInt32(status.Substring(2, 1));
                if (deleteStatus == 0)
                {
                    _deleteButton.Visible = false;
                }
                else
                {
                    _deleteButton.Visible = true;
                    _deleteButton.ImageIndex = deleteStatus - 1;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a bad status never reaches the caller.
                LogUtility.LogTableMessage("数据中心： " + ex.Message + ex.StackTrace);

            }
        }

        /// <param name="graphics"></param>
        public void DrawButton(Graphics graphics)
        {
            // Must not be called after Dispose, since _container is null then.
            _container.DrawControl(graphics);
        }

        /// <param name="point"></param>
        public void SetLocation(Point point)
        {
            _container.Location = point;
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public Point MousePosition
        {
            get;
            set;
        }

        /// <param name="type">类型(0-根结点；1-普通指标；2-图层文件；3-品种下的虚拟指标；4-回测；5-预测；6-拓展数据；7-指标体系；）</param>
        /// <param name="buttonIndex">按钮索引</param>
        /// <param name="bClicked">是否被点击</param>
        public void CreateButtonStatus(int type, int buttonIndex, bool bClicked)
        {
            // The button at buttonIndex gets digit 2 (focus image), or 3 (clicked image) when
            // bClicked is true; other visible buttons get 1 and hidden ones 0. An index that
            // matches no visible button leaves every visible one at its normal image; for example,
            // type 4 with buttonIndex 0 gives "001".
            string buttonStatus;

            if (type == 0)
            {
                if (buttonIndex == 0)
                {
                    buttonStatus = bClicked ? "300" : "200";
                }
                else
                {
                    buttonStatus = "100";
                }
            }
            else if (type == 1)
            {
                // Type 1 hides add and shows edit and delete; buttonIndex 2 with bClicked gives
                // "013".
                if (buttonIndex == 1)
                {
                    buttonStatus = bClicked ? "031" : "021";
                }
                else if (buttonIndex == 2)
                {
                    buttonStatus = bClicked ? "013" : "012";
                }
                else
                {
                    buttonStatus = "011";
                }
            }
            else if (type == 4)
            {
                // Type 4 shows only the delete button.
                if (buttonIndex == 2)
                {
                    buttonStatus = bClicked ? "003" : "002";
                }
                else
                {
                    buttonStatus = "001";
                }
            }
            else if (type == 5)
            {
                // Type 5 hides all three buttons.
                buttonStatus = "000";
            }
            else if (type == CollectIndicatorConst.PlanTemplate_id)
            {
                // PlanTemplate_id is tested after the literal types, so this branch is reached
                // only when its value is not 0, 1, 4 or 5.
                buttonStatus = "000";
            }
            else
            {
                // Every other type shows all three buttons; type 2 with buttonIndex 1 and bClicked
                // false gives "121".
                if (buttonIndex == 0)
                {
                    buttonStatus = bClicked ? "311" : "211";
                }
                else if (buttonIndex == 1)
                {
                    buttonStatus = bClicked ? "131" : "121";
                }
                else if (buttonIndex == 2)
                {
                    buttonStatus = bClicked ? "113" : "112";
                }
                else
                {
                    buttonStatus = "111";
                }
            }
            SetButtonStatus(buttonStatus);
        }

        /// <param name="location"></param>
        /// <returns></returns>
        public int FindClickButtonIndex(Point location)
        {
            return _container.FindClickButtonIndex(location);
        }

        /// <summary>
        /// 是否是根节点
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public bool IsRootNode(string nodeId)
        {
            // Uses string equality, so the id must match exactly, including case; a null or empty
            // list gives false.
            if (_rootNodeArray == null || _rootNodeArray.Length == 0) return false;
            foreach (var rootNodeId in _rootNodeArray)
            {
                if (rootNodeId == nodeId) return true;
            }
            return false;
        }

        /// <summary>
        /// This class does not implement IDisposable, so this method must be called explicitly.
        /// Afterwards DrawButton, SetLocation and FindClickButtonIndex throw because _container is
        /// null, while Width and Height return 0.
        /// </summary>
        public void Dispose()
        {
            _addButton = null;
            _editButton = null;
            _deleteButton = null;
            if (_dataSource != null)
            {
                _dataSource.Clear();
                _dataSource.TrimExcess();
                _dataSource = null;
            }
            if (_container != null)
            {
                _container.Dipose();
                _container = null;
            }
            if (ButtonRectList != null)
            {
                ButtonRectList.Clear();
                ButtonRectList.TrimExcess();
                ButtonRectList = null;
            }
            _rootNodeArray = null;
        }
    }
}
