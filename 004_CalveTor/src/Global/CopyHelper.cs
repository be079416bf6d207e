using System;
using System.Collections.Generic;

namespace CalveTor.Global
{
    /// <summary>
    /// 复制对象及字典
    /// </summary>
    public static class CopyHelper
    {
        /// <summary>
        /// 由 Clone 复制；null 得 null
        /// </summary>
        public static T Copy<T>(this T obj) where T : ICloneable
        {
            if (obj == null)
                return default(T);
            return (T)obj.Clone();
        }

        /// <summary>
        /// 复制字典的键值对（值本身不复制）
        /// </summary>
        public static Dictionary<TKey, TValue> Copy<TKey, TValue>(this Dictionary<TKey, TValue> dict)
        {
            return new Dictionary<TKey, TValue>(dict);
        }
    }
}
