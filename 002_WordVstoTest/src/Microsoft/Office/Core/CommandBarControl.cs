/*
 * Declares the COM CommandBarControl interface locally, with its Delete method as the only member,
 * so a control can be removed from its command bar.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Core
{
    [TypeIdentifier]
    [CompilerGenerated]
    [Guid("000C0308-0000-0000-C000-000000000046")]
    [ComImport]
    public interface CommandBarControl : _IMsoOleAccDispObj
    {
        /// <summary>
        /// Temporary is optional and marshalled as a VARIANT; when a C# caller omits it,
        /// Type.Missing is passed in its place.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610874887)]
        void Delete([Optional][In][MarshalAs(UnmanagedType.Struct)] object Temporary);
    }
}
