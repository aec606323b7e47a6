// Stand-in for the hosting side of the Windows service control manager, which these machines
// lack. It registers the services of an executable from its installer ([RunInstaller] with a
// ServiceInstaller: name, display name, start type), keeps them in a small file, runs each service
// class as the control manager would (Main, whose ServiceBase.Run hands the services over; then
// OnStart, OnStop, OnPause, OnContinue, OnCustomCommand), and takes control requests and status
// queries on a loopback port, one request a connection, one line each way:
//   list                    -> a line a service: name|display name|status|can stop|can pause|start mode|path
//   start|stop|pause|continue NAME, command NAME N, startmode NAME MODE  -> OK or ERROR message
// Usage: mono ServiceHost.exe SERVICE.exe. Environment: TELRIVIA_SERVICE_HOST_PORT (control port,
// default 8097), TELRIVIA_SERVICE_HOST_DIR (folder of the services file, default this program's).
// A service whose start mode is Auto starts with the host. Each start runs the service in a new
// application domain, as a new process would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;

namespace Telrivia.Stubs
{
    public static class ServiceHostProgram
    {
        private static readonly Dictionary<string, HostedService> sServices = new Dictionary<string, HostedService>(StringComparer.OrdinalIgnoreCase);
        private static string sServicesFile;

        public static int Main(string[] args)
        {
            string dir = Environment.GetEnvironmentVariable("TELRIVIA_SERVICE_HOST_DIR");
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.GetDirectoryName(typeof(ServiceHostProgram).Assembly.Location);
            }
            Directory.CreateDirectory(dir);
            sServicesFile = Path.Combine(dir, "services.txt");
            // Only start modes carry over between runs. Names, display names and paths are read
            // from the installers again on every launch, whereas the control manager keeps all of
            // these registered.
            Dictionary<string, string> startModes = ReadStartModes();

            foreach (string exe in args)
            {
                foreach (ServiceInstaller installer in FindInstallers(Path.GetFullPath(exe)))
                {
                    HostedService service = new HostedService(installer.ServiceName, installer.DisplayName, Path.GetFullPath(exe));
                    string mode;
                    // Automatic is stored as "Auto", the name Win32_Service uses; Manual and
                    // Disabled keep their enum names.
                    service.StartMode = startModes.TryGetValue(service.Name, out mode) ? mode
                        : (installer.StartType == ServiceStartMode.Automatic ? "Auto" : installer.StartType.ToString());
                    sServices[service.Name] = service;
                }
            }
            WriteStartModes();

