/*
 * Sends log, warning and error messages to Unity's matching Debug calls, with every level built by
 * one shared formatter so all three use the same layout.
 */
namespace CustomTools
{
    /// <summary>
    /// Tagged log lines: "[tag] method: message".
    /// </summary>
    public static class Console
    {
        public static void DebugLog(string tag, string method, string message)
        {
            UnityEngine.Debug.Log(Format(tag, method, message));
        }

        public static void DebugWarning(string tag, string method, string message)
        {
            UnityEngine.Debug.LogWarning(Format(tag, method, message));
        }

        public static void DebugError(string tag, string method, string message)
        {
            UnityEngine.Debug.LogError(Format(tag, method, message));
        }

        private static string Format(string tag, string method, string message)
        {
            // String concatenation turns a null part into empty text, so a null tag gives "[]
            // method: message" rather than an exception.
            return "[" + tag + "] " + method + ": " + message;
        }
    }
}
