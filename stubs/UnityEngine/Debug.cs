// Stand-in for Unity's Debug and Gizmos: log lines go through Engine.Output; drawing is a no-op.

namespace UnityEngine
{
    public static class Debug
    {
        internal static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Engine.Print(Text(message));
        /// <summary>
        /// Unity adds no text for the log type. This stub puts the type in front of the printed
        /// line instead.
        /// </summary>
        public static void LogWarning(object message) => Engine.Print("Warning: " + Text(message));
        public static void LogError(object message) => Engine.Print("Error: " + Text(message));

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
