using System;
using System.IO;
using Telbeno.Lmo.Common;

namespace Telbeno.Lmo.AutoUpdater.Tests
{
    /// <summary>
    /// Points the application data folder at a new temporary folder (Mono follows XDG_CONFIG_HOME);
    /// disposing restores the environment and deletes the folder.
    /// </summary>
    public sealed class UserFolder : IDisposable
    {
        private readonly String m_PreviousConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public UserFolder()
        {
            Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Root);
        }

        public String Root { get; }

        /// <summary>Writes the configuration file with these settings (none: no file) and loads it.</summary>
        public UserFolder Load(String settings)
        {
            if (settings != null)
            {
                File.WriteAllText(Path.Combine(TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoUserFolderPath, "TelbenoVcmConfiguration.xml"),
                    "<TelbenoVcmConfiguration>" + settings + "</TelbenoVcmConfiguration>");
            }
            TelbenoVcmConfiguration.Current.LoadConfigFromDisk();
            return this;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_PreviousConfigHome);
            Directory.Delete(Root, true);
        }
    }
}
