using System.Windows.Forms;
using CalveTor.UI.ChartModel;
using Xunit;

[Collection("calculator windows")]
public class MacroImageSizeTests
{
    [Fact]
    public void ExportSizeDialogGivesTheCustomSizeOrZeroForTheDefault()
    {
        using (var dialog = new ImageSizeSetForm())
        {
            dialog.SetImageWidthHeight(800, 600);
            Page.Call(dialog, "ButtonControlEx_ButtonClick", "ok");
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            Assert.Equal(800, dialog.Image_Width);
            Assert.Equal(600, dialog.Image_Height);

            dialog.SetImageWidthHeight(0, 600);
            Page.Call(dialog, "ButtonControlEx_ButtonClick", "cancel");
            Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
            Assert.Equal(800, dialog.Image_Width);
            Page.Call(dialog, "ButtonControlEx_ButtonClick", "ok");
            Assert.Equal(0, dialog.Image_Width);
            Assert.Equal(0, dialog.Image_Height);
        }
    }
}
