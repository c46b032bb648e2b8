// Stand-in for the Unity engine: Debug, log lines written to the host's Output.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Output(Text(message));
        }

        public static void LogWarning(object message)
        {
            Host.Output("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Host.Output("Error: " + Text(message));
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
