/*
 * Runs ChildAppDomain.exe under mono from the test's base directory and captures its standard
 * output. It then checks that the program exits within a minute and prints the expected domain
 * name and test result lines.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace Tests
{
    public class ChildAppDomainTests
    {
        [Fact]
        public void RunsCodeSpooferInTheChildDomain()
        {
            //The program makes the current directory the child domain's ApplicationBase
            ProcessStartInfo start = new ProcessStartInfo("mono", "ChildAppDomain.exe");
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // Closing standard input gives the program end-of-input at once, so any console
                // read returns instead of blocking the test.
                process.StandardInput.Close();
                // Reading all output before waiting keeps a full output pipe from stalling the
                // child while the test waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Contains("Simulated Test Library's Domain Name is ... ChildDomain", output);
                Assert.Contains("Code Spoofer Test Returns: True", output);
            }
        }
    }
}
