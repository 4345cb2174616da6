/*
 * Builds the app's shared state at startup and keeps it in static fields. The UI language is
 * chosen from the device culture, saved settings and notes are read from XML files in the app data
 * directory, and a placeholder entry and the scenario entry list are read from packaged assets.
 * Static factory methods hand this state to the page models, so every page uses the same settings
 * object and operation model. Navigation push and pop events track which page is showing, save its
 * data when it leaves, and notify the page underneath. Window deactivation saves again and mutes
 * game audio until resume.
 */
using NorleTor.Helper;
using NorleTor.Models;
using NorleTor.Resources.Languages;
using NorleTor.ViewModels;
using Microsoft.Maui.Storage;
using System.Xml.Serialization;

namespace NorleTor
{
    public partial class App : Application
    {
        /// <summary>
        /// Root page of the navigation stack, created in the constructor; IsLaunchPageVisible reads
        /// it directly, so it throws if used before the constructor has run.
        /// </summary>
        private static Views.LaunchPage launchPage;

        /// <summary>
        /// Each of these tracking fields is set when a page of its type is pushed and set back to
        /// null when it is popped; the Popped and Deactivated handlers check them for null to
        /// decide which page to save and notify.
        /// </summary>
        private static Views.MainPage currentMainPage;
        private static Views.TestMainPage currentTestMainPage;
        private static Views.MemoPage currentMemoPage;
        private static Views.MenuPage currentMenuPage;
        private static Views.MenuForLaunchPage currentMenuForLaunchPage;

        /// <summary>
        /// Entry read from the placeholder asset, used for the menu and web view models that are
        /// not tied to a running scenario.
        /// </summary>
        private static Models.ScenarioEntryModel dummyEntry;
        /// <summary>
        /// Keyed by each entry's No; the factory methods index it directly, so an unknown scenario
        /// number throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, Models.ScenarioEntryModel> scenarioEntryDic;
        /// <summary>
        /// Keyed by ScenarioNo and holding every note in memory; SaveNoteData writes all of it back
        /// to the note file on each save.
        /// </summary>
        private static Dictionary<string, Models.NoteDataModel> noteDic;
        private static Models.EnvironmentDataModel environmentData;
        private static Models.OperationModel ope;
        private static string fileEncryptKey;

        // 表示制御用プロパティ
        internal static bool IsLaunchPageVisible
        {
            // Only works after the constructor has assigned launchPage.
            get { return launchPage.IsVisible; }
            set { launchPage.IsVisible = value; }
        }


