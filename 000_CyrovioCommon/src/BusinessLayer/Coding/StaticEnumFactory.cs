/*
 * Builds look-up lists from an enum type: each public static field becomes a pair of its integer
 * value and its Description name, or its field name when it has none. GetInstance hands out one
 * shared instance.
 */
namespace Cyrovio.Common.BusinessLayer.Coding
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Look-up lists made from enums: one pair per member, its value and its display name.
    /// </summary>
    public sealed class StaticEnumFactory
    {
        private static readonly StaticEnumFactory instance = new StaticEnumFactory();

        private StaticEnumFactory() { }

        public static StaticEnumFactory GetInstance()
        {
            return instance;
        }

        public List<KeyValuePair<int, string>> GetList(Type enumType)
        {
            // Aliases are fields too, so EntityType yields four pairs with value 3.
            return enumType.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => new KeyValuePair<int, string>(
                    Convert.ToInt32(f.GetValue(null)),
                    f.GetCustomAttribute<DescriptionAttribute>() != null ? f.GetCustomAttribute<DescriptionAttribute>().Name : f.Name))
                .ToList();
        }
    }
}
