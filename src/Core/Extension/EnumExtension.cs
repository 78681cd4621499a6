// Enum helpers: member count and names, and conversion from a number or a name.
using System;

namespace Core.Extension
{
    public static class EnumExtension
    {
        public static int GetEnumNum<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Length;
        }

        public static string[] GetEnumNames<T>() where T : struct
        {
            return Enum.GetNames(typeof(T));
        }

        public static T IndexToEnum<T>(this int index) where T : struct
        {
            return (T)Enum.ToObject(typeof(T), index);
        }

        public static T StringToEnum<T>(this string name) where T : struct
        {
            return (T)Enum.Parse(typeof(T), name);
        }
    }
}
