// Stand-in for Unity's UnityEngine.Debug: Unity is the host and is not rebuilt.
// Each call writes one line to standard output, prefixed with the log type it stands for.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine("Log: " + message);
        }

        public static void LogWarning(object message)
        {
            System.Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            System.Console.WriteLine("Error: " + message);
        }
    }
}
