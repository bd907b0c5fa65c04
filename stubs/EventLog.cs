// Stand-in for AC_EventLog (the instrument's event log: ManagedEventLog writing to the console here),
// plus the namespaces src/ only names in using directives: AC_CommonUtilities and DF.Utils.Diagnostics.

namespace AC_EventLog
{
    /// <summary>Process-wide event log; this stand-in writes each entry to the console.</summary>
    public sealed class ManagedEventLog
    {
        private static readonly ManagedEventLog instance = new ManagedEventLog();
        private readonly object writeLock = new object();

        private ManagedEventLog() { }

        public static ManagedEventLog GetInstance()
        {
            return instance;
        }

        public void WriteInfoToCajaNueva(string message)
        {
            Write("INFO", message);
        }

        public void WriteErrorToCajaNueva(string message)
        {
            Write("ERROR", message);
        }

        private void Write(string level, string message)
        {
            lock (writeLock)
            {
                System.Console.WriteLine("[" + System.DateTime.Now.ToString("HH:mm:ss.fff") + "] " + level + ": " + message);
            }
        }
    }
}

namespace AC_CommonUtilities
{
    internal static class NamespacePlaceholder { }
}

namespace DF.Utils.Diagnostics
{
    internal static class NamespacePlaceholder { }
}
