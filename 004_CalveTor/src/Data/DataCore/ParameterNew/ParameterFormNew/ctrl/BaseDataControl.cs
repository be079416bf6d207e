using CalveTor.ParameterForm;

namespace CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl
{
    /// <summary>
    /// Parameter typed in by the user (such as a fund name), titled with the parameter's label.
    /// </summary>
    public class BaseDataControl : TextBoxParamFrmNew
    {
        public override void SetLableText(string name)
        {
            if (!string.IsNullOrEmpty(name))
                SetTitle(name);
        }
    }
}
