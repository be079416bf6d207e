/*
 * Wraps a SeniorFilter control in a fixed-size dialog with no minimize or maximize box and relays
 * its traffic. A button id from the inner control goes out through this form's ButtonClick event,
 * and then the form closes. Mouse-down points on the form are passed to the filter's CloseControl.
 * SetData feeds the filter, and FilterItemDict reads its conditions back.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using EmAppBase;
using EmBlockMag; 

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 高级筛选窗体
    /// </summary>
    public partial class SeniorFilterForm : EMBaseForm
    {

        public SeniorFilterForm ()
        {
            InitializeComponent();

            this.Style = EMBaseFormStyle.窗体2;
            this.BackColor = UI.Base.ColorThemeManager.CurrentColorTheme.Color_235_235_235;

            this.MinimizeBox = false;
            this.MaximizeBox = false;

            seniorFilter = new SeniorFilter();
            seniorFilter.Location = new Point(0, 0);
            seniorFilter.Dock = DockStyle.Fill;
            // This subscription is what makes any button in the inner filter close the whole form.
            seniorFilter.ButtonClick += new SeniorFilter.ButtonClickHandler(SeniorFilter_ButtonClick);
            this.Controls.Add(seniorFilter);

            this.MouseDown += new MouseEventHandler(SeniorFilterForm_MouseDown);
            this.Disposed += new EventHandler(SeniorFilterForm_Disposed);
        }

        void SeniorFilter_ButtonClick (string id)
        {
            // Subscribers run before Close, so they can still read FilterItemDict while the inner
            // control exists.
            if (null != ButtonClick) ButtonClick(id);
            this.Close();
        }

        void SeniorFilterForm_MouseDown (object sender, MouseEventArgs e)
        {
            // Only presses on the form's own surface arrive here, because child controls receive
            // their own mouse events.
            seniorFilter.CloseControl(e.Location);
        }

        /// <summary>
        /// 筛选条件集合,
        /// </summary>
        public Dictionary<string, FilterItem> FilterItemDict
        {
            get
            {
                // Reads through to the inner control each time, so it is usable only until the
                // Disposed handler sets seniorFilter to null.
                return seniorFilter.FilterItemDict;
            }
        }
        public void SetData (
            List<BC.Item> itemList, Dictionary<string, FilterItem> filterDict)
        {
            seniorFilter.SetData(itemList, filterDict);
        }


        public event ButtonClickHandler ButtonClick;

        void SeniorFilterForm_Disposed (object sender, EventArgs e)
        {
            try
            {
                // Clearing the event first stops this form from calling any subscriber during or
                // after disposal.
                ButtonClick = null;

                if (null != seniorFilter)
                {
                    seniorFilter.Dispose();
                    seniorFilter = null;
                }
            }
            catch (Exception) { }
        }

    }
}
