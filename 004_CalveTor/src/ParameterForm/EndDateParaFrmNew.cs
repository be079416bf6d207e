using System;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// End-date parameter whose calendar can be limited to dates from a first day on.
    /// </summary>
    public class EndDateParaFrmNew : EndDateParaFrm
    {
        public void SetMinDate(DateTime minDate)
        {
            datePickerBox.MinDate = minDate;
        }
    }
}
