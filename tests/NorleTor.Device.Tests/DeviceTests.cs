/*
 * Plays the app as a user would, through Phone. Each Do call takes a text command (tap, pick,
 * answer, touch, type, draw, wait, background and others) and returns output text about what
 * changed: screen lines, dialogs, files and audio. Tests search that text with Line or Contains.
 * Phone.Files is the app's file folder and Read returns a file's text. Restart starts the app
 * again over the same files, which is how notes, settings and hint counts are shown to persist.
 * Scenario 000 can be played at once, while 001 is downloaded first.
 */
using Xunit;

namespace NorleTor.Device.Tests
{
    /// <summary>
    /// The app's screen jobs, done as a phone user on the stand-in device (started as the device starts the app).
    /// </summary>
    [Collection("Device")]
    public class DeviceTests
    {
        /// <summary>Asserts that the output has this line (without the leading spaces).</summary>
        private static void Line(string output, string line)
        {
            // Output lines are indented, so each is trimmed and compared whole; a line that only
            // contains the text does not match.
            Assert.Contains(line, output.Split('\n').Select(l => l.Trim()));
        }

        /// <summary>Picks scenario NO on the launch page and plays it until the game page appears.</summary>
        private static string Open(Phone phone, string no)
        {
            // The Play tap passes "appeared: MainPage" along with the command. Its output,
            // including the startup progress, is what Open returns.
            phone.Do("tap lblDropDown");
            phone.Do("pick " + no);
            return phone.Do("tap PlayButton", "appeared: MainPage");
        }

        /// <summary>Starts scenario NO from the launch page and answers the start sheet with a new game.</summary>
        private static string NewGame(Phone phone, string no)
        {
            string startup = Open(phone, no);
            // Touching the view's center brings up the start sheet; the answer starts from the
            // beginning.
            phone.Do("touch MainView 512 288");
            return startup + "\n" + phone.Do("answer 最初からスタートする");
        }

        [Fact]
        public void Launch_page_lists_scenarios_with_note_marks_and_a_written_note()
        {
            using var phone = new Phone();
            // At first launch 001 is selected with blank mark and note columns, and the note
            // button is hidden and disabled.
            Line(phone.Device.StartupText, "Label lblDropDown \"001　　 　\"");
            Line(phone.Device.StartupText, "Button NoteButton \"メモ用紙\" [hidden] [disabled]");

            phone.Do("tap lblDropDown");
            // Picking 000 shows and enables the note button.
            Line(phone.Do("pick 000"), "~ Button NoteButton \"メモ用紙\"");
            Line(phone.Do("tap NoteButton"), "+ Label MainTitleLabel \"000と記録されたセーブデータ用のメモ（0/100）\"");
            phone.Do("tap lblDropDown");
            Line(phone.Do("pick 🚩"), "~ Label lblDropDown \"🚩\"");
            // The counter counts the note's characters against 100, so "hello" takes it from 0/100
            // to 5/100.
            Line(phone.Do("type TextEntry hello"), "~ Label MainTitleLabel \"000と記録されたセーブデータ用のメモ（5/100）\"");
            string saved = phone.Do("tap CompleteButton");
            // After saving, the entry shows its 🚩 mark and the 💬 note sign, and the note text
            // appears on the launch page.
            Line(saved, "+ Label lblDropDown \"000　🚩 💬\"");
            Line(saved, "+ Label MainViewMessage \"hello\"");
            Assert.Contains("<Mark>🚩</Mark>", phone.Read("Note.dat"));

            // After the restart the list shows 001 plain and 000 with mark and note, and picking
            // 000 brings back the note text.
            phone.Restart();
            string list = phone.Do("tap lblDropDown");
            Line(list, "+ item 1: \"001　　 　\"");
            Line(list, "+ item 2: \"000　🚩 💬\"");
            Line(phone.Do("pick 000"), "~ Label MainViewMessage \"hello\"");
        }

