/*
 * Checks that TelbenoVcmConfiguration loads the user file into the shared TelbenoConfiguration,
 * and that a later load with no file clears it. The "User folder" collection keeps these tests
 * from running at the same time as others that change XDG_CONFIG_HOME and the shared
 * configuration.
 */
using Telbeno.Lmo.Common;
using Xunit;

namespace Telbeno.Lmo.AutoUpdater.Tests
{
    [Collection("User folder")]
    public class ConfigurationTests
    {
        [Fact]
        public void LoadConfigFromDiskReadsTheUserConfigurationFile()
        {
            using (new UserFolder().Load("<EnableTrace>true</EnableTrace>"))
            {
                Assert.Equal("true", TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("EnableTrace"));
                Assert.Null(TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("VersionDataUrl"));
            }
        }

        [Fact]
        public void MissingFileLeavesEverySettingNull()
        {
            // The first load leaves a setting in the shared instance, so the second load shows
            // that it is cleared rather than never set.
            using (new UserFolder().Load("<EnableTrace>true</EnableTrace>"))
            {
            }
            using (new UserFolder().Load(null))
            {
                Assert.Null(TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("EnableTrace"));
            }
        }
    }
}
