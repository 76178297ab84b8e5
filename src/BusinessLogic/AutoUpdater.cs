/*
 * Downloads one package's installer from its Url to InstallerPath, then runs msiexec on that file
 * and waits for it to end. Both steps read the same DownloadAndInstallData given to the
 * constructor, and StartDownload must come first because StartInstallation only reads the file
 * already at InstallerPath. A zero exit code writes the package's version file, which
 * VersionDataLoader compares against to drop the package from the pending set. A non-zero exit
 * only logs, so the package is offered again on the next pass.
 */
using System;

namespace Telbeno.Lmo.AutoUpdater.BusinessLogic
{


    /// <summary>
    /// Downloads and installs one package.
    /// </summary>
    public class AutoUpdater
    {

        /// <summary>
        /// The package record both steps read; it is set once in the constructor.
        /// </summary>
        private DownloadAndInstallData m_DownloadAndInstallData;

        public AutoUpdater(DownloadAndInstallData downloadAndInstallData)
        {
            m_DownloadAndInstallData = downloadAndInstallData;
        }

        /// <summary>
        /// Fetches the package's Url to its InstallerPath.
        /// </summary>
        public void StartDownload()
        {
            Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::AutoUpdater.StartDownload: Downloading " 
                            + m_DownloadAndInstallData.Url + " to " + m_DownloadAndInstallData.InstallerPath));

            using (System.Net.WebClient client = new System.Net.WebClient())
            {
                // A failed request throws out of this method, so the completion line below is
                // logged only after a finished download.
                client.DownloadFile(m_DownloadAndInstallData.Url, m_DownloadAndInstallData.InstallerPath);
            }

            Logger.AddInTrace.WriteLine("OfficeLmoAutoUpdaterService::AutoUpdater.StartDownload: Download completed");
        }

        /// <summary>
        /// Runs Windows Installer on the package and waits; on success the version is recorded as installed.
        /// </summary>
        public void StartInstallation()
        {
            // The path is quoted so that spaces in the user folder survive, and Arguments follow
            // as given, e.g. /i "…/Lmo-4.2.0.0.msi" /qn.
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo("msiexec", 
                            ("/i \"" + m_DownloadAndInstallData.InstallerPath + "\" " + m_DownloadAndInstallData.Arguments));
            startInfo.UseShellExecute = false;

            Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::AutoUpdater.StartInstallation: Running msiexec " 
                            + startInfo.Arguments));

            using (System.Diagnostics.Process installer = System.Diagnostics.Process.Start(startInfo))
            {
                // Blocks until the installer ends, so ExitCode can be read and the version file is
                // written only after the install has finished.
                installer.WaitForExit();

                if ((installer.ExitCode == 0))
                {
                    // This text is what VersionDataLoader parses as the installed version; once it
                    // equals the offered Version, the package is no longer pending.
                    System.IO.File.WriteAllText(m_DownloadAndInstallData.VersionFilePath, m_DownloadAndInstallData.Version.ToString());
                    Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::AutoUpdater.StartInstallation: Installed " 
                                    + m_DownloadAndInstallData.Name + " " + m_DownloadAndInstallData.Version.ToString()));
                }
                else
                {
                    // No version file is written here, so the package stays pending while its
                    // downloaded installer stays in place.
                    Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::AutoUpdater.StartInstallation: Installation failed with exit code " 
                                    + installer.ExitCode.ToString()));
                }
            }
        }
    }
}