        public App()
        {
            // Any culture name containing "ja" selects Japanese and every other culture falls back
            // to en-US. This is set before InitializeComponent so that the AppResources strings
            // read later, including the asset file paths below, come from the chosen language.
            if (System.Globalization.CultureInfo.CurrentCulture.Name.Contains("ja"))
                AppResources.Culture = new System.Globalization.CultureInfo("ja-JP");
            else
                AppResources.Culture = new System.Globalization.CultureInfo("en-US");

            InitializeComponent();

            // A missing or unreadable settings file leaves default values, so startup always
            // continues past this point.
            loadEnvironmentData();

            // 操作システム関連の初期化をする
            ope = new();
            // The same ope instance is later passed to the launch, download, main, menu and note
            // page models.
            ope.Initialize();

            // ダミーシナリオエントリの読込
            using (var stream = FileSystem.Current.OpenMauiAsset(AppResources.DummyScenarioEntryFilepath).Result)
            using (var reader = new StreamReader(stream))
            {
                // The asset stream above is opened synchronously through .Result; a missing asset
                // or bad XML throws here and stops app start, unlike the settings and note loads,
                // which fall back to defaults.
                var serializer = new XmlSerializer(typeof(Models.ScenarioEntryModel));
                dummyEntry = (Models.ScenarioEntryModel)serializer.Deserialize(reader);
            }

            // シナリオエントリリストの読込
            using (var stream = FileSystem.Current.OpenMauiAsset(AppResources.ScenarioEntryListFilepath).Result)
            using (var reader = new StreamReader(stream))
            {
                var serializer = new XmlSerializer(typeof(List<Models.ScenarioEntryModel>));
                var entryList = (List<Models.ScenarioEntryModel>)serializer.Deserialize(reader);
                // An empty entry list stops startup, because the launch page and the factory
                // methods all depend on this dictionary.
                if (entryList == null || entryList.Count <= 0) throw new ArgumentException("EntryList is Empty!");

                scenarioEntryDic = new Dictionary<string, Models.ScenarioEntryModel>();
                foreach (Models.ScenarioEntryModel entry in entryList)
                {
                    // Add throws on a duplicate No, so two entries with the same number in the
                    // asset also stop startup.
                    scenarioEntryDic.Add(entry.No, entry);
                }
            }

            loadNoteData();

            // The launch page becomes the NavigationPage root, so it stays at the bottom of the
            // stack under every pushed page.
            App.launchPage = new Views.LaunchPage(new LaunchPageModel(scenarioEntryDic, noteDic, ope));
            MainPage = new NavigationPage(launchPage);

            // ページ履歴が積まれた時の処理
            (MainPage as NavigationPage).Pushed += (s, e) =>
            {
                // Records the pushed page in its matching field; progress, note and web view pages
                // are not tracked here.
                Page pushedPage = e.Page;
                if (pushedPage is Views.MainPage)
                {
                    currentMainPage = pushedPage as Views.MainPage;

                }
                else if (pushedPage is Views.TestMainPage)
                {
                    currentTestMainPage = pushedPage as Views.TestMainPage;

                }
                else if (pushedPage is Views.MemoPage)
                {
                    currentMemoPage = pushedPage as Views.MemoPage;
                }
                else if (pushedPage is Views.MenuPage)
                {
                    currentMenuPage = pushedPage as Views.MenuPage;
                }
                else if (pushedPage is Views.MenuForLaunchPage)
                {
                    currentMenuForLaunchPage = pushedPage as Views.MenuForLaunchPage;
                }
            };

            // ページ履歴が削られた時の処理
            (MainPage as NavigationPage).Popped += (s, e) =>
            {
                // Each branch saves what the leaving page owns, clears its field, then calls
                // HandlePagePopped on the page that is now on top.
                Page poppedPage = e.Page;
                if (poppedPage is Views.MainPage)
                {
                    // The auto save runs before Dispose so the game state is still intact when
                    // written; clearing the field afterwards stops the Deactivated handler from
                    // saving a disposed page.
                    currentMainPage.AutoDataSave();
                    currentMainPage.Dispose();
                    currentMainPage = null;

                    if (launchPage != null) launchPage.HandlePagePopped();
                }
                else if (poppedPage is Views.TestMainPage)
                {
                    currentTestMainPage.AutoDataSave();
                    currentTestMainPage.Dispose();
                    currentTestMainPage = null;

                    if (launchPage != null) launchPage.HandlePagePopped();
                }
                else if (poppedPage is Views.MemoPage)
                {
                    // The memo is saved, then whichever game page is open is notified; when both
                    // game fields are set, the MainPage is the one notified.
                    currentMemoPage.SaveCurrentPageMemo();
                    currentMemoPage = null;

                    if (currentMainPage != null) currentMainPage.HandlePagePopped();
                    else if (currentTestMainPage != null) currentTestMainPage.HandlePagePopped();
                }
                else if (poppedPage is Views.MenuPage)
                {
                    // Only the settings are saved when a menu closes; game data is left to the
                    // game page's own auto save.
                    SaveEnvironmentData();   // =========> 設定データのみ保存する
                    currentMenuPage = null;

                    if (currentMainPage != null) currentMainPage.HandlePagePopped();
                    else if (currentTestMainPage != null) currentTestMainPage.HandlePagePopped();
                }
                else if (poppedPage is Views.MenuForLaunchPage)
                {
                    SaveEnvironmentData();   // =========> 設定データのみ保存する
                    currentMenuForLaunchPage = null;

                    if (launchPage != null) launchPage.HandlePagePopped();
                }
                else if (poppedPage is Views.DownloadProgressPage)
                {
                    if (launchPage != null) launchPage.HandlePagePopped();
                }
                else if (poppedPage is Views.StartupProgressPage)
                {
                    // Scans the remaining stack and records any MainPage or TestMainPage found in
                    // it, so the tracking fields point at the game page left under the closed
                    // progress page; if several are present, the last one in stack order wins.
                    var stack = (MainPage as NavigationPage).Navigation.NavigationStack;
                    foreach (Page p in stack)
                    {
                        if (p is Views.MainPage)
                        {
                            currentMainPage = p as Views.MainPage;

                        }
                        else if (p is Views.TestMainPage)
                        {
                            currentTestMainPage = p as Views.TestMainPage;

                        }
                    }
                }
                else if (poppedPage is Views.NotePage)
                {
                    // Closing a note page returns to the launch page, which is told to refresh.
                    if (launchPage != null) launchPage.HandlePagePopped();
                }
            };
        }

