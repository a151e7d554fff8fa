using System;

namespace Bralerio.Shared
{
    /// <summary>
    /// Helpers for values read from the database.
    /// </summary>
    public static class DBLibrary
    {
        /// <summary>
        /// The value, or defaultValue when it is null or DBNull.
        /// </summary>
        public static object IsNull(object value, Type type, object defaultValue)
        {
            return (value == null || value == DBNull.Value) ? defaultValue : value;
        }

        /// <summary>
        /// The value, or the default of the type (0 for numbers, null for reference types) when it
        /// is null or DBNull.
        /// </summary>
        public static object IsNull(object value, Type type)
        {
            return IsNull(value, type, type.IsValueType ? Activator.CreateInstance(type) : null);
        }
    }
}
