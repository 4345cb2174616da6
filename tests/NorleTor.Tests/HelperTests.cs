/*
 * Tests the weighted startup progress, the building and opening of resource uris, the per-scenario
 * record of referred hints and the shared audio player. StartupPrepareProgress is checked on plain
 * objects. The other classes touch the app data folder, embedded resources or the audio log, so
 * they derive from DeviceTest and run one at a time in the Device collection. GameAudioPlayer is
 * one shared instance, so its tests reset it in the constructor.
 */
using EscapeGameFrameWork2.Resource;
using NorleTor.Helper;
using Plugin.Maui.Audio;
using Xunit;

namespace NorleTor.Tests
{
    public class StartupPrepareProgressTests
    {
        /// <summary>
        /// PercentComplete is the weights of earlier terms plus the current weight times
        /// done/total. Row 1 gives 0.5 + 0.25·3/4 = 0.6875. In row 2, 0 of 0 adds nothing, giving
        /// 0.2. Row 3 gives 0.2 + 0.2 + 0.6·3/3 = 1.0, which is finished.
        /// </summary>
        [Theory]
        [InlineData(new[] { 0.5, 0.25, 0.25 }, 1, 3, 4, 0.6875, false)]
        [InlineData(new[] { 0.2, 0.2, 0.6 }, 1, 0, 0, 0.2, false)]
        [InlineData(new[] { 0.2, 0.2, 0.6 }, 2, 3, 3, 1.0, true)]
        public void Progress_adds_finished_terms_and_the_done_share_of_the_current_term(double[] weights, int term, int done, int total, double percent, bool finished)
        {
            var progress = new StartupPrepareProgress(weights.ToList(), term, done, total);

            // Compared to 12 decimal places, since the sums are floating point.
            Assert.Equal(percent, progress.PercentComplete, 12);
            Assert.Equal(finished, progress.IsFinished);
        }

        /// <summary>
        /// 0.5 + 0.4 is 0.9 rather than 1, and 2 done exceeds a total of 1.
        /// </summary>
        [Theory]
        [InlineData(new[] { 0.5, 0.4 }, 0, 1)]
        [InlineData(new[] { 0.5, 0.5 }, 2, 1)]
        public void Weights_not_adding_to_one_or_more_done_than_total_are_refused(double[] weights, int done, int total)
        {
            Assert.Throws<ArgumentException>(() => new StartupPrepareProgress(weights.ToList(), 0, done, total));
        }
    }

    [Collection("Device")]
    public class ResourceHelperTests : DeviceTest
    {
        /// <summary>
        /// FILE joins as a path, takes a backslash inside a part as a separator, and skips null and
        /// empty parts. EMBEDDED_RESOURCE joins with dots, adds no second dot after a part that
        /// already ends in one, and skips empty parts. Unknown gives null.
        /// </summary>
        [Theory]
        [InlineData(GameResourceFileAttribute.FILE, "a/b/c.wav", "a\\b", null, "", "c.wav")]
        [InlineData(GameResourceFileAttribute.EMBEDDED_RESOURCE, "NorleTor.Resources.Sounds.bgm.wav", "NorleTor.Resources", "Sounds", "bgm.wav")]
        [InlineData(GameResourceFileAttribute.EMBEDDED_RESOURCE, "PresetScenarios.000.GameScenario.xml", "PresetScenarios.000.", "", "GameScenario.xml")]
        [InlineData(GameResourceFileAttribute.Unknown, null, "a", "b")]
        public void CombineUri_joins_parts_by_the_attribute_rule(GameResourceFileAttribute attr, string expected, params string[] parts)
        {
            // The ?. lets the Unknown row compare null, and mapping the platform separator to /
            // makes the FILE row hold on any platform.
            Assert.Equal(expected, ResourceHelper.CombineUri(attr, parts)?.Replace(Path.DirectorySeparatorChar, '/'));
        }

