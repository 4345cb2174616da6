using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace NorleTor.Device.Tests
{
    /// <summary>
    /// All device tests share the device's statics (UI thread, screen, audio log, the app's static fields): one collection, one at a time.
    /// </summary>
    [CollectionDefinition("Device", DisableParallelization = true)]
    public sealed class DeviceCollection : ICollectionFixture<ScenarioServer>
    {
    }

    /// <summary>
    /// The scenario download server: a static file server on 127.0.0.1 over stubs/ScenarioServer (copied to the test output).
    /// Sets the app's download address before any phone starts (the app reads it once, in a static field).
    /// </summary>
    public sealed class ScenarioServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public ScenarioServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            Environment.SetEnvironmentVariable("NORLETOR_DOWNLOAD_URL_PREFIX", prefix);
            string root = Path.Combine(AppContext.BaseDirectory, "ScenarioServer");
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    string file = Path.Combine(root, Path.GetFileName(context.Request.Url.LocalPath));
                    if (File.Exists(file))
                    {
                        byte[] body = File.ReadAllBytes(file);
                        context.Response.ContentLength64 = body.Length;
                        await context.Response.OutputStream.WriteAsync(body);
                    }
                    else { context.Response.StatusCode = 404; }
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// A phone started on a fresh data folder, turned off and removed at the end of the test.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory("norletor-device-").FullName;

        public Phone()
        {
            Device = DevicePhone.Start(dir);
        }

        public DevicePhone Device { get; private set; }

        /// <summary>The app's data folder (AppDataDirectory).</summary>
        public string Files
        {
            get { return Path.Combine(dir, "files"); }
        }

        /// <summary>
        /// Runs one command; with <paramref name="until"/>, lets time pass (at most 10 s) until the output shows it.
        /// </summary>
        public string Do(string command, string until = null)
        {
            string output = Device.Execute(command);
            var clock = Stopwatch.StartNew();
            while (until != null && !output.Contains(until) && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                output += "\n" + Device.Execute("wait 100");
            }
            return output;
        }

        /// <summary>
        /// Turns the phone off and on again on the same data folder.
        /// </summary>
        public void Restart()
        {
            Device.PowerOff();
            Device = DevicePhone.Start(dir);
        }

        public string Read(string file)
        {
            return File.ReadAllText(Path.Combine(Files, file));
        }

        public void Dispose()
        {
            Device.PowerOff();
            Directory.Delete(dir, true);
        }
    }
}
