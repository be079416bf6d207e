/*
 * Shows a fixed-size dialog whose constructor adds a single borderless hint label under the themed
 * background.
 */
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.BackAnalysis {
  public partial class StockHoldDesc : EMBaseForm {
    public StockHoldDesc() {
      InitializeComponent();
      this.Style = EMBaseFormStyle.FixSize;
      this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;

      LableControl lc = new LableControl();
      lc.Background = BrushManager.Brush_235_235_235;
      lc.IsDrawBorder = false;
      lc.LableText = "根据排名条件选择排名靠前的N只股票，N为持股数。";
      // The label width is 50 px less than the form width, which InitializeComponent has already
      // set from ClientSize.
      lc.Size = new Size(this.Width - 50,20);
      lc.Location = new Point(18,10);
      this.Controls.Add(lc);
    }
  }
}
