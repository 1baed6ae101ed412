/*
 * Reads a named property from any object through TypeDescriptor, for code that knows a column's
 * property only by its name. A null object, an unknown property name or a null value gives false,
 * an empty string or null rather than an exception.
 */
using ezZip.Enums;
using System.ComponentModel;

namespace ezZip.Util
{
    internal static class ColumnUtil
    {
        /// <summary>
        ///     value가 name의 object 에 포함되어 있는 지 체크 (where x = name 같은 동작)
        /// </summary>
        /// <param name="o"></param>
        /// <param name="prop"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool IsDisplayType(object? o, string prop, EntryDisplayTypeEnum target)
        {
            if (o == null) return false;

            var property = TypeDescriptor.GetProperties(o)[prop];
            if (property == null) return false;

            var value = property.GetValue(o);
            if (value == null) return false;

            // A value of any other type gives false.
            if (value is EntryDisplayTypeEnum displayType)
            {
                return displayType == target;
            }
            else
            {
                return false;
            }
        }

        public static string GetString(object? o, string prop)
        {
            return o is not null ? TypeDescriptor.GetProperties(o)[prop]?.GetValue(o)?.ToString() ?? string.Empty : string.Empty;
        }

        public static object? GetValue(object? o, string prop)
        {
            return o is not null ? TypeDescriptor.GetProperties(o)[prop]?.GetValue(o) : null;
        }
    }
}
