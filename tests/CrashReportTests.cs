/*
 * Tests the crash-report helpers. BugReport.Submit is run against a local Python stub server and
 * against a port nothing listens on. ExceptionTraverser's title and description text are checked
 * too. The server test starts python3 with a stub script located relative to the test output
 * folder, polls until the port accepts connections, and kills the process in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FogBugz;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MaxTo.Tests
{
    public class CrashReportTests
    {
        /// <summary>
        /// Port 0 lets the system choose an unused port. Stopping the listener frees it again for
        /// the test to use.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string Submit(string url, string project)
        {
            return BugReport.Submit(url, "Crash Reporter", project, "Automated crash reports", "me@example.org", false, "Thanks", "A title", "A description");
        }

        [Fact]
        public void SubmitReturnsTheTrackersSuccessOrErrorText()
        {
            int port = FreePort();
            string scout = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/scout.py");
            using (Process server = Process.Start(new ProcessStartInfo("python3", scout + " " + port) { UseShellExecute = false }))
            {
                try
                {
                    // Waits up to 100 tries of 100 ms, about ten seconds, and then continues even
                    // if the stub never started listening.
                    for (int i = 0; i < 100 && !Listening(port); i++)
                        Thread.Sleep(100);
                    string url = "http://127.0.0.1:" + port + "/scoutSubmit.asp";
                    Assert.Equal("Thanks", Submit(url, "MaxTo"));
                    // An empty project makes the stub answer with an error whose text Submit
                    // returns.
                    Assert.StartsWith("Missing ScoutProject", Submit(url, ""));
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        private static bool Listening(int port)
        {
            try
            {
                new TcpClient("127.0.0.1", port).Close();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        [Fact]
        public void SubmitToAnUnreachableTrackerReturnsTheErrorMessage()
        {
            // Nothing listens on a just-freed port, so Submit catches the WebException and returns
            // its non-empty message.
            Assert.NotEmpty(Submit("http://127.0.0.1:" + FreePort() + "/scoutSubmit.asp", "MaxTo"));
        }

        /// <summary>
        /// Returns null when the action completes without throwing.
        /// </summary>
        private static Exception Thrown(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                return ex;
            }
            return null;
        }

        private static void Fail(string message)
        {
            throw new InvalidOperationException(message, new FormatException("inner cause"));
        }

        [Fact]
        public void TitleNamesTheFaultAndPlaceAndDescriptionHoldsInnerExceptions()
        {
            // Both exceptions are thrown by Fail, so their titles match despite different
            // messages. int.Parse throws from a different type and method, so its title differs.
            Exception first = Thrown(() => Fail("one"));
            Exception again = Thrown(() => Fail("two"));
            Exception elsewhere = Thrown(() => int.Parse("x"));
            Assert.Equal(ExceptionTraverser.UniqueTitleFromException(first), ExceptionTraverser.UniqueTitleFromException(again));
            Assert.NotEqual(ExceptionTraverser.UniqueTitleFromException(first), ExceptionTraverser.UniqueTitleFromException(elsewhere));
            string description = ExceptionTraverser.StringFromException(first);
            Assert.Contains("System.InvalidOperationException: one", description);
            // The description walks InnerException, so the FormatException created in Fail appears
            // after the outer exception.
            Assert.Contains("System.FormatException: inner cause", description);
        }
    }
}
