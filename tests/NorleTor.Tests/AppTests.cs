/*
 * Drives the started app through its launch page, note page and menu, and checks what the page
 * models show and what they save to the app data folder. Each test starts on the empty data folder
 * that DeviceTest gives it. Any input files are written before Launch, because the tests expect
 * the start to read them. Pages and models are touched only through UiThread.Invoke or Run.
 * Navigation and saving are given time with RunUntil or RunFor before the assertions read the
 * results.
 */
using Android.Device;
using ICSharpCode.SharpZipLib.Zip;
using NorleTor.Helper;
using NorleTor.Helpler;
using NorleTor.Models;
using NorleTor.ViewModels;
using NorleTor.Views;
using System.Xml.Serialization;
using Xunit;

namespace NorleTor.Tests
{
    [Collection("Device")]
    public class AppTests : DeviceTest
    {
        /// <summary>
        /// Upper bound for each RunUntil wait on navigation, so a page that never appears fails the
        /// test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan WAIT = TimeSpan.FromSeconds(10);

        /// <summary>
        /// The model is recovered from PlayButton's BindingContext; the cast throws if that button
        /// is bound to anything other than a LaunchPageModel.
        /// </summary>
        private static LaunchPageModel ModelOf(LaunchPage page)
        {
            return (LaunchPageModel)page.FindByName<Button>("PlayButton").BindingContext;
        }

        [Fact]
        public void Start_reads_entry_list_notes_and_environment_data()
        {
            // Both files go in before Launch: one note for 001 with a flag mark and the text
            // "memo", and environment data with BGM volume 0.8 and SE muted.
            Write(Constants.NOTE_FILENAME, new List<NoteDataModel> { new NoteDataModel { ScenarioNo = "001", Mark = "🚩", Text = "memo" } });
            Write(Constants.ENV_FILENAME, new EnvironmentDataModel { BgmVolume = 0.8, IsSeMuted = true });

            LaunchPage page = Launch();

            UiThread.Invoke(() =>
            {
                LaunchPageModel model = ModelOf(page);
                // A display text is the number, a full-width space, the mark or a full-width
                // blank, a space, then a balloon or a full-width blank. 001 has both a mark and
                // text; 000 has no note, so both slots are blank. 001 is expected first.
                Assert.Equal(new[] { "001　🚩 💬", "000　　 　" }, model.ScenarioList.Select(s => s.DisplayText));
                Assert.Equal("001", model.SelectedScenario.No);
                Assert.Equal("memo", page.FindByName<Label>("MainViewMessage").Text);
                // Preset 000 resolves to the embedded-resource base PresetScenarios.000.
                Assert.Equal("PresetScenarios.000", App.CreateStartupProgressPageModel("000").ScenarioResourceBaseUri);
                MenuPageModel menu = App.CreateMenuPageModel();
                Assert.Equal(0.8, menu.BgmVolume);
                Assert.True(menu.IsSeMuted);
            });
        }

        /// <summary>
        /// The model is built directly, without launching. An empty mark leaves the full-width
        /// blank in the mark slot, and an empty text leaves it in the balloon slot.
        /// </summary>
        [Theory]
        [InlineData("", "x", "　 💬")]
        [InlineData("❓", "", "❓ 　")]
        public void Favicon_shows_mark_and_balloon_only_for_what_the_note_has(string mark, string text, string favicon)
        {
            var entries = new Dictionary<string, ScenarioEntryModel> { ["000"] = new ScenarioEntryModel { No = "000", IsPreset = true } };
            var notes = new Dictionary<string, NoteDataModel> { ["000"] = new NoteDataModel { ScenarioNo = "000", Mark = mark, Text = text } };

            var model = new LaunchPageModel(entries, notes, new OperationModel());

            Assert.Equal("000　" + favicon, model.ScenarioList[0].DisplayText);
        }

        /// <summary>
        /// Row 000 is preset, so only playable. Row 001 with no folder is only downloadable. Row
        /// 001 with a folder is erasable and playable.
        /// </summary>
        [Theory]
        [InlineData("000", false, false, false, false, true)]
        [InlineData("001", false, true, true, false, false)]
        [InlineData("001", true, true, false, true, true)]
        public void Selection_sets_flags_for_preset_not_downloaded_and_downloaded(string no, bool downloaded, bool notPreset, bool downloadable, bool erasable, bool playable)
        {
            // The downloaded case is set up only by creating the 001 folder under app data before
            // Launch.
            if (downloaded) { Directory.CreateDirectory(Path.Combine(Files, "001")); }
            LaunchPage page = Launch();

            UiThread.Invoke(() =>
            {
                LaunchPageModel model = ModelOf(page);
                model.SetSelectedScenario(no);
                Assert.Equal(notPreset, model.IsNotPreset);
                Assert.Equal(downloadable, model.IsDownloadable);
                Assert.Equal(erasable, model.IsErasadble);
                Assert.Equal(playable, model.IsPlayable);
                // The flags must also reach the buttons: download visibility follows
                // IsDownloadable, Delete enabling follows IsErasadble, and Play and Note
                // visibility follow IsPlayable.
                Assert.Equal(downloadable, page.FindByName<Button>("DlAndUzButton").IsVisible);
                Assert.Equal(erasable, page.FindByName<Button>("DeleteButton").IsEnabled);
                Assert.Equal(playable, page.FindByName<Button>("PlayButton").IsVisible);
                Assert.Equal(playable, page.FindByName<Button>("NoteButton").IsVisible);
            });
        }

