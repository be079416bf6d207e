// Stand-in for the Office core base interfaces (Microsoft.Office.Core: _IMsoDispObj,
// _IMsoOleAccDispObj, CommandBarButton) that the add-in's own embedded Office declarations derive
// from or name; they carry no members the add-in calls. Items is the stand-ins' collections' base.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    [ComImport]
    [Guid("8D0B2F1A-5E34-4C6B-9A61-0F3E2C7B5D10")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IMsoDispObj
    {
    }

    [ComImport]
    [Guid("8D0B2F1A-5E34-4C6B-9A61-0F3E2C7B5D11")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IMsoOleAccDispObj : _IMsoDispObj
    {
    }

    [ComImport]
    [Guid("8D0B2F1A-5E34-4C6B-9A61-0F3E2C7B5D12")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface CommandBarButton : CommandBarControl
    {
    }

    /// <summary>A collection counted from 1 over the list its owner gives; a name finds an item where the owner names them.</summary>
    public class Items<T> : IEnumerable
    {
        internal virtual List<T> List { get; } = new List<T>();
        internal virtual T Named(string name) => throw new COMException("The requested member of the collection does not exist.");
        public int Count => List.Count;
        public T this[object Index] => Index is string name ? Named(name) : List[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => List.ToList().GetEnumerator();
    }
}
