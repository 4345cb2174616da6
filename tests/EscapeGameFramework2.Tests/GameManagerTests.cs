/*
 * Checks GameManager's rules one job at a time. Each test goes through Harness.Run, so it runs on
 * the UI thread. It drives the manager with clicks on the active image and direct handler calls,
 * then checks the result through Read, Snapshot and the event log. When a test needs a scripted
 * reaction, it passes executor XML built by Ex into the click areas at (950, 50) and (950, 150);
 * the scenario itself stays fixed. Some points recur: (120, 120) opens Room1's door, (450, 150)
 * takes the key and (650, 150) uses the selected key.
 */
using Android.Device;
using Xunit;
using static EscapeGameFramework2.Tests.Harness;

namespace EscapeGameFramework2.Tests
{
    /// <summary>
    /// The engine's jobs, each through a GameManager built from the test scenario. One collection: the device
    /// (UI thread, app data folder) is shared.
    /// </summary>
    [Collection("Device")]
    public class GameManagerTests
    {
        /// <summary>
        /// Builds a changed game first, so the reset has something to undo: door opened, the lab
        /// run (closing hint h1 and showing the lamp), key taken, then a move up.
        /// </summary>
        [Fact]
        public void Reset_PutsPlayerAtStartWithScenarioState()
        {
            Run(h =>
            {
                Assert.Equal("Room1", h.Active);
                Assert.Equal("room1", h.G.ActiveBaseStatusImageInfo.Name);
                Assert.Equal(new[] { "door_closed" }, h.G.ActiveLayerStatusImageInfoArray.Select(r => r.Name));
                h.Click(120, 120);
                h.Click(950, 50);
                h.Click(450, 150);
                // Taking the key makes Key the active entity, so a null pickup puts Room1 back
                // before the move up.
                h.G.OnItemPickupRequired(null);
                h.G.OnUpMoveRequired();
                Assert.Equal("Room2", h.Active);

                h.G.OnResetRequired();

                Assert.Equal("Room1", h.Active);
                // The door is closed and the lamp hidden again, so the lab's Visible change is
                // undone along with the door.
                Assert.Equal("door_closed,-lamp_off", h.Read("Room1:Door,Room1:Lamp"));
                Assert.False(h.G.IsItemAcquired("Key"));
                // There is one -1 per item in the scenario, Key and Box, so neither keeps an
                // acquisition index.
                Assert.Equal(new[] { -1, -1 }, h.G.ItemList.Values.Select(i => i.AcquiredIndex));
                Assert.Null(h.G.CurrentSelectedItemName);
                // h1 is current again although the lab closed it, so a reset also reopens closed
                // hints.
                Assert.Equal("h1", h.G.HintName);
                Assert.Null(h.G.Message);
            }, Ex("GameHintCloser h1; GameLocationLayerStatusChanger Room1|Lamp|0|Visible"));
        }

        [Theory]
        [InlineData("Up", "Room2")]
        [InlineData("Down", "Room3")]
        [InlineData("Left", "Room4")]
        [InlineData("Right", "Room5")]
        public void Move_RunsOnlyWhileItsConditionHolds(string direction, string target)
        {
            Run(h =>
            {
                // The arrow flag and the move handler are picked from the same direction. Down is
                // checked through the center flag, the one Room1 raises once its door is open.
                Func<bool> arrow = direction switch
                {
                    "Up" => () => h.G.IsUpMovable,
                    "Down" => () => h.G.IsDownMovableCenter,
                    "Left" => () => h.G.IsLeftMovable,
                    _ => () => h.G.IsRightMovable,
                };
                System.Action move = direction switch
                {
                    "Up" => h.G.OnUpMoveRequired,
                    "Down" => h.G.OnDownMoveRequired,
                    "Left" => h.G.OnLeftMoveRequired,
                    _ => h.G.OnRightMoveRequired,
                };
                // With the door closed this direction's arrow is off, and calling the move handler
                // anyway must leave the player in Room1.
                Assert.False(arrow());
                move();
                Assert.Equal("Room1", h.Active);

                // Opening the door turns the arrow on; the same click serves all four directions.
                h.Click(120, 120);
                Assert.True(arrow());
                move();
                Assert.Equal(target, h.Active);
            });
        }

