/*
 * Declares a parameterless void callback type that only code in this assembly can use.
 */
namespace CalveTor.ParameterForm
{
    internal delegate void CacheDatadelegate();
}
