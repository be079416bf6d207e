/*
 * Declares the Excel Hyperlink dispatch interface: read its name and anchor Range, read or change
 * its target Address, SubAddress and TextToDisplay, and open it with Follow.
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
    [CompilerGenerated]
    [TypeIdentifier]
    [Guid("00024431-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Hyperlink
    {
        /// <summary>
        /// Name is read-only and marshalled as a BSTR.
        /// </summary>
        [DispId(110)]
        string Name { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(110)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get; }

        /// <summary>
        /// Range is read-only and gives the cells the link is anchored to.
        /// </summary>
        [DispId(197)]
        Range Range { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(197)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get; }

        /// <summary>
        /// SubAddress and Address each pair a getter and a setter on one DispId; the setter takes
        /// its value [In] as a BSTR.
        /// </summary>
        [DispId(1471)]
        string SubAddress { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(1471)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1471)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set; }

        /// <summary>
        /// Address is the link target and, like SubAddress, it is writable.
        /// </summary>
        [DispId(236)]
        string Address { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(236)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(236)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set; }

        /// <summary>
        /// All five arguments are optional VARIANTs, so calling Follow() with none is valid, and a
        /// named argument such as NewWindow: true can be given on its own.
        /// </summary>
        [DispId(1616)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Follow([In][Optional][MarshalAs(UnmanagedType.Struct)] object NewWindow, [In][Optional][MarshalAs(UnmanagedType.Struct)] object AddHistory, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ExtraInfo, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Method, [In][Optional][MarshalAs(UnmanagedType.Struct)] object HeaderInfo);

        /// <summary>
        /// TextToDisplay is the visible text of the link and can be changed through its setter.
        /// </summary>
        [DispId(1882)]
        string TextToDisplay { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(1882)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The setter shares DispId 1882 with the getter.
            [DispId(1882)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set; }
    }
}