        protected override Window CreateWindow(Microsoft.Maui.IActivationState activationState)
        {
            var window = base.CreateWindow(activationState);

            // When the window loses activation, the open game page is muted and auto-saved, and an
            // open memo or settings menu is saved too, so these edits do not depend on a later pop
            // to be written.
            window.Deactivated += (s, e) =>
            {
                if (currentMainPage != null)
                {
                    currentMainPage.AudioOffMode = true;
                    currentMainPage.AutoDataSave();
                }
                else if (currentTestMainPage != null)
                {
                    currentTestMainPage.AudioOffMode = true;
                    currentTestMainPage.AutoDataSave();
                }

                if (currentMemoPage != null) currentMemoPage.SaveCurrentPageMemo();
                if (currentMenuPage != null) SaveEnvironmentData();
                if (currentMenuForLaunchPage != null) SaveEnvironmentData();
            };
            // Resuming only turns audio back on; nothing is reloaded, since the pages and their
            // state stayed in memory.
            window.Resumed += (s, e) =>
            {
                if (currentMainPage != null) currentMainPage.AudioOffMode = false;
                else if (currentTestMainPage != null) currentTestMainPage.AudioOffMode = false;
            };

            return window;
        }


        internal static DownloadProgressPageModel CreateDownloadProgressPageModel(string scenarioNo)
        {
            // Like every factory here that takes a scenario number except CreateNotePageModel,
            // this indexes scenarioEntryDic directly, so a number missing from the entry list
            // throws KeyNotFoundException.
            return new DownloadProgressPageModel(scenarioEntryDic[scenarioNo], ope);
        }
        internal static StartupProgressPageModel CreateStartupProgressPageModel(string scenarioNo)
        {
            return new StartupProgressPageModel(scenarioEntryDic[scenarioNo]);
        }
        internal static MainPageModel CreateMainPageModel(string scenarioNo, Models.ScenarioDataModel scenarioData)
        {
            // ope is re-initialized on each game start, so each new MainPageModel gets a freshly
            // initialized shared operation model.
            ope.Initialize();
            return new MainPageModel(environmentData, scenarioEntryDic[scenarioNo], scenarioData, ope);
        }
        internal static MenuPageModel CreateMenuPageModel()
        {
            // Menu opened from the launch page: no scenario is running, so the placeholder entry
            // and a null game manager are passed.
            return new MenuPageModel(environmentData, dummyEntry, ope, null);
        }
        internal static MenuPageModel CreateMenuPageModel(string scenarioNo, EscapeGameFrameWork2.GameManager gameMgr)
        {
            return new MenuPageModel(environmentData, scenarioEntryDic[scenarioNo], ope, gameMgr);
        }
        internal static WebViewPageModel CreateWebViewPageModel(string HtmlPath)
        {
            // A web view with no scenario uses the placeholder entry.
            return new WebViewPageModel(dummyEntry, HtmlPath);
        }
        internal static WebViewPageModel CreateWebViewPageModel(string scenarioNo, string HtmlPath)
        {
            return new WebViewPageModel(scenarioEntryDic[scenarioNo], HtmlPath);
        }
        internal static MemoPageModel CreateMemoPageModel(string scenarioNo)
        {
            return new MemoPageModel(scenarioEntryDic[scenarioNo]);
        }
        internal static NotePageModel CreateNotePageModel(string scenarioNo, bool isAdDisplayWhenClosed)
        {
            NoteDataModel noteData;
            // A scenario with no saved note gets a new model with the first mark and no text; that
            // model is not added to noteDic here, only SaveNoteData adds it.
            if (noteDic.ContainsKey(scenarioNo))
            {
                noteData = noteDic[scenarioNo];
            }
            else
            {
                noteData = new NoteDataModel
                {
                    ScenarioNo = scenarioNo,
                    Mark = Constants.MARK_LIST[0],
                    Text = null,
                };
            }

            return new NotePageModel(noteData, ope, isAdDisplayWhenClosed);
        }

