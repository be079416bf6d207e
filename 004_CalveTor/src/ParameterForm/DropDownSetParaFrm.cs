/*
 * Builds a variable-height grid of rows from a DataSet, with one label and one dropdown per row.
 * Table 0 supplies each row's label text (column 0) and key (column 1). Table 1 supplies the
 * options (name in column 0, value in column 1), and every dropdown receives the same options. The
 * keys list and the combos dictionary are filled in step, so index j in one matches index j in the
 * other. GetDefaultValue turns that pairing into a JSON Name/Value table, and selectComboBox
 * restores selections by position. While cbSelect is checked, changing the first dropdown copies
 * its index to all the others.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.Entity;
using EmCore;
using CalveTor.Data.Define.CustomIndicator.Entity;
using System.Data;


namespace CalveTor.ParameterForm
{
    public partial class DropDownSetParaFrm : BaseUserControl
    {

        /// <summary>
        /// Row keys from table 0, in insertion order. Each InsertData call appends to this list,
        /// and it is never cleared.
        /// </summary>
        List<string> keys = new List<string>();
        /// <summary>
        /// Registered dropdowns keyed 0, 1, 2… in the order they are added. Only dropdowns that
        /// received at least one option are stored here.
        /// </summary>
        Dictionary<int, ComboBox> combos = new Dictionary<int, ComboBox>();
        public DropDownSetParaFrm()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 数据插入，包括标签和下拉框
        /// </summary>
        /// <param name="ds"></param>
        public void InsertData(DataSet ds)
        {
            DataTable dt = ds.Tables[0];
            DataTable dt1 = ds.Tables[1];

            // Rows start at y = 23 and are 30 pixels apart. Three rows end at topPos = 113, which
            // becomes the control height.
            int topPos = 23;

            foreach (DataRow dr in dt.Rows)
            {

                insertLabel(dr, new Point(20, topPos));
                insertComboBox(dt1, new Point(189, topPos));
                topPos += 30;
            }
            this.Size = new Size(450, topPos);


            if (DataType == null)
            {
                DataType = new ParamterObject();
            }
        }

        /// <summary>
        /// 数据插入，包括标签和下拉框
        /// </summary>
        /// <param name="ds"></param>
        public void InsertData(DataSet ds, string defaultValue)
        {
            DataTable dt = ds.Tables[0];
            DataTable dt1 = ds.Tables[1];

            int topPos = 23;

            foreach (DataRow dr in dt.Rows)
            {

                insertLabel(dr, new Point(20, topPos));
                insertComboBox(dt1, new Point(189, topPos));
                topPos += 30;
            }
            this.Size = new Size(450, topPos);


            if (DataType == null)
            {
                DataType = new ParamterObject();
            }
            // This is identical to the one-argument overload except for this final step, which
            // restores selections from defaultValue after the rows exist.
            selectComboBox(defaultValue);
        }

        /// <summary>
        /// 插入标签
        /// </summary>
        private void insertLabel(DataRow dr, Point pos)
        {
            Label lbl = new Label();
            lbl.AutoSize = false;
            string text = dr[0].ToString();
            object temp = dr[1];
            lbl.Tag = temp;
            lbl.Text = text;
            lbl.Location = pos;
            this.Controls.Add(lbl);
            lbl.BringToFront();

            // The key goes into keys at the same index as its row. The label's Tag keeps the raw
            // cell value.
            keys.Add(temp.ToString());

        }
        /// <summary>
        /// 获取默认值，包括组件集合里的标签和下拉框内容
        /// </summary>
        public string GetDefaultValue()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Value");
            // Produces one row per key, with Value set to the selected item's Value in the
            // dropdown at the same index.
            for (int j = 0; j < keys.Count; j++)
            {
                var dr = dt.NewRow();
                // A key with no combos entry (empty option table) keeps an empty Value.
                ComboBox lbl;
                combos.TryGetValue(j, out lbl);
                dr[0] = keys[j];
                if (lbl != null && lbl.SelectedItem != null)
                {
                    dr[1] = (lbl.SelectedItem as DropDownItem).Value;
                }
                dt.Rows.Add(dr);
            }
            // The result is the JSON form of the two-column DataTable.
            return JSONHelper.SerializeObject(dt);
        }

        /// <summary>
        /// 插入下拉框
        /// </summary>
        /// <param name="table"></param>
        /// <param name="pos"></param>
        private void insertComboBox(DataTable table, Point pos)
        {
            ComboBox lbl = new ComboBox();

            foreach (DataRow dr in table.Rows)
            {
                DropDownItem item = new DropDownItem();
                item.Name = dr[0].ToString();
                item.Value = dr[1].ToString();
                lbl.Items.Add(item);
            }

            lbl.Width = 163;

            // The linking handler is attached only while combos is empty. As soon as the first
            // dropdown with options is registered, later dropdowns get no handler. If table 1 is
            // empty, combos stays empty and every dropdown gets the handler.
            if (combos.Count == 0)
            {
                lbl.SelectedIndexChanged += (s, e) =>
                {
                    if (cbSelect.Checked)
                    {
                        int selectedIndex = (s as ComboBox).SelectedIndex;
                        foreach (var item in combos.Values)
                        {
                            if (item != s as ComboBox)
                            {
                                try
                                {
                                    // Setting the same index on a dropdown with fewer items would
                                    // throw, and the empty catch swallows that, leaving that
                                    // dropdown unchanged.
                                    item.SelectedIndex = selectedIndex;
                                }
                                catch
                                { }
                            }
                        }
                    }
                };
            }
            if (lbl.Items.Count > 0)
            {
                // The handler is already attached, so this initial selection fires it. It runs
                // before this dropdown is added to combos, so it only affects dropdowns registered
                // earlier.
                lbl.SelectedIndex = 0;
                // Because every dropdown gets the same option table, either all of them get
                // registered or none do. Within one InsertData call, that keeps combos[j] lined up
                // with keys[j].
                combos[combos.Count] = lbl;
            }

            lbl.Location = pos;
            this.Controls.Add(lbl);
            lbl.BringToFront();
        }
        /// <summary>
        /// 选择下拉框
        /// </summary>
        /// <param name="defaultValue"></param>
        private void selectComboBox(string defaultValue)
        {
            if (defaultValue != null)
            {
                // Entries beyond the number of registered dropdowns are ignored, and values with
                // no matching option leave that dropdown on its current item.
                List<NameValue> names = JSONHelper.DeserializeObject<List<NameValue>>(defaultValue);
                if (names != null && names.Count > 0)
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        if (combos.ContainsKey(i))
                        {
                            ComboBox cbl = combos[i];
                            // Selects the item whose Value matches; names[i] is matched to
                            // combos[i] by position alone.
                            foreach (DropDownItem item in cbl.Items)
                            {
                                if (item.Value == names[i].Value)
                                {
                                    cbl.SelectedItem = item;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
