/*
 * Makes the updater single-instance on top of the Visual Basic application base. The first process
 * creates and runs the WPF App, and each later launch hands its command line to that process
 * through OnStartupNextInstance. A later LmoInstaller request starts an install pass only if no
 * pass is in progress and the launch time falls outside the last run's window, which is widened by
 * a configured number of minutes. The pass follows the same steps as App's, but records its flag
 * and times through App's properties, which is the state both classes share. The app field must be
 * set by OnStartup before any of this runs.
 */
using System;
using System.Collections.Generic;

namespace Telbeno.Lmo.AutoUpdater
{
    
    
    public class SingleInstanceManager : Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase
    {
        
        private App app;

        public SingleInstanceManager()
        {
            // With this set, a second launch does not run OnStartup; its arguments go to
            // OnStartupNextInstance in the first process, and the second process ends.
            this.IsSingleInstance = true;
        }

        /// <summary>
        /// app.Run blocks until the WPF application shuts down; returning false then tells the base
        /// class not to start its own Windows Forms message loop.
        /// </summary>
        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            // First time app is launched
            app = new App();
            app.InitializeComponent();
            app.Run();

            return false;
        }

        /// <summary>
        /// Writes the start time, end time and in-progress flag to app, so OnStartupNextInstance
        /// sees them when the next request arrives.
        /// </summary>
        private void StartLmoBasedOnUserResponse(bool isUserResponseRequired)
        {
            Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::SingleInstanceManager.StartLmoBasedOnUserResponse: StartLmoBasedOnUserResponse with value :  " 
                            + isUserResponseRequired.ToString()));

            BusinessLogic.VersionDataLoader oVersionDataLoader = new BusinessLogic.VersionDataLoader();
            Dictionary<System.Int32, BusinessLogic.DownloadAndInstallData> downloadAndInstallDataSet = oVersionDataLoader.GetDownloadAndInstallData;

            if ((downloadAndInstallDataSet != null))
            {
                // Set Lmo in progress flag true
                app.LmoStartTime = System.DateTime.Now;
                app.IsLmoInProgress = true;

                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::SingleInstanceManager.StartLmoBasedOnUserResponse: Lmo Start Time is : " 
                                + app.LmoStartTime.ToString()));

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
                app.IsLmoInProgress = false;
                app.LmoEndTime = System.DateTime.Now;

                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::SingleInstanceManager.StartLmoBasedOnUserResponse: Lmo End Time is : " 
                                + app.LmoEndTime.ToString()));
            }
        }

        /// <summary>
        /// Calls app.Shutdown whatever the status, so a pass started from a later launch also ends
        /// the application.
        /// </summary>
        private void StartLmo()
        {
            BusinessLogic.WordOutlookResearchbrowserProcessStatus currentStatus = BusinessLogic.WordOutlookRbStatus.GetWordOutlookRbStatus;

            if ((currentStatus == BusinessLogic.WordOutlookResearchbrowserProcessStatus.Idle 
                        || currentStatus == BusinessLogic.WordOutlookResearchbrowserProcessStatus.ForceIdle))
            {
                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::SingleInstanceManager.StartLmo: Caling StartLmoBasedOnUserResponse with value : True"));

                StartLmoBasedOnUserResponse(true);
            }
            else if ((currentStatus == BusinessLogic.WordOutlookResearchbrowserProcessStatus.None))
            {
                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::SingleInstanceManager.StartLmo: Caling StartLmoBasedOnUserResponse with value : False"));

                StartLmoBasedOnUserResponse(false);
            }

            Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::SingleInstanceManager.StartLmo: AutoUpdater is shutting down"));
            this.app.Shutdown();
        }

        /// <summary>
        /// Example: a last run from 10:00 to 10:05 with EndTimeMinutesToAdd of 5 gives a window up
        /// to 10:10. A request at 10:08 is logged and ignored, and one at 10:11 starts StartLmo.
        /// Before any run both times are DateTime.MinValue, so a first request falls outside the
        /// window.
        /// </summary>
        protected override void OnStartupNextInstance(Microsoft.VisualBasic.ApplicationServices.StartupNextInstanceEventArgs eventArgs)
        {
            app.CurrentTime = System.DateTime.Now;

            // Requires exactly two arguments with the second being LmoInstaller, the same test App
            // applies at first launch.
            if (((eventArgs != null) 
                        && ((eventArgs.CommandLine.Count == 2) 
                        && (eventArgs.CommandLine[1] == "LmoInstaller"))))
            {
                if ((app.IsLmoInProgress == false))
                {
                    // Lmo Installation on going, hence we may need to check if this call is for Lmo only
                    // Current time falls between app.LmoStartTime and previousLmoEndTime
                    if ((DoesCallFallInBetween(app.CurrentTime, app.LmoStartTime, app.LmoEndTime) == false))
                    {
                        StartLmo();
                    }
                    else
                    {
                        Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::SingleInstanceManager.OnStartupNextInstance: New Lmo request came while executing previous Lmo call."));
                    }
                }
                else
                {
                    Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::SingleInstanceManager.OnStartupNextInstance: Lmo installer instance is already running."));
                }
            }

            // Runs after the handling so the base class still raises its StartupNextInstance event
            // for this launch.
            base.OnStartupNextInstance(eventArgs);
        }

        /// <summary>
        /// Both bounds are inclusive: a currentTime equal to startTime, or to endTime plus the
        /// configured minutes, counts as inside.
        /// </summary>
        private static bool DoesCallFallInBetween(System.DateTime currentTime, System.DateTime startTime, System.DateTime endTime)
        {
            bool doesCallComingInBetween = true;
            System.DateTime newEndTime = endTime.AddMinutes(Convert.ToDouble(BusinessLogic.AppSettingReader.Current.EndTimeMinutesToAdd));

            Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::SingleInstanceManager.DoesCallFallInBetween: \nStart Time is : \t" 
                            + (startTime.ToString() + (" \nCurrent Time is : \t" 
                            + (currentTime.ToString() + (" \nEnd Time is : \t" 
                            + (endTime.ToString() + (" \nNew End Time is : \t" 
                            + newEndTime.ToString()))))))));

            if (((currentTime >= startTime) 
                        && (currentTime <= newEndTime)))
            {
                doesCallComingInBetween = true;
            }
            else
            {
                doesCallComingInBetween = false;
            }
            
            return doesCallComingInBetween;
        }
    }
}
