/*
 * Starts a copy of /bin/sleep named WINWORD so that GetProcessesByName matches it by file name.
 * Because that process has no main window, the status must read ForceIdle.
 */
using System;
using System.Diagnostics;
using System.IO;
using Telbeno.Lmo.AutoUpdater.BusinessLogic;
using Xunit;

namespace Telbeno.Lmo.AutoUpdater.Tests
{
    public class WordOutlookRbStatusTests
    {
        [Fact]
        public void RunningWordWithoutWindowReadsForceIdle()
        {
            // The test needs no matching process at the start; otherwise the ForceIdle check below
            // could pass or fail for other reasons.
            Assert.Equal(WordOutlookResearchbrowserProcessStatus.None, WordOutlookRbStatus.GetWordOutlookRbStatus);

            String folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            String word = Path.Combine(folder, "WINWORD");
            File.Copy("/bin/sleep", word);
            // The argument 30 keeps the process alive while the status is read.
            using (Process process = Process.Start(new ProcessStartInfo(word, "30") { UseShellExecute = false }))
            {
                try
                {
                    Assert.Equal(WordOutlookResearchbrowserProcessStatus.ForceIdle, WordOutlookRbStatus.GetWordOutlookRbStatus);
                }
                finally
                {
                    // The process is killed and waited for before the folder that holds its
                    // executable is deleted.
                    process.Kill();
                    process.WaitForExit();
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
