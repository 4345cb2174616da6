using Android.Device;
using Android.Runtime;
using NorleTor.Views;
using System.Xml.Serialization;
using Xunit;

namespace NorleTor.Tests
{
    /// <summary>
    /// Tests that use the device's static state (UI thread, app data folder, the app's static data) run one at a time.
    /// </summary>
    [CollectionDefinition("Device", DisableParallelization = true)]
    public sealed class DeviceCollection
    {
    }

    /// <summary>
    /// Each test gets an empty app data folder; packaged assets come from the test output folder.
    /// Subclasses go into the "Device" collection (xunit does not inherit the attribute).
    /// </summary>
    public abstract class DeviceTest : IDisposable
    {
        protected readonly string Files;

        protected DeviceTest()
        {
            Files = Path.Combine(Directory.CreateTempSubdirectory("norletor-tests-").FullName, "files");
            DeviceStorage.AppDataDirectory = Files;
            DeviceStorage.AppPackageDirectory = AppContext.BaseDirectory;
            UiThread.Install();
            DeviceStorage.Install();
            DeviceEssentials.Install();
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(Files), true);
        }

        /// <summary>
        /// Starts the app as the device does (MainApplication, then MainActivity) and returns the launch page.
        /// </summary>
        protected static LaunchPage Launch()
        {
            new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
            Activity = new MainActivity();
            Activity.Launch();
            return UiThread.Invoke(() => (LaunchPage)((NavigationPage)Activity.Window.Page).RootPage);
        }

        protected static MainActivity Activity { get; private set; }

        protected void Write<T>(string fileName, T data)
        {
            using var writer = new StreamWriter(Path.Combine(Files, fileName));
            new XmlSerializer(typeof(T)).Serialize(writer, data);
        }
    }
}