        [Theory]
        [InlineData("Room2", true, false, false)]
        [InlineData("Room3", false, true, false)]
        [InlineData("Room4", false, false, true)]
        [InlineData("Room5", false, true, false)]
        public void DownArrow_TakesTheLocationsAlignment(string room, bool start, bool center, bool end)
        {
            Run(h =>
            {
                // Each row expects exactly one of the three down flags set; Room5 shares Room3's
                // center alignment.
                h.G.UpdateCurrentLocation(room);
                Assert.Equal((start, center, end), (h.G.IsDownMovableStart, h.G.IsDownMovableCenter, h.G.IsDownMovableEnd));
            });
        }

        [Theory]
        [InlineData(120, 120, "door_open")]
        [InlineData(200, 200, "door_closed")]
        [InlineData(50, 50, "door_closed")]
        public void PolygonClick_FiresInsideInButNotInsideEx(double x, double y, string door)
        {
            Run(h =>
            {
                // Only (120, 120) is expected to open the door; the other two points must leave it
                // closed.
                h.Click(x, y);
                Assert.Equal(door, h.Read("Room1:Door"));
            });
        }

        [Fact]
        public void Item_AcquireSelectPickupCloseConsume()
        {
            Run(h =>
            {
                // The log order is checked as a whole: the sound first, then acquire, select and
                // pickup, and the message last.
                h.Click(450, 150);
                Assert.Equal(new[] { "se:ItemAcquire", "acquired:Key:True", "selected:Key", "pickuped:Key", "msg:鍵を手に入れた。" }, h.Log);
                // Taking the key also picks it up, so the active entity becomes the item Key
                // itself.
                Assert.Equal(("Key", true, "鍵"), (h.Active, h.G.IsItemPickuped, h.G.CurrentSelectedItemDisplayName));

                // With Key active, clicks go to the item's own areas: (10, 10) turns its base
                // status to key_back, while its default image stays key.
                h.Click(10, 10);
                Assert.Equal("key_back", h.G.ActiveBaseStatusImageInfo.Name);
                Assert.Equal("key", h.G.GetItemBaseStatusDefaultImageInfo("Key").Name);

                h.Log.Clear();
                // A null pickup ends the pickup view: Room1 is active again, the log gets an empty
                // pickuped: line, and Key's base status reads key again.
                h.G.OnItemPickupRequired(null);
                Assert.Equal(("Room1", false, "key"), (h.Active, h.G.IsItemPickuped, h.Read("Key:")));
                // Selecting null and then Key gives an empty and a named selected: line. Using the
                // key at (650, 150) clears the selection before it reports count 0.
                h.G.OnItemSelectRequired(null);
                h.G.OnItemSelectRequired("Key");
                h.Click(650, 150);
                Assert.Equal(new[] { "pickuped:", "selected:", "selected:Key", "selected:", "consumed:Key:0" }, h.Log);
                // --- is the display name when no item is selected.
                Assert.Equal("---", h.G.CurrentSelectedItemDisplayName);

                h.Log.Clear();
                // Box arrives with no message line and is listed ahead of Key, which was taken
                // earlier and has since been consumed.
                h.Click(950, 50);
                Assert.Equal(new[] { "se:ItemAcquire", "acquired:Box:True", "selected:Box", "pickuped:Box" }, h.Log);
                Assert.Equal(new[] { "Box", "Key" }, h.G.ItemNameArrayOrderByAcquiredIndex);
            }, Ex("GameItemAcquirerNoMsg Box"));
        }

