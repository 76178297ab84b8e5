using System;

namespace Telbeno.Lmo.AutoUpdater.Logger
{


    /// <summary>
    /// Writes log lines through System.Diagnostics.Trace, to the listeners that App.EnableTracing adds.
    /// </summary>
    public static class AddInTrace
    {

        public static void WriteLine(String message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }

        public static void WriteException(Exception exception)
        {
            WriteLine(("OfficeLmoAutoUpdaterService::AddInTrace.WriteException: " + exception.ToString()));
        }
    }
}
