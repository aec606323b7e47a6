/*
 * Drives the driver service through the host's control port and checks that each request takes
 * effect. Each test starts its own host, sends text commands with Control, and confirms the effect
 * through the HTTP API on ServerPort or through the service's event log. Commands 128 and 129 are
 * run only after the test has written a new port or log level through UserDefaults. The assertions
 * show that 128 makes the running service serve on the stored port, and that 129 makes it log at
 * the stored level.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Xunit;

namespace Telrivia.Tests
{
    /// <summary>Control requests to the service through its host: stop, custom commands 128 and 129.</summary>
    public class ServiceControlTests
    {
        /// <summary>
        /// Reads the third '|'-separated field of the host's "list" reply, which holds the service
        /// state such as "Running", "Stopped" or "Paused".
        /// </summary>
        private static string Status(ServiceHostProcess host)
        {
            return host.Control("list").Split('|')[2];
        }

        [Fact]
        public void HostRunsTheInstalledServiceAndAStopRequestStopsIt()
        {
            using (ServiceHostProcess host = new ServiceHostProcess())
            {
                // Take(6) compares only the first six fields of the list reply: name, display
                // name, state, two flags and start mode (the same field 5 that later reads
                // "Manual").
                string[] service = host.Control("list").Split('|');
                Assert.Equal(new[] { "SmaPriDriver", "SmaPri Driver", "Running", "True", "True", "Auto" }, service.Take(6));

                Assert.Equal("OK", host.Control("stop SmaPriDriver"));
                Assert.Equal("Stopped", Status(host));
                // Once the service is stopped, nothing answers on ServerPort, so WebClient fails
                // with WebException.
                Assert.Throws<WebException>(() => host.Post("/Format", new NameValueCollection()));

                Assert.Equal("OK", host.Control("start SmaPriDriver"));
                Assert.Equal("Running", Status(host));
                Assert.Equal("OK", host.Control("pause SmaPriDriver"));
                Assert.Equal("Paused", Status(host));
                // Pausing a service that is already paused is answered with a line starting with
                // ERROR rather than OK.
                Assert.StartsWith("ERROR", host.Control("pause SmaPriDriver"));
                Assert.Equal("OK", host.Control("continue SmaPriDriver"));
                // Even an empty form gets an XML response with a result element, which shows the
                // service is serving again after continue.
                Assert.NotNull(host.Post("/Format", new NameValueCollection()).SelectSingleNode("/response/result"));
            }
        }

        [Fact]
        public void Command128MovesTheServerToTheStoredPort()
        {
            using (ServiceHostProcess host = new ServiceHostProcess())
            {
                // The port is free when picked but is not reserved, so it is only used straight
                // away.
                int newPort = ServiceHostProcess.FreePorts(1)[0];
                Telrivia.SmaPri.Utility.UserDefaults.StandardUserDefaults.ServerPortString = newPort.ToString();

                Assert.Equal("OK", host.Control("command SmaPriDriver 128"));

                // The explicit port argument sends the request to the new port; the next line
                // shows the old ServerPort no longer answers.
                Assert.Equal("OK", host.Post("/Format", new NameValueCollection { { "__format_archive_url", new System.Uri(TestData.Archive("minimal")).AbsoluteUri } }, newPort)
                    .SelectSingleNode("/response/result").InnerText);
                Assert.Throws<WebException>(() => host.Post("/Format", new NameValueCollection()));
            }
        }

        [Fact]
        public void LogEntriesFollowTheStoredLevelAndCommand129()
        {
            // The Warning level goes into the host's registry key before the service starts, so
            // the service reads it at startup.
            using (ServiceHostProcess host = new ServiceHostProcess(new Dictionary<string, string> { { "LogLevel", "Warning" } }))
            {
                // A missing archive makes the service answer NG, which is logged as a Warning; the
                // OK request that follows must leave no Information entry at this level.
                host.Post("/Format", new NameValueCollection { { "__format_archive_url", "file:///no/such/archive.zip" } });
                host.Post("/Format", new NameValueCollection { { "__format_archive_url", new System.Uri(TestData.Archive("minimal")).AbsoluteUri } });
                IList<string> warnings = host.LogMessages();
                Assert.Contains(warnings, m => m.StartsWith("Warning: Action response: result=NG, function=/Format"));
                Assert.DoesNotContain(warnings, m => m.StartsWith("Information:"));

                Telrivia.SmaPri.Utility.UserDefaults.StandardUserDefaults.LogLevel = System.Diagnostics.SourceLevels.Information;
                // After the level is raised to Information through UserDefaults, command 129 makes
                // the running service pick it up, and an OK response is then logged.
                Assert.Equal("OK", host.Control("command SmaPriDriver 129"));
                host.Post("/Format", new NameValueCollection { { "__format_archive_url", new System.Uri(TestData.Archive("minimal")).AbsoluteUri } });
                Assert.Contains(host.LogMessages(), m => m.StartsWith("Information: Action response: result=OK, function=/Format"));
            }
        }
    }
}
