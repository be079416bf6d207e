namespace CalveTor.ParameterForm
{
    /// <summary>
    /// Report-date parameter that can refuse the multi-period choice (batch edit runs each
    /// indicator on one report period).
    /// </summary>
    public class ReportDateParaFrmNew : ReportDateParaFrm
    {
        private bool isEnableMultiRepote = true;

        /// <summary>
        /// False unchecks and disables the multi-period choice.
        /// </summary>
        public bool IsEnableMultiRepote
        {
            get { return isEnableMultiRepote; }
            set
            {
                isEnableMultiRepote = value;
                if (!value)
                    chMulti.Checked = false;
                chMulti.Enabled = value;
            }
        }
    }
}
