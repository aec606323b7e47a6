// Stand-in for the clients of the Windows service control manager (ServiceController) and for
// WMI's Win32_Service (ManagementObjectSearcher, ManagementObjectCollection, ManagementObject:
// StartMode, PathName, ChangeStartMode), which Mono lacks here. Both talk to the service host
// stand-in (stubs/ServiceHost) on 127.0.0.1:TELRIVIA_SERVICE_HOST_PORT (default 8097). The
// settings tool binds these names with global using aliases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text.RegularExpressions;

namespace Telrivia.Stubs
{
    internal static class ServiceHostClient
    {
        /// <summary>Sends one request to the service host; null when no host is running.</summary>
        public static string[] Request(string request)
        {
            string portText = Environment.GetEnvironmentVariable("TELRIVIA_SERVICE_HOST_PORT");
            TcpClient client = new TcpClient();
            try
            {
                client.Connect("127.0.0.1", string.IsNullOrEmpty(portText) ? 8097 : int.Parse(portText));
            }
            catch (SocketException)
            {
                return null;
            }
            using (client)
            {
                StreamWriter writer = new StreamWriter(client.GetStream());
                writer.WriteLine(request);
                writer.Flush();
                string answer = new StreamReader(client.GetStream()).ReadToEnd().Trim();
                if (answer.StartsWith("ERROR", StringComparison.Ordinal))
                {
                    throw new InvalidOperationException(answer.Substring(5).Trim());
                }
                return answer.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>The host's line for a service: name|display name|status|can stop|can pause|start mode|path.</summary>
        public static string[] Find(string name)
        {
            foreach (string line in Request("list") ?? new string[0])
            {
                string[] fields = line.Split('|');
                if (string.Equals(fields[0], name, StringComparison.OrdinalIgnoreCase))
                {
                    return fields;
                }
            }
            return null;
        }
    }

    internal class ServiceController
    {
        private string[] mFields;

        private ServiceController(string[] fields)
        {
            mFields = fields;
        }

        public static ServiceController[] GetServices()
        {
            List<ServiceController> services = new List<ServiceController>();
            foreach (string line in ServiceHostClient.Request("list") ?? new string[0])
            {
                services.Add(new ServiceController(line.Split('|')));
            }
            return services.ToArray();
        }

        public string ServiceName
        {
            get { return mFields[0]; }
        }

        public ServiceControllerStatus Status
        {
            get { return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), mFields[2]); }
        }

        public bool CanStop
        {
            get { return bool.Parse(mFields[3]); }
        }

        public bool CanPauseAndContinue
        {
            get { return bool.Parse(mFields[4]); }
        }

        public void Refresh()
        {
            mFields = ServiceHostClient.Find(ServiceName) ?? mFields;
        }

        public void Start()
        {
            // When no host answers, Request gives null, and Start, like Stop, Pause, Continue and
            // ExecuteCommand, returns silently, unlike the .NET ServiceController, which throws
            // InvalidOperationException.
            ServiceHostClient.Request("start " + ServiceName);
        }

        public void Stop()
        {
            ServiceHostClient.Request("stop " + ServiceName);
        }

        public void Pause()
        {
            ServiceHostClient.Request("pause " + ServiceName);
        }

        public void Continue()
        {
            ServiceHostClient.Request("continue " + ServiceName);
        }

        public void ExecuteCommand(int command)
        {
            ServiceHostClient.Request("command " + ServiceName + " " + command);
        }
    }

    internal sealed class ManagementObjectSearcher : IDisposable
    {
        private readonly string mQuery;

        /// <param name="query">SELECT * FROM Win32_Service WHERE Name = 'NAME'</param>
        public ManagementObjectSearcher(string query)
        {
            mQuery = query;
        }

        public ManagementObjectCollection Get()
        {
            // Only a query for one Win32_Service by name is understood; any other query gives an
            // empty collection here, whereas WMI would run it or throw.
            Match match = Regex.Match(mQuery, @"FROM\s+Win32_Service\s+WHERE\s+Name\s*=\s*'([^']*)'", RegexOptions.IgnoreCase);
            List<ManagementObject> objects = new List<ManagementObject>();
            if (match.Success && ServiceHostClient.Find(match.Groups[1].Value) != null)
            {
                objects.Add(new ManagementObject(match.Groups[1].Value));
            }
            return new ManagementObjectCollection(objects);
        }

        public void Dispose()
        {
        }
    }

    internal sealed class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> mObjects;

        public ManagementObjectCollection(List<ManagementObject> objects)
        {
            mObjects = objects;
        }

        public int Count
        {
            get { return mObjects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return mObjects.GetEnumerator();
        }
    }

    /// <summary>A Win32_Service object.</summary>
    internal sealed class ManagementObject
    {
        private readonly string mName;
        private string[] mFields;

        /// <summary>
        /// Takes a bare service name, unlike WMI's ManagementObject, whose string constructor takes
        /// an object path.
        /// </summary>
        public ManagementObject(string name)
        {
            mName = name;
            Get();
        }

        public void Get()
        {
            mFields = ServiceHostClient.Find(mName);
        }

        public object this[string property]
        {
            get
            {
                switch (property)
                {
                    case "StartMode": return mFields[5];
                    // PathName is always wrapped in quotes here, whereas Win32_Service gives the
                    // path as registered, quoted or not.
                    case "PathName": return "\"" + mFields[6] + "\"";
                    // An unknown property throws ArgumentException here, where WMI throws
                    // ManagementException.
                    default: throw new ArgumentException(property);
                }
            }
        }

        /// <summary>ChangeStartMode(mode) with Automatic, Manual or Disabled; returns 0 on success.</summary>
        public object InvokeMethod(string method, object[] arguments)
        {
            string mode = (string)arguments[0];
            // A method name other than ChangeStartMode also gets 21 here, where WMI would throw
            // ManagementException.
            if (method != "ChangeStartMode" || Array.IndexOf(new[] { "Automatic", "Manual", "Disabled" }, mode) < 0)
            {
                return 21u; // invalid parameter
            }
            ServiceHostClient.Request("startmode " + mName + " " + (mode == "Automatic" ? "Auto" : mode));
            return 0u;
        }
    }
}
