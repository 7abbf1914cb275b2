/*
 * Sets up the WPF application process. It opens a console whose WriteLine output goes to the
 * Enterprise Library logger, and uses a named mutex to detect a second running instance. It parses
 * "/name:value" command-line arguments into a shared static table and clamps the chosen screen
 * number to the monitors present. On exit or on an unhandled exception it logs what happened and
 * kills the process. State lives in static fields behind static properties, so other code reads
 * the parsed values once AppStartup has run.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows;
using System.Threading;
using GalritraDataLib;
using CentralTableClasses;
using Galritra;
using Galritra.Objects;
using GalritraClassLib;
using SharedResources;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace LanlaRen
{
    /// <summary>
    /// Console output is turned into log entries: each string passed to WriteLine becomes one
    /// Logger.Write call.
    /// </summary>
    class PrefixedWriter : TextWriter
    {
        /// <summary>
        /// TextWriter requires an Encoding, but nothing is encoded here because text is handed to
        /// the logger as a string.
        /// </summary>
        public override Encoding Encoding { get { return Encoding.ASCII; } }

        public override void WriteLine(string s)
        {
            Logger.Write(s);
        }

    }

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region DLLImports
        [DllImport("Kernel32", EntryPoint = "AllocConsole")]
        private extern static bool AllocConsole();

        [DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        const int SW_HIDE = 0;
        const int SW_SHOW = 5;
        #endregion

        private const string STR_LanlaRen = "LanlaRen";

        private const string STR_ScreenNumber = "/ScreenNumber";

        private static int centralLeft;
        private static int centralTop;

        /// <summary>
        /// Held in a static field so the named mutex stays referenced for the life of the
        /// application.
        /// </summary>
        private static Mutex mutex;

        private static int screenIndex = 0;

        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        public App()
        {
            AllocConsole();
            // Must follow AllocConsole; from here on Console.WriteLine text goes to the logger
            // rather than the console window.
            Console.SetOut(new PrefixedWriter());
            ShowWindow(GetConsoleWindow(), SW_SHOW);
            Logger.Write(String.Empty);
            bool CreatedNew;
            // Create Mutex to prevent more than 1 CentreSurface instance running at any one time
            mutex = new Mutex(false, STR_LanlaRen, out CreatedNew);

            // CreatedNew is false when another process already created a mutex with this name.
            // Shutdown is only requested, so the constructor still goes on to register the
            // exception handler.
            if (!CreatedNew)
            {
                Logger.Write("Error : Only 1 instance of SAM Surface can run at a time");
                Logger.FlushContextItems();
                Shutdown();
            }
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExHandler);

        }
        public static int ScreenIndex
        {
            get
            {
                return screenIndex;
            }
            set
            {
                screenIndex = value;
            }
        }

        /// <summary>
        /// Keys include the leading slash, for example "/ScreenNumber" and "/Name"; values are the
        /// text after the colon.
        /// </summary>
        private static Hashtable commandLineArgs = new Hashtable();

        public static int CentralLeft
        {
            get { return centralLeft; }
            set { centralLeft = value; }
        }

        public static int CentralTop
        {
            get { return centralTop; }
            set { centralTop = value; }
        }

        public static System.Collections.Hashtable CommandLineArgs
        {
            get { return commandLineArgs; }
            set { commandLineArgs = value; }
        }

        public void AppStartup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length > 0)
            {
                // "/ScreenNumber:2" gives argname "/ScreenNumber" and argvalue "2". The value must
                // be word characters only, and a repeated name overwrites the earlier value.
                string argPattern = @"(?<argname>/\w+):(?<argvalue>\w+)";
                foreach (string s in e.Args)
                {
                    Match m = Regex.Match(s, argPattern);
                    if (m.Success)
                    {
                        commandLineArgs[m.Groups["argname"].Value] = m.Groups["argvalue"].Value;
                    }
                }
                {
                    // Hashtable indexing returns null for a missing key, so an absent argument
                    // arrives here as null.
                    String val = (String)CommandLineArgs[STR_ScreenNumber];
                    if (String.IsNullOrEmpty(val))
                    {
                        ScreenIndex = 1;
                    }
                    // The value is one-based and is stored zero-based, so "/ScreenNumber:2" gives
                    // 1. Convert.ToInt16 returns 0 for null, so a missing value gives -1, which
                    // the next check raises to 0. Non-numeric text throws FormatException.
                    ScreenIndex = Convert.ToInt16(val) - 1;

                    if (ScreenIndex < 0)
                    {
                        Logger.Write("Warning - ScreenIndex value too low! Setting to first screen", EcoProp.ProcessName);
                        ScreenIndex = 0;
                    }
                    // With 2 monitors, "/ScreenNumber:5" gives 4, which is above 1 and is lowered
                    // to 1.
                    if (ScreenIndex > WindowPositions.NumberofMonitors - 1)
                    {
                        Logger.Write("Warning - ScreenIndex value too high! Setting to last screen", EcoProp.ProcessName);
                        ScreenIndex = WindowPositions.NumberofMonitors - 1; // assume last screen is right-most screen;
                    }
                    // The process name is set and saved only when /Name was given; otherwise, as
                    // with no arguments at all, the saved process name stays as it was.
                    if (commandLineArgs["/Name"] != null)
                    {
                        EcoProp.ProcessName = commandLineArgs["/Name"].ToString();
                        EcoProp.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Both branches log, dump the stack, flush and then kill the process, so nothing after
        /// Kill runs. The success branch flushes before dumping the stack, and the failure branch
        /// does it the other way round.
        /// </summary>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (e.ApplicationExitCode != 0)
                {
                    Logger.Write(string.Format("Failure {0}", e.ApplicationExitCode));
                    Logger.Write("AudioRack Exited.");
                    BaseObject.dumpStack();
                    Logger.FlushContextItems();
                    Shutdown();
                    Process.GetCurrentProcess().Kill();

                }
                else
                {
                    Logger.Write(string.Format("Success {0}", e.ApplicationExitCode));
                    Logger.Write("AudioRack Exited.");
                    Logger.FlushContextItems();
                    BaseObject.dumpStack();
                    Shutdown();
                    Process.GetCurrentProcess().Kill();
                }
            }
            catch
            {
                // Any exception during the logging and shutdown steps replaces the exit code with
                // ReturnCodes.FatalError.
                e.ApplicationExitCode = (int)ReturnCodes.FatalError;
            }
        }
        static private void UnhandledExHandler(object sender, UnhandledExceptionEventArgs args)
        {
            // Get exception object.
            Exception e = (Exception)args.ExceptionObject;
            // The minidump is written before any logging, so it captures the state at the point of
            // failure.
            MiniDumper.ProcessMiniDump();

            // Record exception info to the log.
            Logger.Write(string.Format("Unhandled Exception: {0}", e.Message));
            Logger.Write(string.Format("Exception Type is: {0}", e.GetType().ToString()));
            Logger.Write(string.Format("Stack: {0}", e.InnerException));
            //Log the full stack trace
            StringBuilder sb = new StringBuilder();

            // Get the current stack trace and write each frame.
            var st = new StackTrace(e, true);
            foreach (var stackFrame in st.GetFrames())
            {
                // Frames without line information report 0, so only frames that have file and line
                // data are written to the stack log.
                if (stackFrame.GetFileLineNumber() != 0)
                {
                    sb.AppendLine(stackFrame.GetFileName() + ": " + stackFrame.GetMethod() + ": " + stackFrame.GetFileLineNumber());
                }
            }
            Logger.Write("Stack: " + sb);

            Logger.Write("CentreSurface Exited.");
            Logger.FlushContextItems();

            //Kill the process
            Process.GetCurrentProcess().Kill();

        }

        /// <summary>
        /// Declares the same kernel32 AllocConsole entry point as App's own import; the constructor
        /// calls the import declared on App.
        /// </summary>
        internal static class NativeMethods
        {
            [DllImport("Kernel32")]
            internal extern static bool AllocConsole();
        }

    }
}
