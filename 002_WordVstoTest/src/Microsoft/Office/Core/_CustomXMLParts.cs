/*
 * Declares the COM collection of custom XML parts stored in a document: Add creates a part from
 * XML text, SelectByID looks one up by its id, and GetEnumerator supports foreach.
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

namespace Microsoft.Office.Core
{
    [TypeIdentifier]
    [CompilerGenerated]
    [Guid("000CDB09-0000-0000-C000-000000000046")]
    [ComImport]
    [DefaultMember("Item")]
    public interface _CustomXMLParts : _IMsoDispObj, IEnumerable
    {
        /// <summary>
        /// XML is sent as a BSTR and can be omitted, in which case it takes its declared default;
        /// SchemaCollection is an optional VARIANT.
        /// </summary>
        [DispId(1610809347)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        CustomXMLPart Add([In][MarshalAs(UnmanagedType.BStr)][Optional][DefaultParameterValue("")] string XML, [In][Optional][MarshalAs(UnmanagedType.Struct)] object SchemaCollection);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1610809348)]
        CustomXMLPart SelectByID([In][MarshalAs(UnmanagedType.BStr)] string Id);

        /// <summary>
        /// DispId -4 is the standard enumerator id; the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, and new hides the inherited IEnumerable method.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
