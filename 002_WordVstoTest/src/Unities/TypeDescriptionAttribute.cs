/*
 * Attaches one fixed description text to a field, such as an enum value; fields are its only
 * allowed target.
 */
using System;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 枚举值的中文描述
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TypeDescriptionAttribute : Attribute
    {
        public string Description { get; }

        public TypeDescriptionAttribute(string description)
        {
            Description = description;
        }
    }
}
