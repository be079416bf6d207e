/*
 * Declares the same list-of-items callback shape inside the ParameterFormNew namespace.
 */
using System.Collections.Generic;

namespace CalveTor.ParameterFormNew
{
    public delegate void ModifyParamListEventHandle(System.Collections.Generic.List<ParamSettingItem> items);
}
