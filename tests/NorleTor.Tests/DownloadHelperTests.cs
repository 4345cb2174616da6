/*
 * Runs DownloadHelper's task against a local HTTP server and checks the byte count, the unpacked
 * files, the progress reports and what is left on disk. The static constructor starts the server
 * once for the class and sets the download prefix before any DownloadProgressPageModel is used.
 * The first test goes through App.CreateDownloadProgressPageModel after Launch. The theory builds
 * its entry by hand so it can point at a missing, cut or wrongly protected zip, or mark the entry
 * preset.
 */
using NorleTor.Helpler;
using NorleTor.Models;
using NorleTor.ViewModels;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace NorleTor.Tests
{
    [Collection("Device")]
    public class DownloadHelperTests : DeviceTest
    {
        /// <summary>
        /// Serves the test output's ScenarioServer folder on a free local port, and points the app's download prefix at it
        /// (read once, when DownloadProgressPageModel is first used).
        /// </summary>
        static DownloadHelperTests()
        {
            // Port 0 lets the OS choose a free port. The probe is stopped so HttpListener can bind
            // the same number through the prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string prefix = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var http = new HttpListener();
            http.Prefixes.Add(prefix);
            http.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext c = await http.GetContextAsync();
                    // Only the file name of the request path is kept, so any directories in the
                    // request are dropped.
                    string path = Path.Combine(AppContext.BaseDirectory, "ScenarioServer", Path.GetFileName(c.Request.Url.AbsolutePath));
                    if (path.EndsWith("cut.zip"))
                    {
                        // the connection breaks off in the middle of the download
                        c.Response.ContentLength64 = 100000;
                        // The header promises 100000 bytes but only 10000 zero bytes go out before
                        // Abort, so the client receives a short body.
                        c.Response.OutputStream.Write(new byte[10000]);
                        c.Response.Abort();
                        continue;
                    }
                    if (File.Exists(path))
                    {
                        byte[] body = File.ReadAllBytes(path);
                        c.Response.ContentLength64 = body.Length;
                        c.Response.OutputStream.Write(body);
                    }
                    else { c.Response.StatusCode = 404; }
                    c.Response.Close();
                }
            });
            Environment.SetEnvironmentVariable("NORLETOR_DOWNLOAD_URL_PREFIX", prefix);
        }

        /// <summary>
        /// The reports are added at once, under a lock, rather than posted the way
        /// Progress&lt;T&gt; does, so the list is complete when the task returns even if reports
        /// come from several threads.
        /// </summary>
        private sealed class Reports : List<DownloadProgressReport>, IProgress<DownloadProgressReport>
        {
            public void Report(DownloadProgressReport value)
            {
                lock (this) { Add(value); }
            }
        }

        [Fact]
        public void Downloads_and_unzips_the_password_zip_into_app_data()
        {
            Launch();
            var reports = new Reports();

            // GetResult blocks until download and unzip finish and returns the number of bytes
            // read.
            long read = DownloadHelper.CreateDownloadTask(App.CreateDownloadProgressPageModel("001"), reports).GetAwaiter().GetResult();

            Assert.Equal(new FileInfo(Path.Combine(AppContext.BaseDirectory, "ScenarioServer", "001.zip")).Length, read);
            Assert.True(File.Exists(Path.Combine(Files, "001", "GameScenario.xml")));
            Assert.False(File.Exists(Path.Combine(Files, "tmp.zip")));
            int unzip = reports.FindIndex(r => r.Task == DownloadTaskType.UNZIP);
            // The unzip index must be found and at least 1, so at least one download report comes
            // first; earlier reports stay below 1, and from the first UNZIP report on, every
            // report is UNZIP.
            Assert.InRange(unzip, 1, reports.Count - 1);
            Assert.All(reports.Take(unzip), r => Assert.InRange(r.TaskPercentComplete, 0.0, 0.9999));
            Assert.All(reports.Skip(unzip), r => Assert.Equal(DownloadTaskType.UNZIP, r.Task));
            Assert.Equal(1.0, reports.Last().TaskPercentComplete);
        }

        /// <summary>
        /// Rows: a file the server answers with 404, a wrong password, a body cut short, and a
        /// preset entry with a valid zip.
        /// </summary>
        [Theory]
        [InlineData("missing.zip", "norletor001", false)]
        [InlineData("001.zip", "wrong", false)]
        [InlineData("cut.zip", "norletor001", false)]
        [InlineData("001.zip", "norletor001", true)]
        public void Failure_or_preset_returns_minus_one_and_a_failed_download_deletes_the_folder(string zip, string password, bool preset)
        {
            // A folder holding an old file shows whether a failure removes the whole folder; the
            // preset row must leave it.
            string folder = Directory.CreateDirectory(Path.Combine(Files, "001")).FullName;
            File.WriteAllText(Path.Combine(folder, "old.txt"), "");
            var entry = new ScenarioEntryModel { No = "001", IsPreset = preset, StorageBaseUri = "001", ZipFilename = zip, ZipPassword = password };

            // No progress reporter is passed, so the task has to run without one.
            long read = DownloadHelper.CreateDownloadTask(new DownloadProgressPageModel(entry, new OperationModel()), null).GetAwaiter().GetResult();

            Assert.Equal(-1, read);
            Assert.Equal(preset, Directory.Exists(folder));
            Assert.False(File.Exists(Path.Combine(Files, "tmp.zip")));
            // and the temp file is closed (no open handle left to it, deleted or not)
            Assert.DoesNotContain(Directory.GetFiles("/proc/self/fd").Select(fd =>
            {
                // A descriptor can close between listing and reading its link, so an IOException
                // gives null and is skipped.
                try { return new FileInfo(fd).LinkTarget; } catch (IOException) { return null; }
            }), target => target != null && target.StartsWith(Path.Combine(Files, "tmp.zip")));
        }
    }
}