        [Fact]
        public void Download_play_with_counted_hints_return_to_top_and_delete()
        {
            using var phone = new Phone();
            // The download of 001 asks first; the second Do waits for the completion message.
            Assert.Contains("\"001のデータのダウンロードを開始します。よろしいですか？\"", phone.Do("tap DlAndUzButton"));
            string download = phone.Do("answer OK", "ダウンロードとファイル解凍が完了しました。");
            Assert.Contains("appeared: DownloadProgressPage", download);
            Line(download, "progress: DownloadingProgress 1");
            Assert.Contains("file written: 001/GameScenario.xml", download);
            phone.Do("answer OK");
            Line(phone.Do("show"), "Button PlayButton \"はじめる\"");

            // one hint left: counted, then refilled after the ad (which fails to load on the device)
            File.WriteAllText(Path.Combine(phone.Files, "RefH_001.dat"), "<HintRefferDataModel><ReferableCount>1</ReferableCount><NameList /></HintRefferDataModel>");
            NewGame(phone, "001");
            // With ReferableCount 1 the dialog counts one help left, and viewing it lowers the
            // file's count to 0.
            Assert.Contains("ほか1個のヘルプ", phone.Do("tap HintButton"));
            Line(phone.Do("answer ヘルプを見る"), "~ Label MainViewMessage \"右の部屋の机の上を調べてみよう。\"");
            Assert.Contains("<ReferableCount>0</ReferableCount>", phone.Read("RefH_001.dat"));
            // Closing the message, moving right, taking what lies at (512, 480) and closing it
            // brings the game to its next hint.
            phone.Do("touch MainView 512 288");
            phone.Do("tap RightButton");
            phone.Do("touch MainView 512 480");
            phone.Do("tap CloseButton");
            // With no helps left the request announces the ad. After OK the count is refilled to
            // 3, and viewing one leaves 2, with UseCard listed in NameList.
            Assert.Contains("\"このあとインタースティシャル広告が表示されます\"", phone.Do("tap HintButton"));
            Assert.Contains("ほか3個のヘルプ", phone.Do("answer OK"));
            Line(phone.Do("answer ヘルプを見る"), "~ Label MainViewMessage \"カードを選んだまま、左の部屋の扉をタップしよう。\"");
            string refH = phone.Read("RefH_001.dat");
            Assert.Contains("<ReferableCount>2</ReferableCount>", refH);
            Assert.Contains("<Name>UseCard</Name>", refH);

            // return to top without a note
            Assert.Contains("dialog: \"タイトルに戻りますか？\"", phone.Do("tap ReturnToTopButton"));
            // Ending without a note still autosaves to 001/Auto.dat and goes straight to the
            // launch page.
            string top = phone.Do("answer メモを取らずに終了する");
            Assert.Contains("page: MainPage -> LaunchPage", top);
            Assert.Contains("file written: 001/Auto.dat", top);
            Assert.DoesNotContain("NotePage", top);

            // Deleting removes the whole 001 folder, so the download button returns and Play is
            // hidden and disabled again.
            Assert.Contains("\"001と記録されたセーブデータを削除します。よろしいですか？\"", phone.Do("tap DeleteButton"));
            Assert.Contains("\"001と記録されたセーブデータの削除が完了しました。\"", phone.Do("answer OK"));
            string deleted = phone.Do("answer OK");
            Line(deleted, "~ Button DlAndUzButton \"ダウンロード＆解凍\"");
            Line(deleted, "~ Button PlayButton \"はじめる\" [hidden] [disabled]");
            Assert.False(Directory.Exists(Path.Combine(phone.Files, "001")));
        }