        private static void loadEnvironmentData()
        {
            loadEnvironmentData(Constants.ENV_FILENAME, fileEncryptKey);
        }

        private static void loadEnvironmentData(string fileName, string key)
        {
            // The field is reset to a default instance first, so a missing file or any exception
            // while reading or parsing leaves defaults in place.
            App.environmentData = new();

            try
            {
                var path = Path.Combine(FileSystem.Current.AppDataDirectory, fileName);
                if (File.Exists(path))
                {
                    var xml = File.ReadAllText(path);
                    var serializer = new XmlSerializer(typeof(Models.EnvironmentDataModel));

                    using var reader = new StringReader(xml);
                    App.environmentData = serializer.Deserialize(reader) as Models.EnvironmentDataModel;
                }
            }
            catch (Exception)
            {
                // 例外の場合は初期値とする
            }

            System.Diagnostics.Debug.WriteLine("loadEnvironmentData end");
        }

        public static void SaveEnvironmentData()
        {
            // Called when a menu page is popped and when the window is deactivated while a menu is
            // open.
            saveEnvironmentData(Constants.ENV_FILENAME, fileEncryptKey);
        }
        private static void saveEnvironmentData(string fileName, string key)
        {
            try
            {
                var path = Path.Combine(FileSystem.Current.AppDataDirectory, fileName);

                // The XML is built in a StringWriter and then written through a StreamWriter
                // opened with append false, which replaces the whole file; any exception is
                // swallowed.
                var serializer = new XmlSerializer(typeof(Models.EnvironmentDataModel));
                using var textWriter = new StringWriter();
                using var writer = new StreamWriter(path, false);

                serializer.Serialize(textWriter, environmentData);

                writer.Write(textWriter.ToString());
            }
            catch (Exception)
            {
                // 例外の場合は初期動作
            }
        }

        private static void loadNoteData()
        {
            // Starts empty, so a missing file leaves no notes. An empty list throws into the catch
            // and leaves noteDic empty; a duplicate ScenarioNo makes Add throw partway through, so
            // the notes already added stay loaded.
            noteDic = new Dictionary<string, Models.NoteDataModel>();

            try
            {
                var path = Path.Combine(FileSystem.Current.AppDataDirectory, Constants.NOTE_FILENAME);
                if (File.Exists(path))
                {
                    var xml = File.ReadAllText(path);

                    var serializer = new XmlSerializer(typeof(List<Models.NoteDataModel>));
                    using var reader = new StringReader(xml);
                    var noteList = (List<Models.NoteDataModel>)serializer.Deserialize(reader);
                    if (noteList == null || noteList.Count <= 0) throw new ArgumentException("NoteList is Empty!");

                    noteDic = new Dictionary<string, Models.NoteDataModel>();
                    foreach (Models.NoteDataModel note in noteList)
                    {
                        noteDic.Add(note.ScenarioNo, note);
                    }
                }
            }
            catch (Exception)
            {
                // 例外の場合は初期値とする
            }
        }

        public static void SaveNoteData(NotePageModel model)
        {
            // Updates the existing note in place or adds a new one, then rewrites the whole note
            // file from every value in noteDic, so a single call saves all notes.
            if (noteDic.ContainsKey(model.ScenarioNo))
            {
                noteDic[model.ScenarioNo].Mark = model.Mark;
                noteDic[model.ScenarioNo].Text = model.Text;
            }
            else
            {
                noteDic.Add(model.ScenarioNo, new NoteDataModel
                {
                    ScenarioNo = model.ScenarioNo,
                    Mark = model.Mark,
                    Text = model.Text,
                });
            }

            // 保存
            try
            {
                var serializer = new XmlSerializer(typeof(List<Models.NoteDataModel>));
                using var textWriter = new StringWriter();
                // Opened with append false, so the note file is overwritten rather than extended.
                using var writer = new StreamWriter(Path.Combine(FileSystem.Current.AppDataDirectory, Constants.NOTE_FILENAME), false);

                serializer.Serialize(textWriter, new List<Models.NoteDataModel>(noteDic.Values));

                writer.Write(textWriter.ToString());
            }
            catch (Exception)
            {
                // 例外の場合は初期動作
            }

            System.Diagnostics.Debug.WriteLine("saveNoteData end");
        }
    }
}
