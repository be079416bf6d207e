/*
 * Declares the COM collection of controls on a command bar: Add creates a control, Count and the
 * Item indexer read existing ones, and IEnumerable lets callers walk the collection with foreach.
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
    [Guid("000C0306-0000-0000-C000-000000000046")]
    [ComImport]
    public interface CommandBarControls : _IMsoDispObj, IEnumerable
    {
        /// <summary>
        /// All five arguments are optional VARIANTs and may be passed by name, for example
        /// Add(Type: MsoControlType.msoControlButton), which sends the value 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1610809344)]
        CommandBarControl Add([Optional][In][MarshalAs(UnmanagedType.Struct)] object Type, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Id, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Parameter, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Before, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Temporary);

        [DispId(1610809345)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610809345)]
            get; }

        /// <summary>
        /// DispId 0 marks the default member, and IndexerName makes the C# indexer appear as Item;
        /// Index is an object, so it is marshalled as a VARIANT.
        /// </summary>
        [IndexerName("Item")]
        [DispId(0)]
        CommandBarControl this[[In][MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            get; }
    }
}
