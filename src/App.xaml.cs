/*
 * Hosts the WPF application that runs the updater. On startup it loads configuration, optionally
 * sends trace output to AutoUpdaterLog.txt in the user folder, and, when the second of two
 * arguments is LmoInstaller, runs one install pass and shuts down. The pass reads the current
 * process status and picks direct or prompted installation. It then downloads each item if needed
 * and installs it, with the in-progress flag and the start and end times set around the loop.
 * Those fields are exposed as properties so SingleInstanceManager can run the same pass and check
 * a later launch against the last run's times.
 */
using System;
using System.Collections.Generic;
using Telbeno.Lmo.Common;

namespace Telbeno.Lmo.AutoUpdater
{
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application
    {
        
        /// <summary>
        /// Stays open for the trace listener's whole lifetime and is closed in Application_Exit,
        /// but only when tracing is enabled.
        /// </summary>
        private System.IO.FileStream m_objStream;
        
        // Start and End Time of Lmo installer
        private bool m_LmoInProgress;
        
        private bool m_PdfInProgress;
        
        private System.DateTime m_LmoStartTime;
        
        private System.DateTime m_LmoEndTime;
        
        private System.DateTime m_PdfStartTime;
        
        private System.DateTime m_PdfEndTime;
        
        /// <summary>
        /// Time of the latest launch, set at startup here and by SingleInstanceManager on each
        /// later launch before it compares that time against the last run's window.
        /// </summary>
        private System.DateTime m_CurrentTime;

        /// <summary>
        /// SingleInstanceManager reads and writes the timing state through these properties rather
        /// than through the fields.
        /// </summary>
        public System.DateTime LmoStartTime
        {
            get
            {
                return m_LmoStartTime;
            }
            set
            {
                m_LmoStartTime = value;
            }
        }
        
        public System.DateTime LmoEndTime
        {
            get
            {
                return m_LmoEndTime;
            }
            set
            {
                m_LmoEndTime = value;
            }
        }
        
        public System.DateTime PdfStartTime
        {
            get
            {
                return m_PdfStartTime;
            }
            set
            {
                m_PdfStartTime = value;
            }
        }
        
        public System.DateTime PdfEndTime
        {
            get
            {
                return m_PdfEndTime;
            }
            set
            {
                m_PdfEndTime = value;
            }
        }
        
        public System.DateTime CurrentTime
        {
            get
            {
                return m_CurrentTime;
            }
            set
            {
                m_CurrentTime = value;
            }
        }
        
        /// <summary>
        /// True only while an install loop is running; SingleInstanceManager turns away a new
        /// LmoInstaller request while it is set.
        /// </summary>
        public bool IsLmoInProgress
        {
            get
            {
                return m_LmoInProgress;
            }
            set
            {
                m_LmoInProgress = value;
            }
        }
        
        public bool IsPdfInProgress
        {
            get
            {
                return m_PdfInProgress;
            }
            set
            {
                m_PdfInProgress = value;
            }
        }

        /// <summary>
        /// Installs every item from VersionDataLoader in key order. With false, each item is
        /// installed right after its optional download. With true, a modal WrapperInstallerWindow
        /// is shown for each item, and installation goes ahead only if the dialog reports None. A
        /// null data set leaves the flag and times untouched.
        /// </summary>
        private void StartLmoBasedOnUserResponse(bool isUserResponseRequired)
        {
            Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::App.StartLmoBasedOnUserResponse: StartLmoBasedOnUserResponse with value :  " 
                            + isUserResponseRequired.ToString()));

            BusinessLogic.VersionDataLoader oVersionDataLoader = new BusinessLogic.VersionDataLoader();
            Dictionary<Int32, BusinessLogic.DownloadAndInstallData> downloadAndInstallDataSet = oVersionDataLoader.GetDownloadAndInstallData;
            