        /// <summary>
        /// Each row puts its executor list into the lab and fires it with one click. It then reads
        /// the given paths and compares the L: (location) and I: (item) events in order. Read
        /// together, the rows expect exchangers and copiers to move only values. Door (visible
        /// door_closed) and Lamp (hidden lamp_off) trade values but keep their visibility, giving
        /// lamp_off,-door_closed. A copy reports only its target entity. The Dial reset row expects
        /// slot 0 empty and slot 1 at b, the value the Dial condition row finds before any change.
        /// </summary>
        [Theory]
        [InlineData("GameLocationBaseStatusChanger Room1|Rewind", "Room1:", "room1_red", "L:Room1")]
        [InlineData("GameLocationBaseStatusChanger Room1|Forward|4", "Room1:", "room1_dark", "L:Room1")]
        [InlineData("GameLocationBaseStatusChanger Room1|Direct|room1_red", "Room1:", "room1_red", "L:Room1")]
        [InlineData("GameLocationBaseStatusExchanger Room1|Room2", "Room1:,Room2:", "room2,room1", "L:Room1 L:Room2")]
        [InlineData("GameLocationLayerStatusChanger Room1|Dial|1|Direct|a", "Room1:Dial,Room1:Dial#1", ",a", "L:Room1")]
        [InlineData("GameLocationLayerStatusChanger Room1|Door|0|Room1|Lamp|0|Forward", "Room1:Door,Room1:Lamp", "door_open,-lamp_on", "L:Room1")]
        [InlineData("GameLocationLayerStatusChanger Room1|Lamp|0|Visible", "Room1:Lamp", "lamp_off", "L:Room1")]
        [InlineData("GameLocationLayerStatusChanger Room1|Door|0|Invisible", "Room1:Door", "-door_closed", "L:Room1")]
        [InlineData("GameLocationLayerStatusChanger Room1|Dial|0|Forward; GameLocationLayerStatusChanger Room1|Dial|1|Forward; GameLocationLayerStatusChanger Room1|Dial|0|Reset",
            "Room1:Dial,Room1:Dial#1", ",b", "L:Room1 L:Room1 L:Room1")]
        [InlineData("GameLocationLayerStatusExchanger Room1|Door|0|Room1|Lamp|0", "Room1:Door,Room1:Lamp", "lamp_off,-door_closed", "L:Room1")]
        [InlineData("GameLocationLayerStatusCopier Room1|Lamp|0|Room2|Door|0", "Room1:Lamp,Room2:Door", "-lamp_off,lamp_off", "L:Room2")]
        [InlineData("GameItemBaseStatusChanger Key|Forward", "Key:", "key_back", "I:Key")]
        [InlineData("GameItemBaseStatusExchanger Key|Box", "Key:,Box:", "box,key", "I:Key I:Box")]
        [InlineData("GameItemLayerStatusChanger Key|Tag|0|Visible", "Key:Tag", "tag_red", "I:Key")]
        [InlineData("GameItemLayerStatusExchanger Key|Tag|0|Box|Tag|0", "Key:Tag,Box:Tag", "-tag_blue,tag_red", "I:Key I:Box")]
        [InlineData("GameItemLayerStatusCopier Box|Tag|0|Key|Tag|0", "Key:Tag,Box:Tag", "-tag_blue,tag_blue", "I:Key")]
        public void StatusExecutor_ChangesStatusAndReportsEntity(string executors, string paths, string values, string events)
        {
            Run(h =>
            {
                h.Click(950, 50);
                Assert.Equal(values, h.Read(paths));
                // Only L: and I: entries are compared, so sounds or messages from the same click
                // do not matter here.
                Assert.Equal(events, string.Join(" ", h.Log.Where(s => s.StartsWith("L:") || s.StartsWith("I:"))));
            }, Ex(executors));
        }

        /// <summary>
        /// Each flag is checked against Key after the setup. A negated flag fires exactly where its
        /// positive form does not, and DontMind fires with no setup at all.
        /// </summary>
        [Theory]
        [InlineData("IsAcquired", "", false)]
        [InlineData("IsAcquired", "A", true)]
        [InlineData("IsNotAcquired", "", true)]
        [InlineData("IsNotAcquired", "A", false)]
        [InlineData("IsSelected", "A", false)]
        [InlineData("IsSelected", "AS", true)]
        [InlineData("IsNotSelected", "AS", false)]
        [InlineData("IsNotSelected", "A", true)]
        [InlineData("IsAllConsumed", "A", false)]
        [InlineData("IsAllConsumed", "AC", true)]
        [InlineData("IsNotAllConsumed", "AC", false)]
        [InlineData("IsNotAllConsumed", "A", true)]
        [InlineData("DontMind", "", true)]
        public void ItemFlagCondition_DecidesWhetherActionFires(string flag, string setup, bool fires)
        {
            // The condition has a Name and a Flag but no Status, so only the flag decides.
            AssertFires($"<ItemConditionList><Condition Name='Key' Flag='{flag}'/></ItemConditionList>", setup, fires);
        }

        /// <summary>
        /// A Status without a Name checks the base status, and Index picks the slot, so Dial slot 1
        /// holding b passes with no setup. Every Status in a condition must hold: with the door
        /// open but the base still room1, the room1_dark check fails the whole condition. An item
        /// condition needs both its flag and its status, so an acquired key still showing key
        /// fails.
        /// </summary>
        [Theory]
        [InlineData("<LocationConditionList><Condition Name='Room1'><Status Name='Door' Index='0' Value='door_open'/></Condition></LocationConditionList>", "", false)]
        [InlineData("<LocationConditionList><Condition Name='Room1'><Status Name='Door' Index='0' Value='door_open'/></Condition></LocationConditionList>", "O", true)]
        [InlineData("<LocationConditionList><Condition Name='Room1'><Status Index='0' Value='room1'/></Condition></LocationConditionList>", "", true)]
        [InlineData("<LocationConditionList><Condition Name='Room1'><Status Name='Dial' Index='1' Value='b'/></Condition></LocationConditionList>", "", true)]
        [InlineData("<LocationConditionList><Condition Name='Room1'><Status Name='Door' Index='0' Value='door_open'/><Status Index='0' Value='room1_dark'/></Condition></LocationConditionList>", "O", false)]
        [InlineData("<ItemConditionList><Condition Name='Key' Flag='IsAcquired'><Status Index='0' Value='key_back'/></Condition></ItemConditionList>", "A", false)]
        public void StatusCondition_DecidesWhetherActionFires(string conditions, string setup, bool fires)
        {
            AssertFires(conditions, setup, fires);
        }

