/*
 * Starts the program on an STA thread through SingleInstanceManager, and logs an
 * InvalidOperationException from the run instead of letting it escape.
 */
using System;

namespace Telbeno.Lmo.AutoUpdater
{


    /// <summary>
    /// Entry Point for the Application.
    /// </summary>
    public static class EntryPoint
    {
        [STAThread()]
        public static void Main(string[] args)
        {
            SingleInstanceManager manager = new SingleInstanceManager();
            try
            {
                manager.Run(args);
            }
            catch (InvalidOperationException ioe)
            {
                Logger.AddInTrace.WriteException(ioe);
            }
        }
    }
}
