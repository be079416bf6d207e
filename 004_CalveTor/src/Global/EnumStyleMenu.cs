/*
 * Four grid style menu choices, named Style1 to Style4 in order.
 */
namespace CalveTor.Global
{
    /// <summary>
    /// 网格样式菜单
    /// </summary>
    public enum EnumStyleMenu
    {
        Style1,
        Style2,
        Style3,
        Style4
    }
}
