/*
 * Immutable pair of two values of any types, set once in the constructor and read through Item1
 * and Item2.
 */
namespace CalveTor.UI.Module.Parameter
{
    /// <summary>
    /// 基本对象
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    public class SpecialTuple<T1, T2>
    {
        private readonly T1 _item1;
        private readonly T2 _item2;

        public T1 Item1 => _item1;
        public T2 Item2 => _item2;

        public SpecialTuple(T1 item, T2 item2)
        {
            _item1 = item;
            _item2 = item2;
        }
    }
}
