/*
 * Declares the Excel Hyperlinks dispatch collection: Add creates a link and GetEnumerator lets
 * foreach walk the existing ones.
 */
using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Versioning;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// DefaultMember names _Default as the member used when the collection is called without a
    /// member name.
    /// </summary>
    [CompilerGenerated]
    [TypeIdentifier]
    [Guid("00024430-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    [DefaultMember("_Default")]
    public interface Hyperlinks : IEnumerable
    {
        /// <summary>
        /// Anchor and the return value cross as IDispatch objects, so callers pass the anchor
        /// object and cast the result to Hyperlink; Address is required and the other three are
        /// optional VARIANTs.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(181)]
        object Add([In][MarshalAs(UnmanagedType.IDispatch)] object Anchor, [In][MarshalAs(UnmanagedType.BStr)] string Address, [In][Optional][MarshalAs(UnmanagedType.Struct)] object SubAddress, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ScreenTip, [In][Optional][MarshalAs(UnmanagedType.Struct)] object TextToDisplay);

        /// <summary>
        /// DispId -4 together with the enumerator marshaler turns the collection's IEnumVARIANT
        /// into an IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
