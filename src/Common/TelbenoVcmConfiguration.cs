using System;
using System.Xml;

namespace Telbeno.Lmo.Common
{


    /// <summary>
    /// Loads TelbenoVcmConfiguration.xml from the user's Telbeno folder into TelbenoConfiguration.
    /// </summary>
    public class TelbenoVcmConfiguration
    {

        private static TelbenoVcmConfiguration m_Current = new TelbenoVcmConfiguration();

        public static TelbenoVcmConfiguration Current
        {
            get
            {
                return m_Current;
            }
        }

        /// <summary>
        /// Reads the configuration file; a missing file leaves every setting null.
        /// </summary>
        public void LoadConfigFromDisk()
        {
            TelbenoConfiguration configuration = TelbenoConfiguration.TelbenoConfigurationInstance;
            String configurationFilePath = configuration.TelbenoUserFolderPath + "TelbenoVcmConfiguration.xml";
            XmlDocument configurationDocument = null;

            if (System.IO.File.Exists(configurationFilePath))
            {
                configurationDocument = new XmlDocument();
                configurationDocument.Load(configurationFilePath);
            }

            configuration.Configuration = configurationDocument;
        }
    }
}
