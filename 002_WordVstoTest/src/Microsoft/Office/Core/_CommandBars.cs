/*
 * Declares the COM collection of command bars: the indexer returns one bar, FindControl returns a
 * single matching control, and FindControls returns a CommandBarControls collection of matches.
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
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Versioning;

namespace Microsoft.Office.Core
{
    [TypeIdentifier]
    [CompilerGenerated]
    [Guid("000C0302-0000-0000-C000-000000000046")]
    [ComImport]
    public interface _CommandBars : _IMsoDispObj, IEnumerable
    {
        /// <summary>
        /// Type, Id, Tag and Visible are optional VARIANT filters, so a caller may pass only the
        /// ones it needs, for example just Tag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1610809352)]
        CommandBarControl FindControl([Optional][In][MarshalAs(UnmanagedType.Struct)] object Type, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Id, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Tag, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Visible);

        /// <summary>
        /// DispId 0 makes this the default Item member, so bars are reached as CommandBars[index],
        /// with the index marshalled as a VARIANT.
        /// </summary>
        [IndexerName("Item")]
        [DispId(0)]
        CommandBar this[[In][MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            get; }

        /// <summary>
        /// Takes the same four optional filters as FindControl but returns a CommandBarControls
        /// collection.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809365)]
        CommandBarControls FindControls([Optional][In][MarshalAs(UnmanagedType.Struct)] object Type, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Id, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Tag, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Visible);
    }
}
