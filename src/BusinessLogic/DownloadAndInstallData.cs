using System;
using Telbeno.Lmo.Common;

namespace Telbeno.Lmo.AutoUpdater.BusinessLogic
{


    /// <summary>
    /// One pending package of the version data: where it comes from and where its installer goes.
    /// </summary>
    public class DownloadAndInstallData
    {

        private String m_Name;

        private Version m_Version;

        private String m_Url;

        private String m_Arguments;

        public DownloadAndInstallData(String name, Version version, String url, String arguments)
        {
            m_Name = name;
            m_Version = version;
            m_Url = url;
            m_Arguments = arguments;
        }

        public String Name
        {
            get
            {
                return m_Name;
            }
        }

        public Version Version
        {
            get
            {
                return m_Version;
            }
        }

        public String Url
        {
            get
            {
                return m_Url;
            }
        }

        public String Arguments
        {
            get
            {
                return m_Arguments;
            }
        }

        /// <summary>
        /// The installer in the user folder: Name-Version with the Url's extension.
        /// </summary>
        public String InstallerPath
        {
            get
            {
                return (TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoUserFolderPath + m_Name + "-" + m_Version.ToString() 
                                + System.IO.Path.GetExtension(new Uri(m_Url).AbsolutePath));
            }
        }

        /// <summary>
        /// The file that records the installed version of the package.
        /// </summary>
        public String VersionFilePath
        {
            get
            {
                return (TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoUserFolderPath + m_Name + ".version");
            }
        }

        /// <summary>
        /// True while the installer has not been downloaded.
        /// </summary>
        public bool IsDownloadRequired
        {
            get
            {
                return (System.IO.File.Exists(InstallerPath) == false);
            }
        }
    }
}
