/*
 * Fetches an XML document from the configured VersionDataUrl and builds a DownloadAndInstallData
 * from each Package element under its root. It keeps a package when its version file is missing or
 * holds a lower version than the one offered. The kept packages are keyed 0, 1, 2… in document
 * order so callers can loop by index. Null stands for nothing to do, whether the URL is unset or
 * nothing is pending. Download and parse failures are not caught and leave the getter as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Telbeno.Lmo.Common;

namespace Telbeno.Lmo.AutoUpdater.BusinessLogic
{


    /// <summary>
    /// Reads the version data from VersionDataUrl and picks the packages newer than those installed.
    /// </summary>
    public class VersionDataLoader
    {

        /// <summary>
        /// The pending packages in document order under keys 0 to Count-1; null when none is pending.
        /// </summary>
        public Dictionary<Int32, DownloadAndInstallData> GetDownloadAndInstallData
        {
            get
            {
                // This stays null until LoadConfigFromDisk has loaded a file that holds a
                // VersionDataUrl element.
                String versionDataUrl = TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("VersionDataUrl");

                if (String.IsNullOrEmpty(versionDataUrl))
                {
                    Logger.AddInTrace.WriteLine("OfficeLmoAutoUpdaterService::VersionDataLoader.GetDownloadAndInstallData: VersionDataUrl is not set");
                    // An unset URL gives the same null as having nothing pending, so callers need
                    // only one check.
                    return null;
                }

                XmlDocument versionData = new XmlDocument();
                using (System.Net.WebClient client = new System.Net.WebClient())
                {
                    // A failed request or malformed XML throws here; a failed download is a
                    // WebException, which derives from InvalidOperationException.
                    versionData.LoadXml(client.DownloadString(versionDataUrl));
                }

                Dictionary<Int32, DownloadAndInstallData> downloadAndInstallDataSet = new Dictionary<Int32, DownloadAndInstallData>();
                // "Package" matches only the direct children of the root element, not deeper ones.
                foreach (XmlElement package in versionData.DocumentElement.SelectNodes("Package"))
                {
                    // A Version attribute that Version cannot parse throws and ends the whole
                    // pass, not just this package.
                    DownloadAndInstallData downloadAndInstallData = new DownloadAndInstallData(package.GetAttribute("Name"), new Version(package.GetAttribute("Version")), 
                                    package.GetAttribute("Url"), package.GetAttribute("Arguments"));

                    // No version file means the package is not installed.
                    if ((System.IO.File.Exists(downloadAndInstallData.VersionFilePath) == false 
                                || new Version(System.IO.File.ReadAllText(downloadAndInstallData.VersionFilePath).Trim()) < downloadAndInstallData.Version))
                    {
                        downloadAndInstallDataSet.Add(downloadAndInstallDataSet.Count, downloadAndInstallData);
                    }
                }

                Logger.AddInTrace.WriteLine(("OfficeLmoAutoUpdaterService::VersionDataLoader.GetDownloadAndInstallData: Pending packages : " 
                                + downloadAndInstallDataSet.Count.ToString()));

                // An empty set is turned into null, so callers must check for null rather than for
                // Count zero.
                return ((downloadAndInstallDataSet.Count == 0) ? null : downloadAndInstallDataSet);
            }
        }
    }
}