        /// <summary>
        /// FILE takes the name after the last backslash. EMBEDDED_RESOURCE takes the last two dot
        /// parts, or only the second-to-last part when the extension is dropped.
        /// </summary>
        [Theory]
        [InlineData(GameResourceFileAttribute.FILE, "Sounds\\bgm.mp3", "bgm.mp3", "bgm")]
        [InlineData(GameResourceFileAttribute.EMBEDDED_RESOURCE, "PresetScenarios.000.title.png", "title.png", "title")]
        public void File_name_is_taken_from_the_last_parts_of_the_uri(GameResourceFileAttribute attr, string uri, string withExtension, string withoutExtension)
        {
            Assert.Equal(withExtension, ResourceHelper.GetFileNameWithExtensionFromUri(attr, uri));
            Assert.Equal(withoutExtension, ResourceHelper.GetFileNameWithoutExtensionFromUri(attr, uri));
        }

        /// <summary>
        /// Embedded uris are given without the assembly's namespace prefix. The FILE uri is
        /// relative to the app data folder, where 001/x.txt is written.
        /// </summary>
        [Theory]
        [InlineData(GameResourceFileAttribute.EMBEDDED_RESOURCE, "Sounds.bgm.wav", true)]
        [InlineData(GameResourceFileAttribute.EMBEDDED_RESOURCE, "Sounds.none.wav", false)]
        [InlineData(GameResourceFileAttribute.FILE, "001/x.txt", true)]
        public void GetStream_opens_embedded_resources_and_files_under_app_data(GameResourceFileAttribute attr, string uri, bool found)
        {
            Directory.CreateDirectory(Path.Combine(Files, "001"));
            File.WriteAllText(Path.Combine(Files, "001", "x.txt"), "x");

            using Stream stream = ResourceHelper.GetStream(attr, uri);

            // A missing resource is expected to give null rather than throw.
            Assert.Equal(found, stream != null);
        }
    }

    [Collection("Device")]
    public class RefferedHintManagerTests : DeviceTest
    {
        [Fact]
        public void Referred_hints_and_count_are_saved_per_scenario_and_read_back()
        {
            // A new manager starts at the full HINT_LIMIT_COUNT. After one hint is added and the
            // count lowered, SaveCurrent writes RefH_001.dat, and a second manager for 001 reads
            // both back.
            var hints = new RefferedHintManager("001");
            Assert.Equal(Constants.HINT_LIMIT_COUNT, hints.ReferableCount);
            hints.AddRefferedList("FindCard");
            hints.ReferableCount--;
            hints.SaveCurrent();

            var read = new RefferedHintManager("001");

            Assert.True(File.Exists(Path.Combine(Files, "RefH_001.dat")));
            Assert.Equal(Constants.HINT_LIMIT_COUNT - 1, read.ReferableCount);
            Assert.True(read.ContainsRefferedList("FindCard"));
            // Scenario 002 keeps its own file, so it does not see 001's hint.
            Assert.False(new RefferedHintManager("002").ContainsRefferedList("FindCard"));
        }

        [Fact]
        public void Unreadable_file_leaves_the_full_limit_and_an_empty_list()
        {
            // Content that is not XML must not throw from the constructor; the manager falls back
            // to the full limit and an empty list that still takes new hints.
            File.WriteAllText(Path.Combine(Files, "RefH_001.dat"), "not xml");

            var hints = new RefferedHintManager("001");
            hints.AddRefferedList("UseCard");

            Assert.Equal(Constants.HINT_LIMIT_COUNT, hints.ReferableCount);
            Assert.True(hints.ContainsRefferedList("UseCard"));
        }
    }

    [Collection("Device")]
    public class GameAudioPlayerTests : DeviceTest
    {
        /// <summary>
        /// GetInstance returns the shared player that the main page model also holds, so its state
        /// carries between tests unless it is reset.
        /// </summary>
        private readonly GameAudioPlayer player = GameAudioPlayer.GetInstance();