        [Fact]
        public void Note_completed_on_note_page_is_listed_and_read_back_on_next_start()
        {
            Directory.CreateDirectory(Path.Combine(Files, "001"));
            LaunchPage page = Launch();
            // SendClicked on the UI thread acts like a tap. Navigation is asynchronous, so
            // RunUntil pumps the UI thread until NotePage is on top.
            UiThread.Invoke(() => ((IButtonController)page.FindByName<Button>("NoteButton")).SendClicked());
            Assert.True(UiThread.RunUntil(() => page.Navigation.NavigationStack.Last() is NotePage, WAIT));

            UiThread.Invoke(() =>
            {
                var note = (NotePage)page.Navigation.NavigationStack.Last();
                note.FindByName<Entry>("TextEntry").Text = "hello";
                ((IButtonController)note.FindByName<Button>("CompleteButton")).SendClicked();
            });
            // Completing pops back to the launch page, and 001 then shows the balloon for its new
            // text with a blank mark.
            Assert.True(UiThread.RunUntil(() => page.Navigation.NavigationStack.Count == 1, WAIT));
            UiThread.Invoke(() => Assert.Equal("001　\u3000 💬", ModelOf(page).ScenarioList[0].DisplayText));

            // A second Launch on the same data folder starts the app again, so the text read back
            // can only come from what the note page saved.
            Launch();
            UiThread.Invoke(() => Assert.Equal("hello", App.CreateNotePageModel("001", false).Text));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Environment_data_is_saved_when_the_menu_is_left_or_the_app_goes_to_background(bool background)
        {
            LaunchPage page = Launch();
            MenuForLaunchPage menu = null;
            UiThread.Run(() => page.Navigation.PushAsync(menu = new MenuForLaunchPage(App.CreateMenuPageModel())));
            UiThread.Invoke(() =>
            {
                menu.FindByName<Slider>("BgmVolumeSlider").Value = 0.8;
                menu.FindByName<Switch>("SeMuteSwitch").IsToggled = true;
            });
            string path = Path.Combine(Files, Constants.ENV_FILENAME);
            // Moving the controls alone must not write the file; saving has to wait for one of the
            // two triggers below.
            Assert.False(File.Exists(path));

            if (background) { Activity.MoveToBackground(); }
            else { UiThread.Invoke(() => ((IButtonController)menu.FindByName<Button>("BackToLaunchButton")).SendClicked()); }
            // Either trigger must save, and the save gets 100 ms of UI-thread time before the file
            // is read.
            UiThread.RunFor(TimeSpan.FromMilliseconds(100));

            using var reader = new StreamReader(path);
            // Read back with XmlSerializer, the same format that Write uses for input files.
            var saved = (EnvironmentDataModel)new XmlSerializer(typeof(EnvironmentDataModel)).Deserialize(reader);
            Assert.Equal(0.8, saved.BgmVolume);
            Assert.True(saved.IsSeMuted);
        }

        [Theory]
        [InlineData("000")]
        [InlineData("001")]
        public void StartupHelper_builds_main_page_model_reporting_progress(string no)
        {
            if (no == "001")
            {
                // Only 001 needs files on disk, so its zip from the server folder is extracted
                // into app data with its password.
                new FastZip { Password = "norletor001" }.ExtractZip(Path.Combine(AppContext.BaseDirectory, "ScenarioServer", "001.zip"), Files, "");
            }
            Launch();
            var reports = new List<double>();
            MainPageModel model = null;

            // The task runs on the UI thread so that Progress callbacks are posted there; RunFor
            // then lets the queued reports run before they are checked.
            UiThread.Run(async () =>
            {
                var progress = new Progress<StartupPrepareProgress>(p => reports.Add(p.PercentComplete));
                model = await StartupHelper.CreateStartupTask(App.CreateStartupProgressPageModel(no), progress);
            });
            UiThread.RunFor(TimeSpan.FromMilliseconds(50));

            Assert.Equal(no, model.ScenarioNo);
            Assert.NotNull(model.ScenarioBody);
            // Both scenarios are expected to give 7 images and 2 hints.
            Assert.Equal(7, model.ImageResourceList.Count);
            Assert.Equal(2, model.HintDataList.Count);
            Assert.Same(GameAudioPlayer.GetInstance(), model.AudioResource);
            // Twelve reports are expected: the first two are 0.2 and 0.4, none decreases, and the
            // last is exactly 1.0.
            Assert.Equal(12, reports.Count);
            Assert.Equal(new[] { 0.2, 0.4 }, reports.Take(2));
            Assert.Equal(reports.OrderBy(r => r), reports);
            Assert.Equal(1.0, reports.Last());
        }
    }
}