        [Fact]
        public void Play_000_from_start_to_the_review_request()
        {
            using var phone = new Phone();
            // 000 shows a startup progress page before the game page. With no save yet, the start
            // sheet offers only starting from the beginning or declining.
            string startup = Open(phone, "000");
            Assert.Contains("appeared: StartupProgressPage", startup);
            Line(startup, "progress: StartupProgressBar 1");
            Assert.Contains("dialog: \"スタート方法をえらんでください\" buttons: [1] 最初からスタートする / [2] いいえ", phone.Do("touch MainView 512 288"));
            string start = phone.Do("answer 最初からスタートする");
            Line(start, "~ ImageButton RightButton image=righticon_black.png");
            // Starting the game shows the right arrow and starts audio.
            Assert.Contains("audio started: stream#", start);

            // the hint is free on "000": no question, no count kept
            string hint = phone.Do("tap HintButton");
            Line(hint, "~ Label MainViewMessage \"床に何か落ちていないか、よく見てみよう。\"");
            Assert.DoesNotContain("dialog:", hint);
            Assert.False(File.Exists(Path.Combine(phone.Files, "RefH_000.dat")));
            phone.Do("touch MainView 512 288");

            // Each move is checked by the arrow the next room shows.
            Line(phone.Do("tap RightButton"), "~ ImageButton LeftButton image=lefticon_black.png");
            Line(phone.Do("tap LeftButton"), "~ ImageButton RightButton image=righticon_black.png");

            // One touch at (512, 480) takes the key: the message, the selected name and a new
            // 385x205-pixel item view all appear.
            string key = phone.Do("touch MainView 512 480");
            Line(key, "~ Label MainViewMessage \"鍵を手に入れた。\"");
            Line(key, "~ Label SelectedItemLabel \"鍵\"");
            Line(key, "+ GameItemCanvasView #1 item=Key 385x205px");
            Line(phone.Do("tap CloseButton"), "~ ImageButton CloseButton image=closeicon_black.png [hidden]");

            // tap: unselect, tap: select, double tap: pick up (shown with the close button)
            Line(phone.Do("itemtap Key"), "~ Label SelectedItemLabel \"---\"");
            phone.Do("wait 300");
            Line(phone.Do("itemtap Key"), "~ Label SelectedItemLabel \"鍵\"");
            phone.Do("wait 300");
            Line(phone.Do("itemdoubletap Key"), "~ ImageButton CloseButton image=closeicon_black.png");
            phone.Do("tap CloseButton");

            // use the key on the door: the escape timer (1500 ms) ends the game, the review request comes 2 s later
            phone.Do("tap RightButton");
            // Using the key on the door in the right room consumes it, so the selection is
            // cleared.
            string door = phone.Do("touch MainView 512 288");
            Line(door, "~ Label MainViewMessage \"鍵で扉が開いた。\"");
            Line(door, "~ Label SelectedItemLabel \"---\"");
            // Waits out the 1500 ms escape timer until something is hidden. The hint button goes
            // and audio stops, but no dialog has appeared yet.
            string end = phone.Do("wait 1500", "[hidden]");
            Line(end, "~ ImageButton HintButton image=hinticon_black.png [hidden]");
            Assert.Contains("audio stopped: stream#", end);
            Assert.DoesNotContain("dialog:", end);
            // The review dialog appears only after a further 1000 ms; its second answer opens the
            // app's store page.
            Assert.Contains("buttons: [1] キャンセル / [2] Google Playで広告をみない", phone.Do("wait 1000", "dialog:"));
            Assert.Contains("url opened: http://play.google.com/store/apps/details?id=com.norletor.app", phone.Do("answer Google Playで広告をみない"));
        }

        [Fact]
        public void A_scenario_that_cannot_be_read_shows_the_error_and_returns_to_the_launch_page()
        {
            using var phone = new Phone();
            // A scenario cut off after "<Game" is put where a download would place 001's file.
            Directory.CreateDirectory(Path.Combine(phone.Files, "001"));
            File.WriteAllText(Path.Combine(phone.Files, "001", "GameScenario.xml"), "<Game");
            // 001 is the entry selected at startup, so 000 is picked first and 001 picked again
            // after it.
            phone.Do("tap lblDropDown");
            phone.Do("pick 000");
            phone.Do("tap lblDropDown");
            phone.Do("pick 001");

            // The XmlSerializer error text is shown, and OK returns from the startup progress page
            // to the launch page.
            Assert.Contains("dialog: \"There is an error in XML document", phone.Do("tap PlayButton", "dialog:"));
            Assert.Contains("page: StartupProgressPage -> LaunchPage", phone.Do("answer OK"));
        }

