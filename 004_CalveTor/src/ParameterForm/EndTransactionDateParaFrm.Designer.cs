namespace CalveTor.ParameterForm
{
    public partial class EndTransactionDateParaFrm
    {
        private System.Windows.Forms.RadioButton radioButton9;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.Label emLabelControl1;
        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.DateTimePicker endDatePickerBox;
    }
}
