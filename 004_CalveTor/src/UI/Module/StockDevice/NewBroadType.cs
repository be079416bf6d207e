/*
 * Lists NewBroadType kinds. None is last at 5, so the default value is Home.
 */
namespace CalveTor.UI.Module.StockDevice
{
    public enum NewBroadType
    {
        Home,
        Model,
        SelectedVevice,
        Community,
        Test,
        None,
    }
}
