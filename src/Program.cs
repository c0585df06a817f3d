/*
 * Entry point that refuses a second instance in the same session, applies command-line switches,
 * then runs MainForm. Exceptions from the UI thread, from the app domain, and any that escape
 * Application.Run all go to one handler. That handler shows a crash-report dialog, may submit the
 * report and may restart the application.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using FogBugz;
using MaxTo.Common;

namespace MaxTo
{
    static class Program
    {
        #region Static fields
        /// <summary>
        /// Set by the --start-hidden switch before MainForm is created, so the form can read it
        /// during startup.
        /// </summary>
        public static Boolean StartHidden = false;
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Checked before the switches are parsed, so a duplicate instance still processes its
            // arguments but never opens the form.
            bool terminate = IsRunning();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            foreach (String arg in args)
            {
                // Switches match case-insensitively; an unknown switch only shows an error, and
                // the loop goes on to the next one.
                switch (arg.ToLower())
                {
                    case "--start-hidden":
                        StartHidden = true;
                        break;
                    // Looks for other processes named MaxTo, leaving out this one, and handles
                    // only the first match: it posts it a message, asks its main window to close,
                    // then kills it.
                    case "--terminate":
                        // Send exit to all running MaxTo instances but this one
                        Process[] running = Array.FindAll(Process.GetProcessesByName("MaxTo"), p => p.Id != Process.GetCurrentProcess().Id);
                        if (running.Length > 0)
                        {
                            // This kinda sux
                            HookImport32.PostMessage(running[0].MainWindowHandle, 18, 0, 0);
                            running[0].CloseMainWindow();
                            // CloseMainWindow() doesn't seams to reliable
                            running[0].Kill();
                        }
                        // Keeps this instance from starting a form of its own after the other
                        // instance has been told to exit.
                        terminate = true;
                        Application.Exit();
                        break;
                    default:
                        MessageBox.Show("Unknown argument: " + arg, "Argument error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
            }
            try
            {
                if (!terminate)
                    Application.Run(new MainForm());
            }
            catch (Exception ex)
            {
                // false marks the exception as not terminating the runtime, matching how the
                // thread handler forwards exceptions.
                CurrentDomain_UnhandledException(null, new UnhandledExceptionEventArgs(ex, false));
            }
        }

        #region Private functions and event handlers

        private static Boolean IsRunning()
        {
            // Takes the process name from the running module's file name, so the search still
            // matches if the executable is renamed.
            string executableName = Process.GetCurrentProcess().MainModule.ModuleName;
            string name = Path.GetFileNameWithoutExtension(executableName);

            Process[] runningInstances = Process.GetProcessesByName(name);
            Boolean otherInstances = false;
            Process executingProcess = Process.GetCurrentProcess();

            // Only processes in the same logon session count, so separate sessions can each run
            // their own instance.
            foreach (Process p in runningInstances)
                if (p.Id != executingProcess.Id && p.SessionId == executingProcess.SessionId)
                    otherInstances = true;

            if (otherInstances)
            {
                MessageBox.Show("MaxTo is already running, you should find it in the notification area.", "MaxTo is already running", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
                // true makes Main skip Application.Run.
                return true;
            }
            
            return false;
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // as yields null when the thrown object is not an Exception.
            Exception ex = e.ExceptionObject as Exception;
            string fogbugzURL = ConfigurationManager.AppSettings["FogBugzURL"];
            string fogbugzUser = "Crash Reporter"; // Fogbugz email for the Scout user
            string project = "MaxTo"; // Fogbugz project
            string area = "Automated crash reports"; // Fogbugz area
            string extraInfo = "The crash data was submitted, but no workarounds for your problem has been found.";
            bool forceNewBug = false;
            // Its DialogResult, Email and Restart values are read right after construction to
            // decide whether to submit and whether to restart.
            CrashReport c = new CrashReport(ex);
            string title = ExceptionTraverser.UniqueTitleFromException(ex);
            string description = ExceptionTraverser.StringFromException(ex);
            if (c.DialogResult == DialogResult.OK)
            {
                // A null or empty email is replaced with a fixed placeholder address; the string
                // returned by the submission is shown to the user.
                string result = BugReport.Submit(fogbugzURL, fogbugzUser, project, area, c.Email == null || c.Email == "" ? "example@example.com" : c.Email, forceNewBug, extraInfo, title, description);
                MessageBox.Show(result, "MaxTo crash report submitted");
            }
            // The restart choice is honoured whether or not the report was submitted.
            if (c.Restart)
            {
                Application.Restart();
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Wraps the UI-thread exception so both event sources share one crash path.
            CurrentDomain_UnhandledException(sender, new UnhandledExceptionEventArgs(e.Exception, false));
        }
        #endregion
    }
}
