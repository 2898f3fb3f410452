/*
 * Drives DLLFinder.exe end to end inside a pseudo-terminal from script, with HOME pointed at a
 * temporary tree holding two .dll files at different depths and one text file. A background thread
 * copies each output character into a shared StringBuilder under a lock. Meanwhile the test thread
 * polls that buffer with waitFor before each keystroke. Folders in the Browse For Folder window
 * are chosen by clicking through xdotool in clickInDialog. The test then checks that both DLLs
 * appear in the output and the text file does not.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    public class DLLFinderTests
    {
        /// <summary>
        /// Shared between the reader thread and waitFor; every access locks on it.
        /// </summary>
        private readonly StringBuilder output = new StringBuilder();

        [Fact]
        public void ListsDllsSearchesAgainAndReportsErrors()
        {
            // A random name gives each run its own HOME tree, which the finally block deletes.
            string home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(home, "sub", "deeper"));
            File.WriteAllText(Path.Combine(home, "a.dll"), "");
            File.WriteAllText(Path.Combine(home, "sub", "deeper", "b.dll"), "");
            File.WriteAllText(Path.Combine(home, "notes.txt"), "");
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DLLFinder.exe");

            //script gives the program a terminal, so that Console.ReadKey reads the keys written here
            ProcessStartInfo start = new ProcessStartInfo("script", "-qfc \"mono '" + exe + "'\" /dev/null");
            // Pointing HOME here means the first search, rooted at Personal, sees only the files
            // created above.
            start.EnvironmentVariables["HOME"] = home;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                new Thread(() =>
                {
                    int read;
                    // Reading one character at a time, not by line, makes prompts without a
                    // newline, such as "(y/n): ", reach the buffer at once.
                    while ((read = process.StandardOutput.Read()) >= 0)
                    {
                        lock (output) output.Append((char)read);
                    }
                }).Start();
                // Each key written reaches the program immediately instead of waiting in a buffer.
                process.StandardInput.AutoFlush = true;
                try
                {
                    //Mono asks the terminal for the cursor position on its first ReadKey; a key sent while it waits is lost
                    waitFor("\u001b[6n");
                    Thread.Sleep(2000);
                    process.StandardInput.Write("x");
                    string dialog = clickInDialog(null, 100, 86); //Personal, which is $HOME under Mono
                    waitFor("(y/n): ");
                    process.StandardInput.Write("y");
                    clickInDialog(dialog, 80, 70); //Desktop, which $HOME does not hold
                    waitFor("Sorry, we've run into a problem with your search.");
                    process.StandardInput.Write("nx");
                    Assert.True(process.WaitForExit(30000));
                }
                finally
                {
                    // A hung program is killed so the temporary tree can be deleted and the reader
                    // thread reaches end of stream.
                    if (!process.HasExited) process.Kill();
                    Directory.Delete(home, true);
                }
                // Checked after exit because the reader thread may still be copying the last
                // output into the buffer.
                waitFor("Thank you for using DLLFinder! Press any key to exit...");
                string text;
                lock (output) text = output.ToString();
                Assert.Contains("a.dll", text);
                Assert.Contains("b.dll", text);
                Assert.DoesNotContain("notes.txt", text);
            }
        }

        private void waitFor(string text)
        {
            // Polls every 100 ms and fails after 600 tries, about a minute, showing everything
            // printed so far.
            for (int tries = 0; ; tries++)
            {
                lock (output)
                {
                    if (output.ToString().Contains(text)) return;
                    Assert.True(tries < 600, "Never printed: " + text + "\n" + output);
                }
                Thread.Sleep(100);
            }
        }

        //Waits for a Browse For Folder window other than the last one, clicks (x, y) in it, then OK
        private static string clickInDialog(string lastDialog, int x, int y)
        {
            string dialog = "";
            // Loops until xdotool finds a visible window whose id differs from lastDialog, so the
            // second call waits for a new dialog. 300 tries at 200 ms allow about a minute.
            for (int tries = 0; dialog == "" || dialog == lastDialog; tries++)
            {
                Assert.True(tries < 300, "The folder browser never opened");
                Thread.Sleep(200);
                dialog = xdotool("search --onlyvisible --name \"Browse For Folder\"").Trim();
            }
            Thread.Sleep(1000);
            xdotool("mousemove --window " + dialog + " " + x + " " + y + " click 1");
            Thread.Sleep(300);
            xdotool("mousemove --window " + dialog + " 175 296 click 1");
            return dialog;
        }

        /// <summary>
        /// Runs xdotool with the given arguments and returns its whole standard output, which for a
        /// search is the matching window id.
        /// </summary>
        private static string xdotool(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("xdotool", arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                return process.StandardOutput.ReadToEnd();
            }
        }
    }
}
