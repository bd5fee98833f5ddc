namespace CustomTools.Extensions.Core.Action
{
    public static class ActionExtension
    {
        /// <summary>
        /// Invokes the delegate when it has any subscriber; a null delegate does nothing.
        /// </summary>
        public static void SafeInvoke(this System.Action a)
        {
            if (a != null)
                a();
        }

        public static void SafeInvoke<T>(this System.Action<T> a, T value)
        {
            if (a != null)
                a(value);
        }
    }
}