            if ((downloadAndInstallDataSet != null))
            {
                // Set Lmo in progress flag true
                m_LmoStartTime = System.DateTime.Now;
                m_LmoInProgress = true;

                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::App.StartLmoBasedOnUserResponse: Lmo Start Time is : " 
                                + m_LmoStartTime.ToString()));
                
                // Walks keys 0 to Count-1, so the keys must be exactly that range; for example,
                // keys 0 and 2 with Count 2 make the indexer throw KeyNotFoundException on key 1.
                for (Int32 i = 0; (i < downloadAndInstallDataSet.Count); i++)
                {
                    // Fetch From List
                    BusinessLogic.DownloadAndInstallData downloadAndInstallData = downloadAndInstallDataSet[i];

                    // Create Updater With The Download And Install Data
                    BusinessLogic.AutoUpdater lmoAutoUpdater = new BusinessLogic.AutoUpdater(downloadAndInstallData);

                    // Start Download - if Required
                    if ((downloadAndInstallData.IsDownloadRequired == true))
                    {
                        lmoAutoUpdater.StartDownload();
                    }

                    // Start Installation - Directly
                    if ((isUserResponseRequired == false))
                    {
                        lmoAutoUpdater.StartInstallation();
                    }
                    // OR Based On User Response
                    else
                    {
                        WrapperInstallerWindow installerWindow = new WrapperInstallerWindow();
                        installerWindow.ShowDialog();
                        installerWindow.Activate();

                        // Start Installation, If User Click Yes
                        if ((installerWindow.GetStatus == BusinessLogic.WordOutlookResearchbrowserProcessStatus.None))
                        {
                            lmoAutoUpdater.StartInstallation();
                        }
                    }
                }

                // Set Lmo in progress flag false
                m_LmoInProgress = false;
                m_LmoEndTime = System.DateTime.Now;

                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::App.StartLmoBasedOnUserResponse: Lmo End Time is : " 
                                + m_LmoEndTime.ToString()));
            }
        }

        /// <summary>
        /// Idle or ForceIdle means prompting before each install, None means installing directly,
        /// and any other status installs nothing. Shutdown is requested in every case.
        /// </summary>
        private void StartLmo()
        {
            BusinessLogic.WordOutlookResearchbrowserProcessStatus currentStatus = BusinessLogic.WordOutlookRbStatus.GetWordOutlookRbStatus;
            
            if ((currentStatus == BusinessLogic.WordOutlookResearchbrowserProcessStatus.Idle 
                        || currentStatus == BusinessLogic.WordOutlookResearchbrowserProcessStatus.ForceIdle))
            {
                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::App.StartLmo: Caling StartLmoBasedOnUserResponse with value : True"));
                
                StartLmoBasedOnUserResponse(true);
            }
            else if ((currentStatus == BusinessLogic.WordOutlookResearchbrowserProcessStatus.None))
            {
                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::App.StartLmo: Caling StartLmoBasedOnUserResponse with value : False"));

                StartLmoBasedOnUserResponse(false);
            }

            Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::App.StartLmo: AutoUpdater is shutting down"));
            this.Shutdown();
        }

        /// <summary>
        /// Records the launch time and enables tracing before anything else, so the pass started
        /// below is logged when tracing is on.
        /// </summary>
        private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            TelbenoVcmConfiguration.Current.LoadConfigFromDisk();
            m_CurrentTime = System.DateTime.Now;
            
            // Enable tracing - simply log tracing to AutoUpdaterLog.txt
            this.EnableTracing();
            
            // First instance, hence start Lmo installer
            if (((e != null) 
                        && ((e.Args.Length == 2) 
                        && (e.Args[1] == "LmoInstaller"))))
            {
                this.StartLmo();
            }
        }

        /// <summary>
        /// EnableTrace must equal the lowercase string true exactly; True or any other value leaves
        /// tracing off.
        /// </summary>
        private void EnableTracing()
        {
            String isTraceEnabled = TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("EnableTrace");
            
            if ((isTraceEnabled == "true"))
            {
                // The dated separator is written by a short-lived writer that is disposed before
                // the FileStream below opens the same file; with both open at once, the second
                // open would fail with a sharing IOException.
                using (System.IO.StreamWriter objLogFile = new System.IO.StreamWriter((TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoUserFolderPath + "AutoUpdaterLog.txt"), true, System.Text.Encoding.ASCII))
                {
                    System.String strLogEntry = ("\n\n Date & Time: " 
                                + (System.DateTime.Now.ToString() + "--------------------------------------------------------"));
                    objLogFile.Write(strLogEntry);
                }

                // Held in m_objStream rather than in a using block so the listener can keep
                // writing after this method returns; AutoFlush pushes each trace line to the file
                // at once.
                m_objStream = new System.IO.FileStream((TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoUserFolderPath + "AutoUpdaterLog.txt"), System.IO.FileMode.Append, System.IO.FileAccess.Write);
                System.Diagnostics.TextWriterTraceListener writer = new System.Diagnostics.TextWriterTraceListener(m_objStream);
                System.Diagnostics.Trace.Listeners.Add(writer);
                System.Diagnostics.Trace.AutoFlush = true;
                
                Logger.AddInTrace.WriteLine(("Auto Updater Version " 
                                + (System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + " loaded.")));
            }
        }

        /// <summary>
        /// Reads EnableTrace again and only acts if it is still true; Flush runs before Close so
        /// that buffered trace text reaches the file.
        /// </summary>
        private void Application_Exit(object sender, System.Windows.ExitEventArgs e)
        {
            String isTraceEnabled = TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("EnableTrace");
        
            if ((isTraceEnabled == "true"))
            {
                Logger.AddInTrace.WriteLine("Auto Updater is shut down");
                System.Diagnostics.Trace.Flush();
                
                if ((m_objStream != null))
                {
                    m_objStream.Close();
                }
            }
        }
    }
}