        /// <summary>setup: A acquire Key, S select it, C consume it, O open Room1's door; then click the lab.</summary>
        private static void AssertFires(string conditions, string setup, bool fires)
        {
            // The conditions come before the executor list in the lab. Setup runs in a fixed order
            // (open, acquire, select, consume), so select and consume act on a key already
            // acquired.
            Run(h =>
            {
                if (setup.Contains('O')) { h.Click(120, 120); }
                if (setup.Contains('A')) { h.G.SetItemAcquired("Key", true); }
                if (setup.Contains('S')) { h.G.SelectItem("Key"); }
                if (setup.Contains('C')) { h.G.ConsumeItem("Key"); }
                h.Click(950, 50);
                // The message becomes fired only through the lab's own executor, so it shows
                // whether the conditions let the list run.
                Assert.Equal(fires, h.G.Message == "fired");
            }, conditions + Ex("GameMessageSetter fired"));
        }

        /// <summary>
        /// Each row expects exactly one log entry from one lab click. The pipe in a message
        /// parameter becomes a line break, and Unconsume on Box reports a count of 3.
        /// </summary>
        [Theory]
        [InlineData("GameMessageSetter line1|line2", "msg:line1\nline2")]
        [InlineData("GameBgmPlayer Play", "bgm:play")]
        [InlineData("GameBgmPlayer Stop", "bgm:stop")]
        [InlineData("GameSePlayer Click", "se:Click")]
        [InlineData("GameStartEventNotifier Room2", "start:Room2")]
        [InlineData("GameEndEventNotifier", "end")]
        [InlineData("GameItemHandler Box|Unconsume", "consumed:Box:3")]
        public void Executor_TellsAppOrAudioPlayer(string executor, string expected)
        {
            Run(h =>
            {
                h.Click(950, 50);
                Assert.Equal(new[] { expected }, h.Log);
            }, Ex(executor));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Timer_CompletesOnUiThreadAndLimitsOperationOnlyWhenAsked(bool limit)
        {
            // The harness is built inside Invoke and handed out, because the timer completes
            // later. The test must pump the UI thread with RunUntil between the two Invoke calls.
            Harness h = UiThread.Invoke(() =>
            {
                // Timer T1 runs 50 ms, and the third parameter decides whether it limits operation
                // meanwhile.
                Harness g = new Harness(Ex($"GameTimerStarter T1|50|{limit}"));
                g.Click(950, 50);
                // While a limiting timer runs, IsBusy is set and the door click is ignored;
                // without the limit the door opens at once.
                Assert.Equal(limit, g.G.IsBusy);
                g.Click(120, 120);
                Assert.Equal(limit ? "door_closed" : "door_open", g.Read("Room1:Door"));
                return g;
            });
            // Processes UI work until timerDone:T1 is logged, and fails if that takes over 5 s.
            Assert.True(UiThread.RunUntil(() => h.Log.Contains("timerDone:T1"), TimeSpan.FromSeconds(5)));
            UiThread.Invoke(() =>
            {
                // Location events are left out. The rest must be the timer start, its message and
                // its completion, in that order, and the busy state must be over.
                Assert.Equal(new[] { "timer:T1", "msg:time up", "timerDone:T1" }, h.Log.Where(s => !s.StartsWith("L:")));
                Assert.False(h.G.IsBusy);
            });
        }

        [Fact]
        public void Hint_CurrentIsFirstNotClosed()
        {
            // Lab1 closes h2 while h1 is still open, so h1 stays current. Once lab0 closes h1, the
            // first open hint is h3, as h2 is already closed.
            Run(h =>
            {
                Assert.Equal(("h1", "Open the door."), (h.G.HintName, h.G.HintMessage));
                h.Click(950, 150);
                Assert.Equal("h1", h.G.HintName);
                h.Click(950, 50);
                Assert.Equal(("h3", "Use the key."), (h.G.HintName, h.G.HintMessage));
            }, Ex("GameHintCloser h1"), Ex("GameHintCloser h2"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("secret")]
        public void SaveAndLoad_RestoreTheSavedGame(string key)
        {
            Run(h =>
            {
                // Builds a state that touches every part of Snapshot: door open, lab run (hint
                // closed, lamp shown, dial slot 1 forward, Box tag hidden), key taken, put back,
                // used, then a move up.
                h.Click(120, 120);
                h.Click(950, 50);
                h.Click(450, 150);
                h.G.OnItemPickupRequired(null);
                h.Click(650, 150);
                h.G.OnUpMoveRequired();
                string saved = h.Snapshot();
                h.G.SavePlayingData("save.dat", key);
                h.G.OnResetRequired();
                // The reset must change the snapshot; otherwise the equality after loading would
                // prove nothing.
                Assert.NotEqual(saved, h.Snapshot());

                h.G.LoadPlayingData("save.dat", key);

                Assert.Equal(saved, h.Snapshot());
                Assert.Equal(new[] { "save:SUCCESS", "load:SUCCESS" }, h.Log.Where(s => s.StartsWith("save") || s.StartsWith("load")));
                // Without a key the file is plain XML containing GameWorldData; with a key that
                // text is not found in it.
                Assert.Equal(key == null, File.ReadAllText(Path.Combine(DeviceStorage.AppDataDirectory, "save.dat")).Contains("GameWorldData"));
            }, Ex("GameHintCloser h1; GameLocationLayerStatusChanger Room1|Lamp|0|Visible; GameLocationLayerStatusChanger Room1|Dial|1|Forward; GameItemLayerStatusChanger Box|Tag|0|Invisible"));
        }

        [Theory]
        [InlineData(null, null, "load:NotExist")]
        [InlineData("<GameWorldData><Curr", null, "load:FAILED")]
        [InlineData("<GameWorldData><Curr", "secret", "load:FAILED")]
        public void Load_MissingOrDamagedFile_RaisesLoadFailed(string content, string key, string expected)
        {
            Run(h =>
            {
                // The app data folder is shared by the whole run, so an old bad.dat is deleted
                // first. A null content row leaves no file at all.
                string path = Path.Combine(DeviceStorage.AppDataDirectory, "bad.dat");
                File.Delete(path);
                if (content != null) { File.WriteAllText(path, content); }
                // A missing file gives NotExist and a truncated one gives FAILED, with or without
                // a key; either way the manager is left not busy.
                h.G.LoadPlayingData("bad.dat", key);
                Assert.Equal(new[] { expected }, h.Log);
                Assert.False(h.G.IsBusy);
            });
        }

        /// <summary>
        /// A real save is edited so that it renames either the item Box or the current location
        /// Room1 to Gone, which the scenario lacks.
        /// </summary>
        [Theory]
        [InlineData("Name=\"Box\"", "Name=\"Gone\"")]
        [InlineData("<CurrentLocationName>Room1<", "<CurrentLocationName>Gone<")]
        public void Load_SaveNamingWhatTheScenarioLacks_FailsAndChangesNothing(string name, string unknown)
        {
            Run(h =>
            {
                // The save holds an open door and a shown lamp; the reset after it gives the state
                // a failed load must keep.
                h.Click(120, 120);
                h.G.SavePlayingData("old.dat", null);
                h.G.OnResetRequired();
                string before = h.Snapshot();
                string path = Path.Combine(DeviceStorage.AppDataDirectory, "old.dat");
                File.WriteAllText(path, File.ReadAllText(path).Replace(name, unknown));
                h.Log.Clear();

                h.G.LoadPlayingData("old.dat", null);

                // The whole snapshot must equal the one taken before the load, so nothing from the
                // partly read save may stay.
                Assert.Equal("load:FAILED", h.Log.Last());
                Assert.Equal(before, h.Snapshot());
            }, Ex("GameLocationLayerStatusChanger Room1|Lamp|0|Visible"));
        }

        [Fact]
        public void Save_IntoMissingFolder_RaisesSaveFailed()
        {
            Run(h =>
            {
                // no-such-folder does not exist in the fresh app data folder, so the write fails
                // and save:FAILED is the only event.
                h.G.SavePlayingData(Path.Combine("no-such-folder", "save.dat"), null);
                Assert.Equal(new[] { "save:FAILED" }, h.Log);
                Assert.False(h.G.IsBusy);
            });
        }
    }
}