            string portText = Environment.GetEnvironmentVariable("TELRIVIA_SERVICE_HOST_PORT");
            TcpListener listener = new TcpListener(IPAddress.Loopback, string.IsNullOrEmpty(portText) ? 8097 : int.Parse(portText));
            listener.Start();
            foreach (HostedService service in sServices.Values.Where(s => s.StartMode == "Auto"))
            {
                try
                {
                    service.Start();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(service.Name + " did not start: " + ex.ToString().Replace(Environment.NewLine, " "));
                }
            }
            Console.WriteLine("service host ready");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(state => Serve(client));
            }
        }

        private static IEnumerable<ServiceInstaller> FindInstallers(string exe)
        {
            Assembly assembly = Assembly.LoadFrom(exe);
            foreach (Type type in assembly.GetTypes())
            {
                RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (run != null && run.RunInstaller && typeof(Installer).IsAssignableFrom(type))
                {
                    Installer installer = (Installer)Activator.CreateInstance(type);
                    foreach (ServiceInstaller serviceInstaller in installer.Installers.OfType<ServiceInstaller>())
                    {
                        yield return serviceInstaller;
                    }
                }
            }
        }

        private static Dictionary<string, string> ReadStartModes()
        {
            Dictionary<string, string> modes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(sServicesFile))
            {
                foreach (string line in File.ReadAllLines(sServicesFile))
                {
                    string[] parts = line.Split('|');
                    if (parts.Length == 4)
                    {
                        modes[parts[0]] = parts[2];
                    }
                }
            }
            return modes;
        }

        private static void WriteStartModes()
        {
            lock (sServices)
            {
                File.WriteAllLines(sServicesFile, sServices.Values.Select(s => s.Name + "|" + s.DisplayName + "|" + s.StartMode + "|" + s.Path).ToArray());
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (StreamReader reader = new StreamReader(client.GetStream()))
            using (StreamWriter writer = new StreamWriter(client.GetStream()))
            {
                string[] request = (reader.ReadLine() ?? string.Empty).Split(new[] { ' ' }, 3);
                string answer;
                try
                {
                    answer = Execute(request);
                }
                catch (Exception ex)
                {
                    answer = "ERROR " + (ex is TargetInvocationException ? ex.InnerException : ex).Message.Replace('\n', ' ');
                }
                writer.WriteLine(answer);
            }
        }

        private static string Execute(string[] request)
        {
            if (request[0] == "list")
            {
                return string.Join("\n", sServices.Values.Select(s => string.Join("|", new[] { s.Name, s.DisplayName, s.Status,
                    s.CanStop.ToString(), s.CanPauseAndContinue.ToString(), s.StartMode, s.Path })).ToArray());
            }
            HostedService service;
            if (request.Length < 2 || !sServices.TryGetValue(request[1], out service))
            {
                return "ERROR no such service";
            }
            switch (request[0])
            {
                case "start": service.Start(); break;
                case "stop": service.Stop(); break;
                case "pause": service.Control("Paused", "OnPause"); break;
                case "continue": service.Control("Running", "OnContinue"); break;
                case "command": service.Command(int.Parse(request[2])); break;
                case "startmode":
                    service.StartMode = request[2];
                    WriteStartModes();
                    break;
                default: return "ERROR unknown request";
            }
            return "OK";
        }

        private sealed class HostedService
        {
            public readonly string Name;
            public readonly string DisplayName;
            public readonly string Path;
            public string StartMode;
            public string Status = "Stopped";
            public bool CanStop;
            public bool CanPauseAndContinue;
            private AppDomain mDomain;
            private ServiceRunner mRunner;
            private Thread mMain;

            public HostedService(string name, string displayName, string path)
            {
                Name = name;
                DisplayName = displayName;
                Path = path;
            }

            public void Start()
            {
                lock (this)
                {
                    if (Status != "Stopped")
                    {
                        throw new InvalidOperationException("the service is not stopped");
                    }
                    if (StartMode == "Disabled")
                    {
                        throw new InvalidOperationException("the service is disabled");
                    }
                    Status = "StartPending";
                    AppDomainSetup setup = new AppDomainSetup();
                    setup.ApplicationBase = System.IO.Path.GetDirectoryName(Path);
                    setup.ConfigurationFile = Path + ".config";
                    mDomain = AppDomain.CreateDomain(Name, null, setup);
                    mRunner = (ServiceRunner)mDomain.CreateInstanceFromAndUnwrap(typeof(ServiceRunner).Assembly.Location, typeof(ServiceRunner).FullName);
                    mRunner.Install(Name);
                    AppDomain domain = mDomain;
                    mMain = new Thread(() => domain.ExecuteAssembly(Path));
                    mMain.Start();
                    try
                    {
                        mRunner.WaitForRun();
                        CanStop = mRunner.CanStop;
                        CanPauseAndContinue = mRunner.CanPauseAndContinue;
                        mRunner.Invoke("OnStart", new object[] { new string[0] });
                        Status = "Running";
                    }
                    catch
                    {
                        Unload();
                        throw;
                    }
                }
            }

            public void Stop()
            {
                lock (this)
                {
                    if (Status == "Stopped" || !CanStop)
                    {
                        throw new InvalidOperationException("the service cannot stop now");
                    }
                    Status = "StopPending";
                    try
                    {
                        mRunner.Invoke("OnStop", new object[0]);
                    }
                    finally
                    {
                        Unload();
                    }
                }
            }

            public void Control(string status, string method)
            {
                lock (this)
                {
                    if (!CanPauseAndContinue || Status != (status == "Paused" ? "Running" : "Paused"))
                    {
                        throw new InvalidOperationException("the service cannot " + method.Substring(2).ToLowerInvariant() + " now");
                    }
                    Status = status == "Paused" ? "PausePending" : "ContinuePending";
                    mRunner.Invoke(method, new object[0]);
                    Status = status;
                }
            }

            public void Command(int command)
            {
                lock (this)
                {
                    if (Status != "Running")
                    {
                        throw new InvalidOperationException("the service is not running");
                    }
                    mRunner.Invoke("OnCustomCommand", new object[] { command });
                }
            }

            private void Unload()
            {
                mRunner.Release();
                mMain.Join();
                // Unloading the domain ends the service's code as a process exit would; the Join
                // first lets the service's Main finish whatever follows its ServiceBase.Run call.
                AppDomain.Unload(mDomain);
                mDomain = null;
                Status = "Stopped";
            }
        }
    }

    /// <summary>Lives in the service's application domain and drives its ServiceBase.</summary>
    public sealed class ServiceRunner : MarshalByRefObject
    {
        private readonly ManualResetEvent mRun = new ManualResetEvent(false);
        private readonly ManualResetEvent mRelease = new ManualResetEvent(false);
        private ServiceBase mService;
        private string mName;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>Takes the place of the control manager's end of ServiceBase.Run.</summary>
        public void Install(string name)
        {
            mName = name;
            FieldInfo field = typeof(ServiceBase).GetField("RunService", BindingFlags.Static | BindingFlags.NonPublic);
            field.SetValue(null, Delegate.CreateDelegate(field.FieldType, this, typeof(ServiceRunner).GetMethod("Run")));
        }

        public void Run(ServiceBase[] services)
        {
            // Only the service with the requested name is taken from the array that Main passes.
            // The others are not run in this domain, whereas ServiceBase.Run serves all of them in
            // one process.
            mService = services.First(s => string.Equals(s.ServiceName, mName, StringComparison.OrdinalIgnoreCase));
            mRun.Set();
            // Like the real ServiceBase.Run, this call does not return while the service is up;
            // Release, called on stop or on a failed start, lets Main go on.
            mRelease.WaitOne();
        }

        public void WaitForRun()
        {
            mRun.WaitOne();
        }

        public bool CanStop
        {
            get { return mService.CanStop; }
        }

        public bool CanPauseAndContinue
        {
            get { return mService.CanPauseAndContinue; }
        }

        public void Invoke(string method, object[] arguments)
        {
            typeof(ServiceBase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mService, arguments);
        }

        public void Release()
        {
            mRelease.Set();
        }
    }
}
