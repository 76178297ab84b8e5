using System;
using System.Xml;

namespace Telbeno.Lmo.Common
{


    /// <summary>
    /// Holds the loaded user configuration and answers its settings by name.
    /// </summary>
    public class TelbenoConfiguration
    {

        private static TelbenoConfiguration m_TelbenoConfigurationInstance = new TelbenoConfiguration();

        private XmlDocument m_Configuration;

        public static TelbenoConfiguration TelbenoConfigurationInstance
        {
            get
            {
                return m_TelbenoConfigurationInstance;
            }
        }

        /// <summary>
        /// The user's Telbeno folder with a trailing separator; it is created when missing.
        /// </summary>
        public String TelbenoUserFolderPath
        {
            get
            {
                String userFolderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Telbeno") 
                                + System.IO.Path.DirectorySeparatorChar;
                System.IO.Directory.CreateDirectory(userFolderPath);
                return userFolderPath;
            }
        }

        /// <summary>
        /// The loaded configuration document; null when none was loaded.
        /// </summary>
        public XmlDocument Configuration
        {
            get
            {
                return m_Configuration;
            }
            set
            {
                m_Configuration = value;
            }
        }

        /// <summary>
        /// The text of the first setting of that name, or null when there is none.
        /// </summary>
        public String GetSingleValue(String name)
        {
            XmlElement setting = null;

            if ((m_Configuration != null && m_Configuration.DocumentElement != null))
            {
                setting = m_Configuration.DocumentElement[name];
            }

            return ((setting == null) ? null : setting.InnerText);
        }
    }
}
