/*
 * Declares the Excel ChartObject dispatch interface with its Width and the Chart it contains.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Versioning;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// InterfaceIsIDispatch means every call is made by DispId through IDispatch rather than
    /// through a vtable.
    /// </summary>
    [TypeIdentifier]
    [CompilerGenerated]
    [Guid("000208CF-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface ChartObject
    {
        [DispId(122)]
        double Width { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(122)]
            get;
            // Width is read and written as a double, with the getter and the setter sharing DispId
            // 122.
            [DispId(122)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set; }

        /// <summary>
        /// Read-only; the Chart is returned as a COM interface.
        /// </summary>
        [DispId(7)]
        Chart Chart { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get; }
    }
}
