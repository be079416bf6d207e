using System;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// This enum is separate from CalveTor.UI.MenuMode. The first five names have the same values
    /// 0–4 in both, but from 5 on they diverge.
    /// </summary>
    public enum MenuMode
    {
        None,
        Numerical,
        String,
        DateTime,
        RightTableMenu,
        IndexTreeMenu,
        IndexTreeMenu1,
        MyIndexTreeMenu0,
        MyIndexTreeMenu1,
        MyIndexTreeMenu2,
        RootNodeMenu,
        MyTemplateMenu0,
        MyTemplateMenu1,
        MyTemplateMenu2,
        SystemTemplateMenu,
        PlanTemplateMenu,
        BlockDesc
    }
}
