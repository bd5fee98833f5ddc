/*
 * Lets string.IsNullOrEmpty be called as an extension method, even on null.
 */
namespace CustomTools.Extensions.Core
{
    public static class StringExtension
    {
        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }
    }
}
