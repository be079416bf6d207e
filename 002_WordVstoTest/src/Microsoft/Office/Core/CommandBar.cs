/*
 * Declares the COM CommandBar interface locally, exposing only the Controls collection of a
 * command bar.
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
    /// <summary>
    /// TypeIdentifier together with the Guid lets the runtime treat this interface as equivalent to
    /// the Office type that has the same GUID.
    /// </summary>
    [TypeIdentifier]
    [CompilerGenerated]
    [Guid("000C0304-0000-0000-C000-000000000046")]
    [ComImport]
    public interface CommandBar : _IMsoOleAccDispObj
    {
        [DispId(1610874883)]
        CommandBarControls Controls { [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874883)]
            get; }
    }
}
