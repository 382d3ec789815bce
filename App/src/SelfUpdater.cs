/*
 * Downloads an update file over HTTP into a temp folder, then starts an updater program with
 * arguments naming that folder and file, and reports the outcome through two static callbacks. The
 * callbacks must be assigned before DownloadUpdate runs: failure is reported from the download's
 * completion handler or its start, and success is reported only after a timed delay once the
 * updater process has started. The remaining methods run an external check for a runtime, launch
 * its installer when the check result differs from a configured value, and end processes by name.
 * All paths, arguments and flags come from StringTable and EmbeddedData.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;
using System.Windows.Threading;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Net;

namespace App
{
    class SelfUpdater
    {
        /// <summary>
        /// Invoked by ScheduleSuccessNotification after its delay, not when the updater process
        /// exits; there is no null check, so it must be set first.
        /// </summary>
        public static Action SuccessCallback;

        /// <summary>
        /// Invoked when the download fails or its URL yields no file name; there is no null check.
        /// </summary>
        public static Action FailureCallback;

        /// <summary>
        /// Static initializers run in textual order, so TempFolder is set before StatusFilePath
        /// below reads it.
        /// </summary>
        public static string TempFolder = AppConstants.BasePath+StringTable.GetString(2119);

        public static string ProgramFiles64Path = AppConstants.BasePath+StringTable.GetString(2136);

        public static string ProgramFiles32Path = AppConstants.BasePath+StringTable.GetString(2161);

        static string StatusFilePath = TempFolder+StringTable.GetString(1881);

        /// <summary>
        /// Text that IsRuntimeInstalled searches for in the check process's standard output.
        /// </summary>
        public static string SuccessMarker = StringTable.GetString(1952);

        /// <summary>
        /// Deletes the status file, ignoring any error, then writes both values to a file in
        /// TempFolder. WriteLine adds a trailing newline, so the file holds firstValue, secondValue
        /// and an empty last line. Errors while writing are not caught and reach the caller.
        /// </summary>
        static void WriteUpdateInfo(string firstValue, string secondValue)
        {
            try
            {
                File.Delete(StatusFilePath);
            }
            catch
            {
            }
            StreamWriter writer = new StreamWriter(TempFolder+StringTable.GetString(1896));
            writer.WriteLine(firstValue+Environment.NewLine+secondValue);
            writer.Close();
        }

        /// <summary>
        /// Returns once the download has started; the rest of the work happens in the completion
        /// handler.
        /// </summary>
        public static void DownloadUpdate(string downloadUrl, string firstValue, string secondValue)
        {
            WriteUpdateInfo(firstValue, secondValue);
            // Deletion errors are ignored, so a missing or locked status file does not stop the
            // update.
            try
            {
                File.Delete(StatusFilePath);
            }
            catch
            {
            }
            WebClient webClient = new WebClient();
            // The handler disposes the client first, so the WebClient is released on both the
            // success and the error path.
            webClient.DownloadFileCompleted += delegate(object sender, AsyncCompletedEventArgs e)
            {
                webClient.Dispose();
                if (e.Error != null)
                {
                    FailureCallback();
                }
                else
                {
                    string fileName;
                    try
                    {
                        // The file name is taken from the URL path, matching the name used for the
                        // download target below. For example, an AbsolutePath of
                        // "/files/setup.exe" gives "setup.exe".
                        fileName = System.IO.Path.GetFileName(new Uri(downloadUrl).AbsolutePath);
                    }
                    catch
                    {
                        FailureCallback();
                        return;
                    }
                    // The two branches are identical apart from the base folder and the
                    // EmbeddedData offsets. Each branch reads the array length and every slot
                    // index from EmbeddedData, so the order of the pieces is set by that data, not
                    // by the order of these lines.
                    if (Environment.Is64BitOperatingSystem)
                    {
                        string updaterPath = ProgramFiles64Path+StringTable.GetString(6915);
                        string[] argumentParts = new string[EmbeddedData.ReadInt32(3884)];
                        argumentParts[EmbeddedData.ReadInt32(3888)] = StringTable.GetString(6938);
                        argumentParts[EmbeddedData.ReadInt32(3892)] = TempFolder;
                        // These are the same TempFolder, separator string and file name that form
                        // the download target, so the updater receives the location of the
                        // downloaded file.
                        argumentParts[EmbeddedData.ReadInt32(3896)] = StringTable.GetString(1935);
                        argumentParts[EmbeddedData.ReadInt32(3900)] = fileName;
                        argumentParts[EmbeddedData.ReadInt32(3904)] = StringTable.GetString(6959);
                        argumentParts[EmbeddedData.ReadInt32(3908)] = TempFolder;
                        argumentParts[EmbeddedData.ReadInt32(3912)] = StringTable.GetString(7000);
                        argumentParts[EmbeddedData.ReadInt32(3916)] = TempFolder;
                        argumentParts[EmbeddedData.ReadInt32(3920)] = StringTable.GetString(7057);
                        SystemHelper.StartProcessWithArguments(updaterPath, string.Concat(argumentParts), EmbeddedData.ReadInt32(3924)!= 0);
                    }
                    else
                    {
                        string updaterPath = ProgramFiles32Path+StringTable.GetString(6915);
                        string[] argumentParts = new string[EmbeddedData.ReadInt32(3928)];
                        argumentParts[EmbeddedData.ReadInt32(3932)] = StringTable.GetString(6938);
                        argumentParts[EmbeddedData.ReadInt32(3936)] = TempFolder;
                        argumentParts[EmbeddedData.ReadInt32(3940)] = StringTable.GetString(1935);
                        argumentParts[EmbeddedData.ReadInt32(3944)] = fileName;
                        argumentParts[EmbeddedData.ReadInt32(3948)] = StringTable.GetString(6959);
                        argumentParts[EmbeddedData.ReadInt32(3952)] = TempFolder;
                        argumentParts[EmbeddedData.ReadInt32(3956)] = StringTable.GetString(7000);
                        argumentParts[EmbeddedData.ReadInt32(3960)] = TempFolder;
                        argumentParts[EmbeddedData.ReadInt32(3964)] = StringTable.GetString(7057);
                        SystemHelper.StartProcessWithArguments(updaterPath, string.Concat(argumentParts), EmbeddedData.ReadInt32(3968)!= 0);
                    }
                    // Success is signalled once the process has been started, without waiting for
                    // the updater to finish.
                    SelfUpdater.ScheduleSuccessNotification();
                }   
            };
            try
            {
                // A malformed URL makes new Uri throw here, before any download starts. The catch
                // then disposes the client and reports failure.
                webClient.DownloadFileAsync(new Uri(downloadUrl), TempFolder+StringTable.GetString(1935)+System.IO.Path.GetFileName(new Uri(downloadUrl).AbsolutePath));
            }
            catch
            {
                webClient.Dispose();
                FailureCallback();
                return;
            }
        }

        /// <summary>
        /// The BackgroundWorker sleeps off the UI thread for a delay read from EmbeddedData, in
        /// milliseconds. RunWorkerCompleted then calls SuccessCallback, which runs on the starting
        /// thread's synchronization context when it has one.
        /// </summary>
        static void ScheduleSuccessNotification()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
                Thread.Sleep(EmbeddedData.ReadInt32(3992));
            };
            worker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                SuccessCallback();
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Starts a check process and reads all of its redirected standard output; ReadToEnd blocks
        /// until the process closes that stream. The result is one of two configured booleans,
        /// chosen by whether SuccessMarker appears in the output.
        /// </summary>
        static bool IsRuntimeInstalled()
        {
            Process process = new Process()
            {
                StartInfo = {
                    FileName = StringTable.GetString(1423),
                    Arguments = StringTable.GetString(1438),
                    UseShellExecute = EmbeddedData.ReadInt32(832)!= 0,
                    CreateNoWindow = EmbeddedData.ReadInt32(836)!= 0,
                    WindowStyle = (ProcessWindowStyle)EmbeddedData.ReadInt32(840),
                    RedirectStandardOutput = EmbeddedData.ReadInt32(844)!= 0
                }
            };
            process.Start();
            if (process.StandardOutput.ReadToEnd().Contains(SuccessMarker))
                return EmbeddedData.ReadInt32(848)!= 0;
            else
                return EmbeddedData.ReadInt32(852)!= 0;
        }

        public static void InstallRuntime()
        {
            // The boolean is converted to 0 or 1 and compared with a configured value. When they
            // match, nothing is launched.
            if ((IsRuntimeInstalled() ? 1 : 0) == EmbeddedData.ReadInt32(856))
                return;
            if (Environment.Is64BitOperatingSystem)
            {
                SystemHelper.StartProcessWithArguments(AppConstants.RuntimeFolder+StringTable.GetString(1538), StringTable.GetString(1997), EmbeddedData.ReadInt32(860)!= 0);
            }
            else
            {
                SystemHelper.StartProcessWithArguments(AppConstants.RuntimeFolder+StringTable.GetString(1608), StringTable.GetString(1997), EmbeddedData.ReadInt32(864)!= 0);
            }
        }
            /// <summary>
            /// Same check as InstallRuntime, but the installer is given a path under the matching
            /// Program Files base. Both paths are built, but only the one for the current OS
            /// bitness is used.
            /// </summary>
            public static void InstallIfMissing()
        {
            if ((IsRuntimeInstalled() ? 1 : 0) == EmbeddedData.ReadInt32(868))
                return;
            string path64 = ProgramFiles64Path+StringTable.GetString(2046);
            string path32 = ProgramFiles32Path+StringTable.GetString(2046);
            if (Environment.Is64BitOperatingSystem)
            {
                SystemHelper.StartProcessWithArguments(AppConstants.RuntimeFolder+StringTable.GetString(1538), StringTable.GetString(1687)+path64+StringTable.GetString(2081), EmbeddedData.ReadInt32(872)!= 0);
            }
            else
            {
                SystemHelper.StartProcessWithArguments(AppConstants.RuntimeFolder+StringTable.GetString(1608), StringTable.GetString(1687)+path32+StringTable.GetString(2081), EmbeddedData.ReadInt32(876)!= 0);
            }
        }

        /// <summary>
        /// Ends every process whose name matches the configured string; SystemHelper does the
        /// matching.
        /// </summary>
        public static void KillProcesses()
        {
            SystemHelper.KillProcessesByName(StringTable.GetString(2104));
        }
    }
}
