// Stand-in for the Enterprise Library logging block (Microsoft.Practices.EnterpriseLibrary.Logging),
// which NuGet does not serve. It holds only the members the program calls. Each entry goes to a log
// file beside the program and to the trace listeners, never to Console.Out: App sends the console
// back into this logger.
using System;
using System.Diagnostics;
using System.IO;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>Writes the program's log entries.</summary>
    public static class Logger
    {
        private const string DefaultCategory = "General";
        private static readonly object WriteLock = new object();
        private static StreamWriter logFile;

        public static void Write(object message)
        {
            Write(message, DefaultCategory);
        }

        public static void Write(object message, string category)
        {
            Write(message, category, -1, 1, TraceEventType.Information);
        }

        public static void Write(object message, string category, int priority, int eventId, TraceEventType severity)
        {
            string entry = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}",
                DateTime.Now, severity, category, message);
            lock (WriteLock)
            {
                if (logFile == null)
                {
                    string path = Path.Combine(AppContext.BaseDirectory, Process.GetCurrentProcess().ProcessName + ".log");
                    logFile = new StreamWriter(path, true) { AutoFlush = true };
                }
                logFile.WriteLine(entry);
            }
            Trace.WriteLine(entry);
        }

        public static void FlushContextItems()
        {
            lock (WriteLock)
            {
                logFile?.Flush();
            }
        }
    }
}
