/*
 * Lets the user pick a folder in a Windows folder dialog and prints the file name of each .dll
 * found anywhere beneath it. Main hands off to a loop that repeats the dialog and search until the
 * answer to the prompt is not 'y'. Errors are printed, and the loop still reaches the prompt.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace DLLFinder
{
    class DLLFinder
    {
        private static void DLLFinderClient()
        {
            Console.WriteLine("Welcome to the DLL Finder!");
            Console.WriteLine("Please use the Windows File browser to locate the root path you would like to search for .dll files.");
            Console.WriteLine("Press any key to open browser...");
            Console.ReadKey(true);
            FolderBrowserDialog folderSelectionDialog = new FolderBrowserDialog();
            folderSelectionDialog.Description = "Locate Root Directory to Search From";
            bool searchAgain = false;
            do
            {
                try
                {
                    // A cancelled dialog skips the search and goes straight to the repeat prompt.
                    if(folderSelectionDialog.ShowDialog() == DialogResult.OK)
                    {
                        string rootPath = folderSelectionDialog.SelectedPath;
                        // The whole tree is gathered before anything prints, so one unreadable
                        // subfolder throws and no names are shown for that search.
                        string[] dllPaths = Directory.GetFiles(rootPath, "*.dll", SearchOption.AllDirectories);
                        foreach(string dllPath in dllPaths)
                        {
                            // Only the bare name is printed, so same-named DLLs in different
                            // folders give identical lines.
                            Console.WriteLine(Path.GetFileName(dllPath));
                        }
                    }
                }
                catch(UnauthorizedAccessException)
                {
                    Console.WriteLine("Sorry, you've attempted to search a tree in which you do not have complete access permissions!");
                    Console.WriteLine("Please try your search again somewhere you have full permissions...");
                }
                catch(Exception exception)
                {
                    Console.WriteLine("Sorry, we've run into a problem with your search. Here's the details: ");
                    Console.WriteLine(exception.ToString());
                }
                Console.Write("Would you like to run another DLL search? (y/n): ");
                // Only lowercase 'y' repeats; 'Y' or any other key ends the loop.
                searchAgain = (Console.ReadKey(true).KeyChar == 'y');
                Console.Write("\n");
            } while (searchAgain);
            Console.WriteLine("Thank you for using DLLFinder! Press any key to exit...");
            Console.ReadKey(true);
        }

        /// <summary>
        /// FolderBrowserDialog needs a single-threaded apartment; without this attribute,
        /// ShowDialog throws.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            DLLFinderClient();
        }
    }
}
