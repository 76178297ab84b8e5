/*
 * Scans the running processes named WINWORD, OUTLOOK and ResearchBrowser and reduces them to one
 * status. Any match with a main window sets Idle, and later windowless matches cannot lower it. A
 * windowless match gives ForceIdle only while nothing has been found yet, and no match at all
 * leaves None. Any exception turns the result into Unknown.
 */
using System;
using System.Diagnostics;

namespace Telbeno.Lmo.AutoUpdater.BusinessLogic
{


    /// <summary>
    /// Tells whether Word, Outlook or the research browser runs.
    /// </summary>
    public static class WordOutlookRbStatus
    {

        /// <summary>
        /// Names without the .exe extension, as GetProcessesByName expects.
        /// </summary>
        private static readonly String[] m_ProcessNames = new String[] { "WINWORD", "OUTLOOK", "ResearchBrowser" };

        public static WordOutlookResearchbrowserProcessStatus GetWordOutlookRbStatus
        {
            get
            {
                WordOutlookResearchbrowserProcessStatus status = WordOutlookResearchbrowserProcessStatus.None;

                try
                {
                    foreach (String processName in m_ProcessNames)
                    {
                        foreach (Process process in Process.GetProcessesByName(processName))
                        {
                            // A main window means the user can close it; else it is a background instance.
                            if ((process.MainWindowHandle != IntPtr.Zero))
                            {
                                // Order does not matter for this rule. A windowless WINWORD
                                // followed by an OUTLOOK with a window goes ForceIdle then Idle,
                                // while the reverse order keeps Idle.
                                status = WordOutlookResearchbrowserProcessStatus.Idle;
                            }
                            else if ((status == WordOutlookResearchbrowserProcessStatus.None))
                            {
                                status = WordOutlookResearchbrowserProcessStatus.ForceIdle;
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Logger.AddInTrace.WriteException(exception);
                    // Unknown replaces any partial result found before the exception.
                    status = WordOutlookResearchbrowserProcessStatus.Unknown;
                }

                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::WordOutlookRbStatus.GetWordOutlookRbStatus: Status is : " 
                                + status.ToString()));

                return status;
            }
        }
    }
}
