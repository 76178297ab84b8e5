using System;
using System.Configuration;

namespace Telbeno.Lmo.AutoUpdater.BusinessLogic
{


    /// <summary>
    /// Reads the appSettings of the program's App.config.
    /// </summary>
    public class AppSettingReader
    {

        private static AppSettingReader m_Current = new AppSettingReader();

        public static AppSettingReader Current
        {
            get
            {
                return m_Current;
            }
        }

        /// <summary>
        /// Minutes added to a run's end during which a new launch is ignored.
        /// </summary>
        public String EndTimeMinutesToAdd
        {
            get
            {
                return ConfigurationManager.AppSettings["EndTimeMinutesToAdd"];
            }
        }
    }
}
