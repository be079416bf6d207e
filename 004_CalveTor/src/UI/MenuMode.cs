/*
 * Lists menu kinds, with values running 0 to 7 in declaration order.
 */
using System;

namespace CalveTor.UI
{
    public enum MenuMode
    {
        None,
        Numerical,
        String,
        DateTime,
        RightTableMenu,
        NewBroadMenu,
        Block,
        Financial,
    }
}
