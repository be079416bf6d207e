namespace CalveTor.ParameterForm
{
    /// <summary>
    /// Filtered text box (CustomTextBox) drawn with a one-pixel border inside a UserControl.
    /// </summary>
    public class UCTextBox : UCTextBoxChar
    {
        public UCTextBox() : base(new CustomTextBox())
        {
        }

        public new CustomTextBox TextBox
        {
            get { return (CustomTextBox)base.TextBox; }
        }
    }
}
