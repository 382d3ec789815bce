/*
 * Applies a zip update to the folder this program starts from, then relaunches an application
 * there. Main checks a fixed argument layout and stops each running process whose main module path
 * equals the target executable. It then extracts every zip entry that resolves inside that folder,
 * deletes the zip, and starts the target with an escaped description argument. Exit codes 1 to 4
 * mark a missing zip, a missing target, an extraction error and a launch error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics;
using System.Windows.Forms;

namespace Updater
{
    class Program
    {
        static void Main(string[] args)
        {
            // Only positions 0, 2 and 4 are checked as flags; arguments past the sixth are
            // ignored.
            if ((args == null) || (args.Length < 6) || (args[0] != "-update") || (args[2] != "-fileToLaunch") || (args[4] != "-description"))
            {
                Console.WriteLine("You don't have permission to access this file");
                Console.ReadLine();
                return;
            }
            //args[0] = -update
            //args[1] = Filename
            //args[2] = -fileToLaunch
            //args[3] = File to launch
            //args[4] = -description
            //args[5] = Multline description
            var filename= args[1];
            var fileToLaunch = args[3];
            var description = args[5];
            var execPath = Application.StartupPath;
            var slash = @"\";
            if (!File.Exists(filename))
            {
                Environment.Exit(1);
            }
            else if (!File.Exists(execPath + slash + fileToLaunch))
            {
                Console.WriteLine("File doesn't exists");
                Environment.Exit(2);
            }
            else
            {
                var result = GetProcessesByPath(execPath + slash + fileToLaunch);
                foreach (var process in result)
                {
                    // Processes are stopped and awaited before extraction so that the target's
                    // files can be overwritten.
                    if (!process.HasExited) { process.Kill(); process.WaitForExit(); }
                }
                try{
                using (var zip = ZipFile.Read(@filename))
                {
                    foreach (var entry in zip)
                    {
                        // Entries whose path leaves the start folder, such as "..\x.dll", are
                        // skipped without failing the update.
                        if (!IsInsideFolder(execPath, entry.FileName))
                        {
                            continue;
                        }
                        entry.Extract(execPath, ExtractExistingFileAction.OverwriteSilently);
                        Console.WriteLine("Extracted:" + entry.FileName);
                    }
                }
                }catch(Exception ex){
                    Console.WriteLine("Update failed: " + ex.Message);
                    Environment.Exit(3);
}
                // A failed delete of the zip is ignored, and the launch still happens.
                try
                {
                    File.Delete(filename);
                }catch(Exception ex){

                }
                try
                {
                // The quoted placeholder is replaced with the escaped text, and the match is
                // case-sensitive so "-showDescription" is untouched; for example, a description of
                // ab"c yields -showDescription "ab\"c".
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = execPath + slash + fileToLaunch,
                    Arguments = @"-showDescription ""description""".Replace("description", EscapeArgument(description)),
                };
                Process.Start(startInfo);
                }catch(Exception ex){
                    Console.WriteLine("Could not start " + fileToLaunch + ": " + ex.Message);
                    Environment.Exit(4);
                }
            }
        }

        private static bool IsInsideFolder(string baseFolder, string entryName)
        {
            var root = Path.GetFullPath(baseFolder);
            // The trailing separator keeps a root of C:\App from prefix-matching C:\AppOther\x.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            var target = Path.GetFullPath(Path.Combine(root, entryName));
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static string EscapeArgument(string value)
        {
            // Doubles any backslashes before a quote and escapes the quote, following Windows
            // command-line parsing; for example, a\"b becomes a\\\"b.
            var escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they don't escape the closing quote the caller
            // adds; for example, x\ becomes x\\.
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        private static Process[] GetProcessesByPath(string path)
        {
            var retval = new List<Process>();
            var canonicalForm = Path.GetFileNameWithoutExtension(path);
            // Lookup by name without the extension also returns same-named processes from other
            // folders, and the module path check filters those out.
            var caseInsensitiveResults = Process.GetProcessesByName(canonicalForm);
            foreach (var pr in caseInsensitiveResults)
            {
                // When no snapshot can be taken for a process, the handle is invalid and that
                // process is skipped.
                using (ToolHelpHandle handle = NativeMethods.CreateToolhelp32Snapshot(NativeMethods.SnapshotFlags.Module, (uint)pr.Id))
                {
                    if (!handle.IsInvalid)
                    {
                        var mi = new NativeMethods.MODULEENTRY32();
                        mi.dwSize = (uint)Marshal.SizeOf(mi);

                        // Only the first module is compared, because it holds the process's
                        // executable path.
                        if (NativeMethods.Module32First(handle, ref mi))
                        {
                            if (string.Equals(mi.szExePath, path, StringComparison.OrdinalIgnoreCase))
                            {
                                retval.Add(pr);
                            }
                        }
                        handle.Close();
                    }
                }
            }

            return retval.ToArray();
        }
    }
}