        [Fact]
        public void Game_menu_saves_loads_resets_and_keeps_settings()
        {
            using var phone = new Phone();
            NewGame(phone, "000");
            string menu = phone.Do("tap MenuButton");
            // Before any save, both load buttons are disabled.
            Line(menu, "+ CustomButton LoadButton \"読み込む\" [disabled]");
            Line(menu, "+ CustomButton LoadFromAutoButton \"セーブポイント\" [disabled]");
            // Three settings are changed from the menu: BGM volume 0.3, SE muted, and a 300 ms
            // double-tap timeout.
            phone.Do("set BgmVolumeSlider 0.3");
            phone.Do("set SeMuteSwitch on");
            Line(phone.Do("set DoubleTapTimeoutStepper 300"), "~ Label DoubleTapTimeoutValueLabel \"300ms\"");
            phone.Do("tap SaveButton");
            // Saving writes 000/Manu.dat, the running BGM reports volume 0.3, and the three
            // settings are written to Env.dat.
            string save = phone.Do("answer OK");
            Assert.Contains("セーブデータの保存が完了しました。", save);
            Assert.Contains("file written: 000/Manu.dat", save);
            Assert.Contains("vol 0.3, loop", phone.Do("audio"));
            string env = phone.Read("Env.dat");
            Assert.Contains("<IsSeMuted>true</IsSeMuted>", env);
            Assert.Contains("<BgmVolume>0.3</BgmVolume>", env);
            Assert.Contains("<DoubleTapTimeoutMs>300</DoubleTapTimeoutMs>", env);

            // saved in Room1; backgrounding autosaves in Room2
            phone.Do("tap RightButton");
            // Sending the app to the background writes 000/Auto.dat.
            Assert.Contains("file written: 000/Auto.dat", phone.Do("background"));
            phone.Do("resume");

            phone.Do("tap MenuButton");
            phone.Do("tap LoadButton");
            string load = phone.Do("answer OK");
            Assert.Contains("セーブデータの読み込みが完了しました。", load);
            // The manual save comes back with the right arrow shown and the autosave with the left
            // arrow. A reset then hides both the left arrow and the hint button.
            Line(load, "+ ImageButton RightButton image=righticon_black.png");
            phone.Do("tap MenuButton");
            phone.Do("tap LoadFromAutoButton");
            Line(phone.Do("answer OK"), "+ ImageButton LeftButton image=lefticon_black.png");
            phone.Do("tap MenuButton");
            phone.Do("tap ResetButton");
            string reset = phone.Do("answer OK");
            Line(reset, "+ ImageButton LeftButton image=lefticon_black.png [hidden]");
            Line(reset, "+ ImageButton HintButton image=hinticon_black.png [hidden]");

            // after a restart: settings kept, the start sheet offers both save points
            phone.Restart();
            // The launch page's menu shows the three settings as kept; back closes it before 000
            // is opened.
            string launchMenu = phone.Do("tap MenuButton");
            Line(launchMenu, "+ Slider BgmVolumeSlider value=0.3 (0..1)");
            Line(launchMenu, "+ Switch SeMuteSwitch on");
            Line(launchMenu, "+ Stepper DoubleTapTimeoutStepper value=300 (50..500 step 50)");
            phone.Do("back");
            Open(phone, "000");
            // With both a manual and an auto save present, the start sheet has four answers.
            Assert.Contains("buttons: [1] 最初からスタートする / [2] 数マス先からスタートする / [3] 前に記録したセーブデータからスタートする / [4] いいえ", phone.Do("touch MainView 512 288"));
        }

        [Fact]
        public void Memo_pages_and_return_to_top_with_a_note()
        {
            using var phone = new Phone();
            NewGame(phone, "000");
            // The memo canvas is 2340x1020 pixels.
            Line(phone.Do("tap MemoButton"), "+ GameMemoCanvasView MemoView 2340x1020px");
            phone.Do("draw 10 10 100 100 200 50");
            // Opening the page list saves the page being left, so page 1 is written as Page_0.png,
            // and page 2 becomes Page_1.png the same way.
            Assert.Contains("file written: 000/Page_0.png", phone.Do("tap lblDropDown"));
            Line(phone.Do("pick 2"), "~ Label lblDropDown \" Page :  2 \"");
            phone.Do("draw 300 300 400 400");
            Assert.Contains("file written: 000/Page_1.png", phone.Do("tap lblDropDown"));
            phone.Do("pick 1");
            // The trash asks first and then deletes only the shown page's file, Page_0.png.
            // Page_1.png stays and starts with the PNG signature.
            Assert.Contains("\"すべてのセーブデータを削除します。{rq}よろしいですか？\"", phone.Do("tap TrashButton"));
            Assert.Contains("file deleted: 000/Page_0.png", phone.Do("answer OK"));
            Assert.Contains("page: MemoPage -> MainPage", phone.Do("tap BackToMainButton"));
            Assert.False(File.Exists(Path.Combine(phone.Files, "000", "Page_0.png")));
            byte[] png = File.ReadAllBytes(Path.Combine(phone.Files, "000", "Page_1.png"));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));

            phone.Do("tap ReturnToTopButton");
            // Ending with a note autosaves and opens the note page. Completing the note returns to
            // the launch page, with the 💬 sign on 000.
            string note = phone.Do("answer メモを取って終了する");
            Assert.Contains("page: MainPage -> NotePage", note);
            Assert.Contains("file written: 000/Auto.dat", note);
            phone.Do("type TextEntry door");
            string top = phone.Do("tap CompleteButton");
            Assert.Contains("page: NotePage -> LaunchPage", top);
            Line(top, "+ Label lblDropDown \"000　　 💬\"");
        }
    }
}
