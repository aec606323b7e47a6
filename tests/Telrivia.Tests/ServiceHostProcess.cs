/*
 * Starts the service host under Mono as a child process, isolated from other tests, and gives the
 * tests helpers to reach it. The constructor switches to a private registry, picks three free
 * loopback ports, and clears and rewrites the service's registry key. It then points the event log
 * at the test's own folder and waits for the host to print its ready line. Control speaks a
 * line-based protocol on the control port, while Post and PostFile send forms to the HTTP server
 * and parse the XML reply. LogMessages reads the event log, and Dispose kills the host.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace Telrivia.Tests
{
    /// <summary>
    /// Runs the service host stand-in with the SmaPriDriver service, on ports and folders of the test's own.
    /// </summary>
    internal sealed class ServiceHostProcess : IDisposable
    {
        /// <summary>
        /// The Mono process running the host; it is killed in Dispose.
        /// </summary>
        private readonly Process mProcess;
        /// <summary>
        /// A new directory for this host; the event log and the host's state folder live beneath
        /// it.
        /// </summary>
        public readonly string Root;
        public readonly int ServerPort;
        public readonly int ConfigPort;
        public readonly int ControlPort;

        /// <summary>
        /// Optional registry values are written after the two ports, so they can add settings or
        /// replace ServerPort or ConfigPort.
        /// </summary>
        public ServiceHostProcess(IDictionary<string, string> settings = null)
        {
            // The private registry must be in place before Registry.LocalMachine is touched below.
            TestData.UseOwnRegistry();
            Root = TestData.NewDirectory();
            int[] ports = FreePorts(3);
            ServerPort = ports[0];
            ConfigPort = ports[1];
            ControlPort = ports[2];
            // Set for the whole test process, not just the child. The host inherits it, and
            // LogMessages in this process reads the same local store.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Root, "eventlog"));

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TELRIVIA\SmaPri Driver"))
            {
                // Removing every existing value stops settings left by an earlier test from
                // reaching this service.
                foreach (string name in key.GetValueNames())
                {
                    key.DeleteValue(name);
                }
                key.SetValue("ServerPort", ServerPort.ToString());
                key.SetValue("ConfigPort", ConfigPort.ToString());
                // With no settings, an empty dictionary is used and only the two ports are
                // written. For example, { "LogLevel", "Warning" } adds a LogLevel value next to
                // them.
                foreach (KeyValuePair<string, string> setting in settings ?? new Dictionary<string, string>())
                {
                    key.SetValue(setting.Key, setting.Value);
                }
            }

            string bin = DriverDirectory;
            // The paths of both executables are quoted, so directories containing spaces survive
            // Mono's argument parsing.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "ServiceHost.exe") + "\" \"" + Path.Combine(bin, "Telrivia.SmaPri.Driver.exe") + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            // MONO_IOMAP=all makes Mono resolve file paths without regard to case, for code that
            // uses Windows-style paths.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // These two variables give the host its own state folder under Root and the control
            // port that Control connects to.
            info.EnvironmentVariables["TELRIVIA_SERVICE_HOST_DIR"] = Path.Combine(Root, "host");
            info.EnvironmentVariables["TELRIVIA_SERVICE_HOST_PORT"] = ControlPort.ToString();
            mProcess = Process.Start(info);
            // Blocks until the host writes its first line of output. ReadLine returns null if the
            // host exits first, and the message then ends with nothing after the colon.
            string line = mProcess.StandardOutput.ReadLine();
            if (line != "service host ready")
            {
                throw new InvalidOperationException("the service host did not start: " + line);
            }
        }

        public static string DriverDirectory
        {
            get
            {
                // The last folder of the test's base directory names the build configuration. A
                // base directory of bin/Debug/ loses its trailing separator and yields "Debug".
                string configuration = Path.GetFileName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
                return Path.Combine(Path.GetDirectoryName(TestData.DataDirectory), "..", "Telrivia.SmaPri.Driver", "bin", configuration);
            }
        }

        /// <summary>Ports free now, all different.</summary>
        public static int[] FreePorts(int count)
        {
            // All listeners stay open until every port is bound, so the system cannot hand out the
            // same port twice. Stopping them afterwards releases the ports for the host to use.
            TcpListener[] listeners = new TcpListener[count];
            int[] ports = new int[count];
            for (int i = 0; i < count; i++)
            {
                listeners[i] = new TcpListener(IPAddress.Loopback, 0);
                listeners[i].Start();
                ports[i] = ((IPEndPoint)listeners[i].LocalEndpoint).Port;
            }
            foreach (TcpListener listener in listeners)
            {
                listener.Stop();
            }
            return ports;
        }

        /// <summary>Sends a control request to the host, as the control manager's clients do.</summary>
        public string Control(string request)
        {
            // Each request uses a new connection. ReadToEnd returns only when the host closes the
            // connection, so one connection carries exactly one request and one reply.
            using (TcpClient client = new TcpClient("127.0.0.1", ControlPort))
            {
                StreamWriter writer = new StreamWriter(client.GetStream());
                writer.WriteLine(request);
                writer.Flush();
                return new StreamReader(client.GetStream()).ReadToEnd().Trim();
            }
        }

        public string Url(string path)
        {
            return "http://localhost:" + ServerPort + path;
        }

        /// <summary>Posts a form to the service and returns the response XML.</summary>
        public XmlDocument Post(string path, NameValueCollection form, int port = 0)
        {
            using (WebClient client = new WebClient())
            {
                // A port of 0 means ServerPort. Connection failures and HTTP error statuses
                // surface as WebException, and a body that is not XML fails in LoadXml.
                byte[] answer = client.UploadValues("http://localhost:" + (port == 0 ? ServerPort : port) + path, form);
                XmlDocument document = new XmlDocument();
                document.LoadXml(Encoding.UTF8.GetString(answer));
                return document;
            }
        }

        /// <summary>Posts multipart/form-data with one file and returns the response XML.</summary>
        public XmlDocument PostFile(string path, NameValueCollection form, string fileField, string file)
        {
            // The GUID in "N" format adds 32 hex digits, which keeps the boundary from occurring
            // in the archive bytes.
            string boundary = "----telrivia" + Guid.NewGuid().ToString("N");
            MemoryStream body = new MemoryStream();
            Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
            // Each form field becomes its own part, with the value written as is. The file part
            // and the closing boundary follow.
            foreach (string key in form.AllKeys)
            {
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + key + "\"\r\n\r\n" + form[key] + "\r\n");
            }
            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + Path.GetFileName(file) + "\"\r\nContent-Type: application/zip\r\n\r\n");
            byte[] data = File.ReadAllBytes(file);
            body.Write(data, 0, data.Length);
            write("\r\n--" + boundary + "--\r\n");

            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + boundary;
                XmlDocument document = new XmlDocument();
                // Url(path) always targets ServerPort; unlike Post, there is no port override.
                document.LoadXml(Encoding.UTF8.GetString(client.UploadData(Url(path), body.ToArray())));
                return document;
            }
        }

        /// <summary>The messages in the service's event log.</summary>
        public IList<string> LogMessages()
        {
            List<string> messages = new List<string>();
            // Reads whatever store MONO_EVENTLOG_TYPE points to at the time, which is the folder
            // of the most recently constructed host.
            foreach (EventLogEntry entry in new EventLog("TELRIVIA SmaPri").Entries)
            {
                messages.Add(entry.EntryType + ": " + entry.Message);
            }
            return messages;
        }

        public void Dispose()
        {
            try
            {
                // Kill throws InvalidOperationException when the process has already exited; that
                // case is ignored so Dispose still completes.
                mProcess.Kill();
                mProcess.WaitForExit();
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
