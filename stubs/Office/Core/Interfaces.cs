// Stand-in for the Office core base interfaces (Microsoft.Office.Core: _IMsoDispObj,
// _IMsoOleAccDispObj, CommandBarButton) that the add-in's own embedded Office declarations derive
// from or name; they carry no members the add-in calls.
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
}
