using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace App
{
    /// <summary>
    /// An application that a later start of the program hands its command-line arguments to.
    /// </summary>
    public interface ISingleInstance
    {
        bool OnActivationRequested(IList<string> args);
    }

    /// <summary>
    /// Keeps one copy of the program running for each user. A later start sends its arguments to the
    /// first copy through a named pipe, and the first copy hands them to the application on its UI
    /// thread.
    /// </summary>
    public static class InstanceGuard<T> where T : Application, ISingleInstance
    {
        private static Mutex instanceMutex;
        private static NamedPipeServerStream pipe;

        public static bool InitializeAsFirstInstance(string unique)
        {
            string name = unique + "_" + Environment.UserName;
            bool firstInstance;
            instanceMutex = new Mutex(true, name, out firstInstance);
            if (firstInstance)
            {
                new Thread(() => Listen(name)) { IsBackground = true }.Start();
            }
            else
            {
                SendArguments(name, Environment.GetCommandLineArgs());
            }
            return firstInstance;
        }

        public static void Cleanup()
        {
            if (pipe != null)
            {
                pipe.Dispose();
            }
            if (instanceMutex != null)
            {
                instanceMutex.Close();
                instanceMutex = null;
            }
        }

        private static void Listen(string name)
        {
            try
            {
                while (true)
                {
                    using (pipe = new NamedPipeServerStream(name, PipeDirection.In))
                    {
                        pipe.WaitForConnection();
                        var args = ReadArguments(pipe);
                        if (args != null)
                        {
                            var application = (T)Application.Current;
                            application.Dispatcher.BeginInvoke((Action)(() => application.OnActivationRequested(args)));
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // Cleanup closed the pipe.
            }
        }

        private static List<string> ReadArguments(Stream stream)
        {
            try
            {
                var reader = new BinaryReader(stream);
                var args = new List<string>();
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    args.Add(reader.ReadString());
                }
                return args;
            }
            catch (IOException)
            {
                // The later start went away half-way.
                return null;
            }
        }

        private static void SendArguments(string name, string[] args)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", name, PipeDirection.Out))
                {
                    client.Connect(5000);
                    var writer = new BinaryWriter(client);
                    writer.Write(args.Length);
                    foreach (var arg in args)
                    {
                        writer.Write(arg);
                    }
                    writer.Flush();
                }
            }
            catch (Exception e) when (e is IOException || e is TimeoutException)
            {
                // The first copy is closing or busy; this copy exits all the same.
            }
        }
    }
}
