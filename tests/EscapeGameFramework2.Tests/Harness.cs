/*
 * Builds a GameManager the way the app does. The scenario and hint XML come from the Scenario
 * folder beside the test binaries, the scenario's two lab placeholders are filled with each test's
 * XML, and every status value becomes an image entry of that name. Every manager event is written
 * to Log as a short string. The class is also the manager's audio player, so BGM and SE calls land
 * in the same Log, in order. Read and Snapshot turn entity state into strings that tests compare.
 */
using Android.Device;
using EscapeGameFrameWork2;
using EscapeGameFrameWork2.Entity;
using EscapeGameFrameWork2.Event;
using EscapeGameFrameWork2.Hint;
using EscapeGameFrameWork2.Resource;
using EscapeGameFrameWork2.Scenario;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace EscapeGameFramework2.Tests
{
    /// <summary>
    /// The test scenario loaded as the app loads it, its GameManager reset as the app does, and a record of what the
    /// manager told the app (its events, in order) and the audio player (its calls, as the fake player here).
    /// </summary>
    internal sealed class Harness : IGameAudioPlayer
    {
        /// <summary>
        /// Entries look like se:Click, acquired:Key:True or L:Room1. The log is cleared after the
        /// constructor's reset, so tests see only their own events.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        public readonly GameManager G;
        /// <summary>
        /// Name of the active entity from the last ActiveEntityUpdated; the constructor's reset
        /// sets it first.
        /// </summary>
        public string Active;

        static Harness()
        {
            // Runs once per test run and makes a new temp folder the app data folder, so files
            // from earlier runs are never seen; tests within one run share it.
            DeviceStorage.AppDataDirectory = Path.Combine(Directory.CreateTempSubdirectory("egf2-tests-").FullName, "files");
            DeviceStorage.Install();
            UiThread.Install();
        }

        /// <param name="lab0">conditions/executors XML put into the click area at (950, 50)</param>
        /// <param name="lab1">the same for (950, 150)</param>
        public Harness(string lab0 = "", string lab1 = "")
        {
            // The placeholders are XML comments, so with empty labs the scenario loads as if they
            // were absent.
            string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenario", "GameScenario.xml"))
                .Replace("<!--LAB0-->", lab0).Replace("<!--LAB1-->", lab1);
            GameScenario scenario = (GameScenario)new XmlSerializer(typeof(GameScenario)).Deserialize(new StringReader(xml));
            List<GameHintParam> hints;
            using (var reader = new StreamReader(Path.Combine(AppContext.BaseDirectory, "Scenario", "GameHint.xml")))
            {
                hints = (List<GameHintParam>)new XmlSerializer(typeof(List<GameHintParam>)).Deserialize(reader);
            }
            // Each distinct text of any Value element becomes a resource named after it, so every
            // status value finds an image entry. Distinct keeps ToDictionary from failing on
            // repeated values.
            var images = XDocument.Parse(xml).Descendants("Value").Select(v => v.Value).Distinct()
                .ToDictionary(v => v, v => new GameResourceParam() { Name = v });

            G = new GameManager("ja", scenario, images, this, hints);
            // Handlers are attached before the reset, so the reset's events set Active; Log.Clear
            // then drops everything else the reset logged.
            G.ActiveEntityUpdated += (s, e) => Active = e.Name;
            G.LocationStatusUpdated += (s, e) => Log.Add("L:" + e.Name);
            G.ItemStatusUpdated += (s, e) => Log.Add("I:" + e.Name);
            G.ItemAcquired += (s, e) => Log.Add($"acquired:{e.Name}:{e.IsAcquired}");
            G.ItemSelected += (s, e) => Log.Add("selected:" + e.Name);
            G.ItemPickuped += (s, e) => Log.Add("pickuped:" + e.Name);
            G.ItemConsumed += (s, e) => Log.Add($"consumed:{e.Name}:{e.Count}");
            G.MessageUpdated += (s, e) => Log.Add("msg:" + e.Message);
            G.TimerStartBefore += (s, e) => Log.Add("timer:" + e.Name);
            G.TimerCompleted += (s, e) => Log.Add("timerDone:" + e.Name);
            G.DataSaveCompleted += (s, e) => Log.Add("save:" + e.Result);
            G.DataSaveFailed += (s, e) => Log.Add("save:" + e.Result);
            G.DataLoadCompleted += (s, e) => Log.Add("load:" + e.Result);
            G.DataLoadFailed += (s, e) => Log.Add("load:" + e.Result);
            G.Started += (s, e) => Log.Add("start:" + e.NewStartLocationName);
            G.Ended += (s, e) => Log.Add("end");
            G.OnResetRequired();
            Log.Clear();
        }

        /// <summary>Builds the harness on the UI thread and runs the test body there.</summary>
        public static void Run(Action<Harness> body, string lab0 = "", string lab1 = "")
        {
            // Both building the harness and the test body run inside one UiThread.Invoke call.
            UiThread.Invoke(() => body(new Harness(lab0, lab1)));
        }

        /// <summary>"Class Param; Class Param" as an ExecutorList.</summary>
        public static string Ex(string spec)
        {
            // Each ';'-separated part splits at its first space into class and parameter.
            // "GameSePlayer Click" gives Class="GameSePlayer" Parameter="Click", and
            // "GameEndEventNotifier" gives an empty Parameter.
            return "<ExecutorList>" + string.Concat(spec.Split(';').Select(x => x.Trim().Split(' ', 2))
                .Select(p => $"<Executor Class=\"{p[0]}\" Parameter=\"{(p.Length > 1 ? p[1] : "")}\"/>")) + "</ExecutorList>";
        }

        public void Click(double x, double y)
        {
            // Sends the point as a click on the active image, with the harness as sender.
            G.OnActiveImagePointAndClick(this, new GamePointAndClickEventArgs(new Point(x, y)));
        }

        /// <summary>
        /// "Entity:Status#slot,..." (no status: the base status; no slot: 0) as the slot values, "-" before a hidden status.
        /// </summary>
        public string Read(string paths)
        {
            return string.Join(",", paths.Split(',').Select(p =>
            {
                // "Room1:Dial#1" splits into Room1, Dial and 1, while "Key:" gives Key and an
                // empty status name, meaning the base status. A location of that name is looked up
                // before an item.
                string[] parts = p.Split(':', '#');
                GameEntityBase entity = G.LocationList.TryGetValue(parts[0], out GameLocation l) ? l : G.ItemList[parts[0]];
                GameStatus status = parts[1] == "" ? entity.BaseStatus : entity.LayerStatusList[parts[1]];
                // A hidden status reads with a leading '-', as in -lamp_off.
                return (status.IsVisible ? "" : "-") + status.GetCurrentValue(parts.Length > 2 ? int.Parse(parts[2]) : 0);
            }));
        }

        /// <summary>Everything a save holds, read from the entities, plus the current location.</summary>
        public string Snapshot()
        {
            // Covers every status the tests change, then each item's acquired flag, index and
            // consume count, then the current hint and active entity. Save and load tests can then
            // compare whole states as one string.
            return Read("Room1:,Room1:Door,Room1:Lamp,Room1:Dial,Room1:Dial#1,Room2:,Room2:Door,Key:,Key:Tag,Box:,Box:Tag") + ";"
                + string.Join(",", G.ItemList.Values.Select(i => $"{i.Name}:{i.IsAcquired}:{i.AcquiredIndex}:{i.ConsumeCount}"))
                + ";" + G.HintName + ";" + Active;
        }

        /// <summary>
        /// The volume and mute properties only hold what is set; maximum, minimum and default are
        /// fixed at 1, 0 and 0.5.
        /// </summary>
        public bool IsBgmMuted { get; set; }
        public bool IsSeMuted { get; set; }
        public double BgmVolume { get; set; }
        public double SeVolume { get; set; }
        public double MaxVolume => 1;
        public double MinVolume => 0;
        public double DefaultVolume => 0.5;
        public void Initialize() { }
        public void Dispose() { }
        public void PrepareBgmResource(string baseUri, GameResourceParam resourceParam) { }
        public void PrepareSeResource(string baseUri, GameResourceParam resourceParam) { }
        /// <summary>
        /// Only playback calls are logged, as bgm:play, bgm:stop, or se: followed by the sound
        /// name.
        /// </summary>
        public void PlayBgm() { Log.Add("bgm:play"); }
        public void StopBgm() { Log.Add("bgm:stop"); }
        public void PlaySe(string name) { Log.Add("se:" + name); }
    }
}
