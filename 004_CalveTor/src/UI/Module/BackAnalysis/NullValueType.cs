/*
 * Gives three choices for null values: Top, Bottom or Zero.
 */
namespace CalveTor.UI.Module.BackAnalysis
{
    public enum NullValueType
    {
        Top,
        Bottom,
        Zero,
    }
}
