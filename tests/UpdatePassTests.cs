using System;
using System.IO;
using Telbeno.Lmo.AutoUpdater.BusinessLogic;
using Xunit;

namespace Telbeno.Lmo.AutoUpdater.Tests
{
    /// <summary>
    /// Runs the update pass as App does, against file:// version data; the installer is the
    /// msiexec stand-in in stubs/, which the test command puts first on PATH.
    /// </summary>
    [Collection("User folder")]
    public class UpdatePassTests
    {
        private static UserFolder WithVersionData(params String[] packages)
        {
            UserFolder userFolder = new UserFolder();
            String server = Path.Combine(userFolder.Root, "server");
            Directory.CreateDirectory(server);
            String versionData = "<VersionData>";
            foreach (String package in packages)
            {
                String[] nameVersionContent = package.Split(' ');
                String installer = Path.Combine(server, nameVersionContent[0] + ".msi");
                File.WriteAllText(installer, nameVersionContent[2]);
                versionData += "<Package Name=\"" + nameVersionContent[0] + "\" Version=\"" + nameVersionContent[1]
                    + "\" Url=\"" + new Uri(installer).AbsoluteUri + "\" Arguments=\"/qn\" />";
            }
            File.WriteAllText(Path.Combine(server, "VersionData.xml"), versionData + "</VersionData>");
            // The returned UserFolder must be disposed, and disposing it also deletes the server
            // folder because that folder sits under Root.
            return userFolder.Load("<VersionDataUrl>" + new Uri(Path.Combine(server, "VersionData.xml")).AbsoluteUri + "</VersionDataUrl>");
        }

        [Fact]
        public void PendingPackagesAreDownloadedAndInstalledInDocumentOrder()
        {
            using (UserFolder userFolder = WithVersionData("Lmo 4.2.0.0 setup", "Pdf 1.0.0.0 setup"))
            {
                var pending = new VersionDataLoader().GetDownloadAndInstallData;

                // The keys are dense and follow document order.
                Assert.Equal(new[] { 0, 1 }, pending.Keys);
                Assert.Equal("Lmo", pending[0].Name);
                Assert.Equal("Pdf", pending[1].Name);
                for (Int32 i = 0; i < pending.Count; i++)
                {
                    // Nothing has been downloaded yet, so each installer path is still absent.
                    Assert.True(pending[i].IsDownloadRequired);
                    BusinessLogic.AutoUpdater updater = new BusinessLogic.AutoUpdater(pending[i]);
                    updater.StartDownload();
                    updater.StartInstallation();
                }

                // Each installer is named Name-Version plus the .msi extension taken from its Url.
                Assert.True(File.Exists(Path.Combine(userFolder.Root, "Telbeno", "Lmo-4.2.0.0.msi")));
                Assert.True(File.Exists(Path.Combine(userFolder.Root, "Telbeno", "Pdf-1.0.0.0.msi")));
                // Both installs exited with zero and wrote version files matching the offered
                // versions, so nothing is pending and the loader returns null.
                Assert.Null(new VersionDataLoader().GetDownloadAndInstallData);
            }
        }

        [Fact]
        public void FailedOrSkippedInstallationsStayPending()
        {
            // An empty installer makes the stand-in exit non-zero.
            using (WithVersionData("Lmo 4.2.0.0 setup", "Broken 1.0.0.0 "))
            {
                var pending = new VersionDataLoader().GetDownloadAndInstallData;
                // Lmo is downloaded but not installed, so it has no version file and stays pending
                // even though its installer is present.
                new BusinessLogic.AutoUpdater(pending[0]).StartDownload();
                BusinessLogic.AutoUpdater broken = new BusinessLogic.AutoUpdater(pending[1]);
                broken.StartDownload();
                broken.StartInstallation();

                pending = new VersionDataLoader().GetDownloadAndInstallData;
                // The failed install of Broken wrote no version file, so both packages come back
                // in their original order.
                Assert.Equal(new[] { "Lmo", "Broken" }, new[] { pending[0].Name, pending[1].Name });
                Assert.False(pending[0].IsDownloadRequired);
            }
        }

        [Fact]
        public void MissingOrUnreachableVersionData()
        {
            using (new UserFolder().Load("<EnableTrace>true</EnableTrace>"))
            {
                // Without a VersionDataUrl the loader returns null before any request is made.
                Assert.Null(new VersionDataLoader().GetDownloadAndInstallData);
            }
            // EntryPoint logs an InvalidOperationException, which a failed download is.
            using (new UserFolder().Load("<VersionDataUrl>http://127.0.0.1:9/VersionData.xml</VersionDataUrl>"))
            {
                // The connection failure is not caught inside the getter, so the test sees it
                // thrown.
                Assert.ThrowsAny<InvalidOperationException>(() => new VersionDataLoader().GetDownloadAndInstallData);
            }
        }
    }
}
