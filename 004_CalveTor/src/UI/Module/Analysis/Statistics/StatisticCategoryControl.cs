/*
 * Lays out three labelled drop-downs in one group box: the column to group by, how the other
 * columns are combined, and the weight column, which is enabled only for the weighted average. The
 * host sets CategoryItemList and WeightItemList first, and each setter selects its list's first
 * item. SetUI then looks saved choices up in those lists. Every programmatic change of the
 * grouping column, and every user change the drop-down reports, raises CategorySelectedItemChanged
 * with the indicator id. The Selected* getters and OpType read the current choices and return 0,
 * or Sum, when nothing is selected.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.Analysis.Statistics
{
    /// <summary>
    /// Group statistics settings: the column the rows are grouped by, how the other columns are
    /// combined within a group, and the weight column of a weighted average. Item.Id is the
    /// indicator id and Item.OutId the column number.
    /// </summary>
    public class StatisticCategoryControl : UserControl
    {
        /// <summary>
        /// Parent of every label and drop-down, and CreateCombox adds to it, so it must exist
        /// before the first CreateCombox call.
        /// </summary>
        private GroupBox gbCategory;
        private ComboxControlEx categoryCombox;
        private ComboxControlEx opCombox;
        private ComboxControlEx weightCombox;
        private Label lblWeight;

        /// <summary>
        /// Kept so that SetUI can find saved items; stays null until the setter runs.
        /// </summary>
        private List<Item> categoryItemList;
        private List<Item> weightItemList;

        public delegate void CategorySelectedItemChangedHandler(int indicatorId);

        /// <summary>
        /// Raised with the indicator id whenever the grouping column changes.
        /// </summary>
        public event CategorySelectedItemChangedHandler CategorySelectedItemChanged;

        public StatisticCategoryControl()
        {
            BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            gbCategory = new GroupBox();
            gbCategory.Text = "分组设置";
            gbCategory.Dock = DockStyle.Fill;
            Controls.Add(gbCategory);

            // All sizes are DPI-scaled, with two rows at top1 and top2, each holding a 70-wide
            // label followed by a 150-wide drop-down.
            int left = DPIHelper.Instance.GetDPIValue(12);
            int labelWidth = DPIHelper.Instance.GetDPIValue(70);
            int comboWidth = DPIHelper.Instance.GetDPIValue(150);
            int rowHeight = DPIHelper.Instance.GetDPIValue(20);
            int top1 = DPIHelper.Instance.GetDPIValue(24);
            int top2 = DPIHelper.Instance.GetDPIValue(56);

            gbCategory.Controls.Add(CreateLabel("分类指标：", new Rectangle(left, top1, labelWidth, rowHeight)));
            categoryCombox = CreateCombox(new Rectangle(left + labelWidth, top1, comboWidth, rowHeight));
            categoryCombox.SelectedItemChanged += categoryCombox_SelectedItemChanged;

            gbCategory.Controls.Add(CreateLabel("统计方式：", new Rectangle(left, top2, labelWidth, rowHeight)));
            opCombox = CreateCombox(new Rectangle(left + labelWidth, top2, comboWidth, rowHeight));
            // Each Item's Id holds the CalculateType value, which OpType casts back.
            opCombox.ItemList = new List<Item>()
            {
                new Item() { Id = (int)CommonEnumerators.CalculateType.Sum, ItemText = "求和", Item_Type = Item.ItemType.Text },
                new Item() { Id = (int)CommonEnumerators.CalculateType.Count, ItemText = "计数", Item_Type = Item.ItemType.Text },
                new Item() { Id = (int)CommonEnumerators.CalculateType.Average, ItemText = "平均值", Item_Type = Item.ItemType.Text },
                new Item() { Id = (int)CommonEnumerators.CalculateType.RightAverage, ItemText = "加权平均", Item_Type = Item.ItemType.Text }
            };
            // Sum is selected before the change handler is attached.
            opCombox.SelectedItem = opCombox.ItemList[0];
            opCombox.SelectedItemChanged += opCombox_SelectedItemChanged;

            // The weight pair goes to the right of the operation row; at 100% scale its label
            // starts at 12 + 70 + 150 + 16 = 248.
            int left2 = left + labelWidth + comboWidth + DPIHelper.Instance.GetDPIValue(16);
            lblWeight = CreateLabel("权重指标：", new Rectangle(left2, top2, labelWidth, rowHeight));
            gbCategory.Controls.Add(lblWeight);
            weightCombox = CreateCombox(new Rectangle(left2 + labelWidth, top2, comboWidth, rowHeight));
            // The operation is still Sum here, so the weight row starts disabled.
            SetWeightEnabled();
        }

        private Label CreateLabel(string text, Rectangle bounds)
        {
            Label label = new Label();
            label.Text = text;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Bounds = bounds;
            return label;
        }

        private ComboxControlEx CreateCombox(Rectangle bounds)
        {
            ComboxControlEx combox = new ComboxControlEx();
            combox.Bounds = bounds;
            // The normal and hover images are the 210x20 area at (0,0) of the same file, and the
            // pressed image is the area at (210,0), each sized to the drop-down's width.
            combox.BackImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", bounds.Width, new Point(0, 0), 210, 20);
            combox.MouseHoverImage = combox.BackImage;
            combox.MouseClickImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", bounds.Width, new Point(210, 0), 210, 20);
            gbCategory.Controls.Add(combox);
            return combox;
        }

        /// <summary>
        /// The control the drop-down lists open over.
        /// </summary>
        public Control ComBoxParentControl
        {
            set
            {
                categoryCombox.PControl = value;
                opCombox.PControl = value;
                weightCombox.PControl = value;
            }
        }

        /// <summary>
        /// The columns the rows may be grouped by; the first is chosen.
        /// </summary>
        public List<Item> CategoryItemList
        {
            get { return categoryItemList; }
            set
            {
                categoryItemList = value;
                categoryCombox.ItemList = value ?? new List<Item>();
                // A non-empty list selects its first item and raises CategorySelectedItemChanged
                // through SelectCategory; a null or empty list clears the selection and raises
                // nothing.
                SelectCategory(value != null && value.Count > 0 ? value[0] : null);
            }
        }

        /// <summary>
        /// The columns a weighted average may be weighted by; the first is chosen.
        /// </summary>
        public List<Item> WeightItemList
        {
            get { return weightItemList; }
            set
            {
                weightItemList = value;
                weightCombox.ItemList = value ?? new List<Item>();
                // Unlike the category list, choosing the first weight item raises no event from
                // this control.
                weightCombox.SelectedItem = value != null && value.Count > 0 ? value[0] : null;
            }
        }

        public int SelectedCatetoryId
        {
            // Returns 0 when nothing is selected, which happens after a null or empty list.
            get { return categoryCombox.SelectedItem == null ? 0 : categoryCombox.SelectedItem.Id; }
        }

        public int SelectedCatetoryColNo
        {
            get { return categoryCombox.SelectedItem == null ? 0 : categoryCombox.SelectedItem.OutId; }
        }

        public int SelectedWeightId
        {
            get { return weightCombox.SelectedItem == null ? 0 : weightCombox.SelectedItem.Id; }
        }

        public int SelectedWeightColNo
        {
            get { return weightCombox.SelectedItem == null ? 0 : weightCombox.SelectedItem.OutId; }
        }

        public CommonEnumerators.CalculateType OpType
        {
            get
            {
                // Falls back to Sum when nothing is selected, the same as the constructor's
                // initial choice.
                return opCombox.SelectedItem == null
                    ? CommonEnumerators.CalculateType.Sum
                    : (CommonEnumerators.CalculateType)opCombox.SelectedItem.Id;
            }
        }

        /// <summary>
        /// Shows the choices saved in a group statistics setting.
        /// </summary>
        public void SetUI(GroupStatisEntity statisEntity)
        {
            // With null, the current choices stay as they are.
            if (statisEntity == null)
                return;
            // An item must match both the saved indicator id and the saved column number. The
            // selection is changed only if it differs, so an unchanged column does not raise
            // CategorySelectedItemChanged again.
            Item category = FindItem(categoryItemList, statisEntity.GroupIndicatorId, statisEntity.GroupIndicatorColNo);
            if (category != null && category != categoryCombox.SelectedItem)
                SelectCategory(category);
            // A saved CalcType that is none of the four options leaves the current operation.
            Item op = opCombox.ItemList.Find(t => t.Id == (int)statisEntity.CalcType);
            if (op != null)
                opCombox.SelectedItem = op;
            // A weight not found in the list keeps the current weight choice.
            Item weight = FindItem(weightItemList, statisEntity.RightIndicatorId, statisEntity.RightIndicatorColNo);
            if (weight != null)
                weightCombox.SelectedItem = weight;
            // The operation may have been set above, so the weight row's enabled state is
            // recomputed from it.
            SetWeightEnabled();
        }

        private static Item FindItem(List<Item> list, int indicatorId, int colNo)
        {
            if (list == null)
                return null;
            return list.Find(t => t.Id == indicatorId && t.OutId == colNo);
        }

        /// <summary>
        /// Raises CategorySelectedItemChanged itself with the item's Id. A null item clears the
        /// selection without raising anything.
        /// </summary>
        private void SelectCategory(Item item)
        {
            categoryCombox.SelectedItem = item;
            if (item != null && CategorySelectedItemChanged != null)
                CategorySelectedItemChanged(item.Id);
        }

        /// <summary>
        /// Forwards the drop-down's change as the indicator id and ignores a null item.
        /// </summary>
        private void categoryCombox_SelectedItemChanged(Item item)
        {
            if (item != null && CategorySelectedItemChanged != null)
                CategorySelectedItemChanged(item.Id);
        }

        private void opCombox_SelectedItemChanged(Item item)
        {
            SetWeightEnabled();
        }

        /// <summary>
        /// The weight column applies to the weighted average only.
        /// </summary>
        private void SetWeightEnabled()
        {
            // The drop-down uses its own IsEnable flag, while the label uses the standard Enabled,
            // so both are set to keep the row consistent.
            bool isWeight = OpType == CommonEnumerators.CalculateType.RightAverage;
            weightCombox.IsEnable = isWeight;
            lblWeight.Enabled = isWeight;
        }
    }
}