        private static readonly GameResourceParam BGM = new GameResourceParam { Name = "bgm", Uri = "bgm.wav", FileAttribute = GameResourceFileAttribute.EMBEDDED_RESOURCE };
        private static readonly GameResourceParam SE = new GameResourceParam { Name = "Applause", Uri = "Applause.wav", FileAttribute = GameResourceFileAttribute.EMBEDDED_RESOURCE };

        public GameAudioPlayerTests()
        {
            // Dispose then Initialize resets the player, and SE mute is cleared so that every test
            // starts unmuted.
            player.Dispose();
            player.Initialize();
            player.IsSeMuted = false;
        }

        /// <summary>Runs the action and returns the players it started.</summary>
        private static AudioPlayer[] Started(Action action)
        {
            // Players are compared by reference, so only those created during the action are
            // returned.
            AudioPlayer[] before = AudioLog.Playing.ToArray();
            action();
            return AudioLog.Playing.Except(before).ToArray();
        }

        /// <summary>
        /// 1.5 clamps to 1.0, -0.2 to 0.0, and 0.3 passes through. Both getters and the started BGM
        /// and SE players must show the clamped value.
        /// </summary>
        [Theory]
        [InlineData(1.5, 1.0)]
        [InlineData(-0.2, 0.0)]
        [InlineData(0.3, 0.3)]
        public void Volumes_are_clamped_to_zero_to_one_and_reach_the_players(double set, double volume)
        {
            player.PrepareBgmResource(null, BGM);
            player.PrepareSeResource(null, SE);
            player.IsBgmMuted = false;

            player.BgmVolume = set;
            player.SeVolume = set;
            AudioPlayer[] started = Started(() => { player.PlayBgm(); player.PlaySe("Applause"); });
            // Dispose runs before the asserts, so the volume properties must keep their values
            // after it.
            player.Dispose();

            Assert.Equal(volume, player.BgmVolume);
            Assert.Equal(volume, player.SeVolume);
            Assert.Equal(new[] { volume, volume }, started.Select(p => p.Volume));
        }

        [Fact]
        public void Bgm_mute_silences_keeps_silent_for_a_new_bgm_that_replaces_the_old_and_unmute_applies_the_volume()
        {
            player.PrepareBgmResource(null, BGM);
            player.IsBgmMuted = false;
            player.BgmVolume = 0.4;
            AudioPlayer first = Started(player.PlayBgm).Single();

            // While BGM is muted, the playing player stays at 0 even when BgmVolume changes.
            player.IsBgmMuted = true;
            Assert.Equal(0.0, first.Volume);
            player.BgmVolume = 0.9;
            Assert.Equal(0.0, first.Volume);
            // Preparing a new BGM removes the old player from Playing, and the new one also starts
            // at 0 because the mute is still set.
            player.PrepareBgmResource(null, BGM);
            Assert.DoesNotContain(first, AudioLog.Playing);
            AudioPlayer second = Started(player.PlayBgm).Single();
            Assert.Equal(0.0, second.Volume);
            Assert.True(player.IsBgmMuted);

            player.IsBgmMuted = false;
            player.Dispose();

            Assert.False(player.IsBgmMuted);
            // Unmuting applies the last volume set, 0.9. Six places allow for a volume stored with
            // less precision.
            Assert.Equal(0.9, second.Volume, 6);
        }

        [Fact]
        public void Se_plays_once_unless_muted_playing_or_unknown()
        {
            // When muted, nothing starts. Unmuted, the first PlaySe starts one player, the second
            // is skipped while it still plays, and an unknown name starts none. History therefore
            // grows by exactly one, and that player does not loop.
            player.PrepareSeResource(null, SE);

            player.IsSeMuted = true;
            Assert.Empty(Started(() => player.PlaySe("Applause")));
            player.IsSeMuted = false;
            int history = AudioLog.History.Count;
            AudioPlayer[] started = Started(() => { player.PlaySe("Applause"); player.PlaySe("Applause"); player.PlaySe("Unknown"); });
            player.Dispose();

            Assert.Equal(history + 1, AudioLog.History.Count);
            Assert.False(Assert.Single(started).Loop);
        }
    }
}
