/*
 * Runs the WPF application only in the first process to claim a unique key. When a running
 * instance receives an activation request, it brings its window back, starts a connection and
 * brings the window forward.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;

namespace App
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class StartupApplication : Application, ISingleInstance
    {
        private const string Unique = "ExampleUserVpnApp";

        [STAThread]
        public static void Main()
        {
            // Later launches fail this check, so Main returns without creating a window.
            if (InstanceGuard<StartupApplication>.InitializeAsFirstInstance(Unique))
            {
                var application = new StartupApplication();

                application.InitializeComponent();
                application.Run();

                // Allow single instance code to perform cleanup operations
                InstanceGuard<StartupApplication>.Cleanup();
            }
        }

        public bool OnActivationRequested(IList<string> args)
        {
            // A minimized window is maximized rather than restored to its earlier size.
            if (MainWindow.WindowState == WindowState.Minimized)
            {
                MainWindow.WindowState = WindowState.Maximized;
            }
            var controller = Current.MainWindow as ShellWindow;
            controller.DoSmartConnect();
            // Activate returns true when the window was brought to the foreground.
            return MainWindow.Activate();
        }
    }
}
