using System.Diagnostics;

namespace SelvaLio.Helpers
{
    /// <summary>
    /// Debug log of the service: every message goes to the console, and on Windows also to the
    /// service's event log.
    /// </summary>
    public static class ServiceDebugLog
    {
        private const string EventLogName = "DraroViaPro";
        private const string EventSourceName = "DraroVia Service";
        private static readonly object consoleLock = new object();

        public static void Print(string format, params object[] args)
        {
            Print(args == null || args.Length == 0 ? format : string.Format(format, args), EventLogEntryType.Information);
        }

        public static void Print(string message, EventLogEntryType type)
        {
            lock (consoleLock)
            {
                Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}", DateTime.Now, type, message);
            }

            if (OperatingSystem.IsWindows())
            {
                try
                {
                    using var log = new EventLog(EventLogName) { Source = EventSourceName };
                    log.WriteEntry(message, type);
                }
                catch (Exception)
                {
                    // The event log is not registered (no -cert/service install): the console has it.
                }
            }
        }
    }
}
