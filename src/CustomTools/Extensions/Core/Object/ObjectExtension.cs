namespace CustomTools.Extensions.Core
{
    public static class ObjectExtension
    {
        /// <summary>
        /// True for a null reference. A value type is never null.
        /// </summary>
        public static bool IsNull<T>(this T o)
        {
            return o == null;
        }

        /// <summary>
        /// Returns o, or other when o is null.
        /// </summary>
        public static T Or<T>(this T o, T other)
        {
            return o.IsNull() ? other : o;
        }
    }
}
