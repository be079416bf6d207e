/*
 * Declares a callback that receives a list of ParamSettingItem entries.
 */
using System.Collections.Generic;

namespace CalveTor.ParameterForm
{
    public delegate void ModifyParamListEventHandle(System.Collections.Generic.List<ParamSettingItem> items);
}
