// NorleTor を動かす Android スマートフォンの代わり（スタンドイン端末）。
// Android のスタンドインの端末サービスを入れ、Android と同じように NorleTor アセンブリから [Application] のクラスと
// [Activity(MainLauncher = true)] のクラスを探して作り、OnCreate（MauiApplication.OnCreate、アクティビティの Launch）を呼ぶ。
// アプリのデータは端末のフォルダ（AppDataDirectory）に残る。アプリのコード・タイマー・async の続きはすべて端末の
// 1 本の UI スレッド（UiThread）で動く。Execute はユーザーの操作 1 つ（コマンド 1 行）を行い、変わったことを返す。
namespace NorleTor.Device
{
    using System.Globalization;
    using System.Reflection;
    using System.Text;
    using Android.App;
    using Android.Device;
    using Android.Runtime;
    using EscapeGameFrameWork2.CustomControl;
    using EscapeGameFrameWork2.Event;
    using MauiPopup.Views;
    using NorleTor.Effects;
    using Plugin.Maui.Audio;
    using SkiaSharp;
    using SkiaSharp.Views.Maui;
    using SkiaSharp.Views.Maui.Controls;

    /// <summary>
    /// スタンドイン端末（アプリを起動し、コマンドで操作する）
    /// </summary>
    public sealed class DevicePhone
    {
        /// <summary>操作の後、UI スレッドに処理を進めさせる時間[ms]</summary>
        private const int SETTLE_MS = 250;
        /// <summary>ダブルタップの 2 回のタップの間隔[ms]</summary>
        private const int DOUBLE_TAP_GAP_MS = 60;

        /// <summary>コマンドの説明</summary>
        public const string HELP =
            "show                      the current page: named elements, items, popup, dialog\n" +
            "tap NAME                  tap a button, image button, switch, or an element with a tap gesture\n" +
            "type NAME TEXT            type TEXT into an entry and complete it\n" +
            "set NAME VALUE            move a slider or stepper, or set a switch (on/off)\n" +
            "pick TEXT                 pick an item of the open popup list (text or number)\n" +
            "answer TEXT               press a button of the open dialog (text or number)\n" +
            "touch NAME X Y            touch a canvas (game canvas: X Y on the 1024x576 game image; else in the element's units)\n" +
            "itemtap ITEM              tap the item canvas showing ITEM\n" +
            "itemdoubletap ITEM        double-tap the item canvas showing ITEM\n" +
            "draw X1 Y1 X2 Y2 ...      draw one stroke on the memo pad (element units)\n" +
            "back                      press the Android back button\n" +
            "background / resume       send the app to the background / bring it back\n" +
            "wait MS                   let MS milliseconds pass (timers, downloads)\n" +
            "png NAME FILE             save what a canvas (or item canvas) shows as PNG\n" +
            "audio                     what the speaker-less audio plays\n" +
            "urls                      web addresses opened in the browser\n" +
            "quit                      turn the device off";

        private readonly Activity activity;
        private readonly Window window;
        /// <summary>コマンドの間に起きたこと（ウィンドウのライフサイクル、ページの表示、進捗）</summary>
        private readonly List<string> events = new List<string>();
        /// <summary>見張っている要素</summary>
        private readonly HashSet<Element> watched = new HashSet<Element>();
        private bool inBackground;
        private Snapshot last;
        private long touchId;

        private DevicePhone(Activity activity, Window window)
        {
            this.activity = activity;
            this.window = window;
        }

        /// <summary>
        /// 端末を入れたアプリのデータのフォルダ（AppDataDirectory）
        /// </summary>
        public string DataDirectory
        {
            get { return DeviceStorage.AppDataDirectory; }
        }

        /// <summary>
        /// 電源が切られた（quit か PowerOff の後）
        /// </summary>
        public bool IsOff { get; private set; }

        /// <summary>
        /// 起動時の表示（アプリとページ）
        /// </summary>
        public string StartupText { get; private set; }

        /// <summary>
        /// 端末を起動し、アプリを Android と同じ手順で開始する
        /// </summary>
        /// <param name="dataDir">端末のフォルダ（アプリデータは その下の files、キャッシュは cache）。null なら既定（~/.norletor-device）</param>
        public static DevicePhone Start(string dataDir = null)
        {
            if (dataDir != null) { DeviceStorage.AppDataDirectory = Path.Combine(Path.GetFullPath(dataDir), "files"); }
            Assembly app = Assembly.Load("NorleTor");
            // Single throws when no type, or more than one, carries [Application], unlike Android,
            // where an app without such a class simply runs on the default Application.
            Type applicationType = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            // Single also throws when several activities set MainLauncher, which Android accepts
            // by giving each of them its own launcher icon.
            Type activityType = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

            // No Java object stands behind the application, so its handle is IntPtr.Zero, where on
            // Android the runtime passes the handle of the Java peer.
            var application = (Android.App.Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Launch();

            var phone = new DevicePhone(activity, ((Microsoft.Maui.MauiAppCompatActivity)activity).Window);
            UiThread.Invoke(() =>
            {
                phone.window.Activated += (s, e) => phone.events.Add("window: Activated");
                phone.window.Deactivated += (s, e) => phone.events.Add("window: Deactivated");
                phone.window.Stopped += (s, e) => phone.events.Add("window: Stopped");
                phone.window.Resumed += (s, e) => phone.events.Add("window: Resumed");
                phone.window.DescendantAdded += (s, e) => phone.watch(e.Element);
                foreach (Element element in ScreenReader.Walk(phone.window)) { phone.watch(element); }
            });
            var output = new StringBuilder();
            output.AppendLine("NorleTor started: " + applicationType.Name + ", " + activityType.Name + " (data: " + DeviceStorage.AppDataDirectory + ")");
            phone.settle(output, SETTLE_MS * 2);
            phone.last = phone.snapshot();
            output.Append(phone.show());
            phone.StartupText = output.ToString().TrimEnd();
            return phone;
        }

        /// <summary>
        /// コマンドの間にすぐ過ぎてしまうこと（ページが現れた、進捗バーが進んだ）を記録する（UI スレッドで）
        /// </summary>
        private void watch(Element element)
        {
            if (!watched.Add(element)) { return; }
            if (element is Page page) { page.Appearing += (s, e) => events.Add("appeared: " + page.GetType().Name); }
            if (element is ProgressBar bar)
            {
                bar.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName != nameof(ProgressBar.Progress)) { return; }
                    Element owner = bar;
                    while (owner != null && !(owner is Page)) { owner = owner.Parent; }
                    string name = owner == null ? null : ScreenReader.NamedElements((Page)owner).FirstOrDefault(n => n.Element == bar).Name;
                    events.Add(string.Format(CultureInfo.InvariantCulture, "progress: {0} {1:0.###}", name ?? "ProgressBar", bar.Progress));
                };
            }
        }

        /// <summary>
        /// コマンド 1 行を実行し、その出力（結果と、変わったこと）を返す
        /// </summary>
        public string Execute(string commandLine)
        {
            string line = (commandLine ?? "").Trim();
            if (line.Length == 0 || line.StartsWith('#')) { return ""; }
            if (IsOff) { return "the device is off"; }
            int space = line.IndexOf(' ');
            string command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string[] args = rest.Length == 0 ? Array.Empty<string>() : rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var output = new StringBuilder();
            int settleMs = SETTLE_MS;
            try
            {
                switch (command)
                {
                    case "show": output.Append(UiThread.Invoke(show)); return output.ToString().TrimEnd();
                    case "help": return HELP;
                    case "audio": return audio();
                    case "urls": return DeviceScreen.OpenedUrls.Count == 0 ? "no web address opened" : string.Join("\n", DeviceScreen.OpenedUrls.Select(u => "opened: " + u));
                    case "quit":
                        string before = inBackground ? "" : Execute("background") + "\n";
                        PowerOff();
                        return before + "device off";
                    case "tap": need(args, 1, "tap NAME"); output.AppendLine(onScreen(() => tap(args[0]))); break;
                    case "type": need(args, 1, "type NAME TEXT"); output.AppendLine(onScreen(() => type(args[0], rest.Substring(args[0].Length).Trim()))); break;
                    case "set": need(args, 2, "set NAME VALUE"); output.AppendLine(onScreen(() => set(args[0], args[1]))); break;
                    case "pick": need(args, 1, "pick TEXT"); output.AppendLine(onScreen(() => pick(rest))); break;
                    case "answer": need(args, 1, "answer TEXT"); output.AppendLine(answer(rest)); break;
                    case "touch": need(args, 3, "touch NAME X Y"); output.AppendLine(onScreen(() => touch(args[0], number(args[1]), number(args[2])))); break;
                    case "itemtap": need(args, 1, "itemtap ITEM"); output.AppendLine(onScreen(() => itemTap(rest, 1))); break;
                    case "itemdoubletap": need(args, 1, "itemdoubletap ITEM"); output.AppendLine(onScreen(() => itemTap(rest, 2))); break;
                    case "draw": output.AppendLine(onScreen(() => draw(args.Select(number).ToArray()))); break;
                    case "back": output.AppendLine(back()); break;
                    case "background": output.AppendLine(moveToBackground()); break;
                    case "resume": output.AppendLine(resume()); break;
                    case "wait": need(args, 1, "wait MS"); settleMs = (int)number(args[0]); output.AppendLine("waited " + settleMs + " ms"); break;
                    case "png": need(args, 2, "png NAME FILE"); output.AppendLine(UiThread.Invoke(() => png(args[0], rest.Substring(args[0].Length).Trim()))); break;
                    default: return "unknown command: " + command + " (type help)";
                }
            }
            catch (DeviceException ex)
            {
                output.AppendLine(ex.Message);
            }
            catch (Exception ex)
            {
                output.AppendLine("app error: " + describe(ex));
            }
            settle(output, settleMs);
            return output.ToString().TrimEnd();
        }

        /// <summary>
        /// 端末の電源を切る（前面のアプリは Android と同じく裏に回ってから止まり、画面は消える）
        /// </summary>
        public void PowerOff()
        {
            if (IsOff) { return; }
            if (!inBackground) { activity.MoveToBackground(); }
            try { UiThread.RunFor(TimeSpan.FromMilliseconds(SETTLE_MS)); }
            catch (Exception) { }
            DeviceScreen.Clear();
            IsOff = true;
        }

        /// <summary>
        /// UI スレッドに処理を進めさせ、アプリの未処理例外と、変わったことを書き足す
        /// </summary>
        private void settle(StringBuilder output, int ms)
        {
            try { UiThread.RunFor(TimeSpan.FromMilliseconds(ms)); }
            catch (Exception ex) { output.AppendLine("app error: " + describe(ex)); }
            Snapshot now = snapshot();
            if (last != null) { output.Append(diff(last, now)); }
            last = now;
        }

        /// <summary>
        /// 画面の操作を UI スレッドで行う（ダイアログが開いている時・裏に回っている時はできない）
        /// </summary>
        private string onScreen(Func<string> action)
        {
            checkScreen();
            return UiThread.Invoke(() =>
            {
                ScreenReader.Prepare(window);
                return action();
            });
        }

        /// <summary>
        /// 画面を操作できるか（裏に回っている時・ダイアログが開いている時はできない）
        /// </summary>
        private void checkScreen()
        {
            if (inBackground) { throw new DeviceException("the app is in the background (resume first)"); }
            if (DeviceScreen.CurrentDialog != null) { throw new DeviceException("a dialog is open (answer it first): " + DeviceScreen.CurrentDialog); }
        }

        /// <summary>最前面の層</summary>
        private Page top
        {
            get { return ScreenReader.Layers(window).Last(); }
        }

        /// <summary>
        /// 最前面の層から名前の要素を探す（見えていて有効でなければ操作できない）
        /// </summary>
        private VisualElement find(string name)
        {
            VisualElement view = ScreenReader.Find(top, name);
            if (view == null)
            {
                bool covered = ScreenReader.Layers(window).Any(l => ScreenReader.Find(l, name) != null);
                throw new DeviceException(covered ? name + " is under the popup " + top.GetType().Name : "no element named " + name + " on " + top.GetType().Name);
            }
            if (!ScreenReader.IsShown(view)) { throw new DeviceException(name + " is not visible"); }
            if (!view.IsEnabled) { throw new DeviceException(name + " is disabled"); }
            return view;
        }

        private string tap(string name)
        {
            VisualElement view = find(name);
            switch (view)
            {
                case IButton button:
                    button.Pressed();
                    button.Released();
                    button.Clicked();
                    return "tapped " + name;
                case Switch sw:
                    sw.IsToggled = !sw.IsToggled;
                    return "switched " + name + (sw.IsToggled ? " on" : " off");
                case CheckBox cb:
                    cb.IsChecked = !cb.IsChecked;
                    return "tapped " + name;
            }
            // タッチは、タップのジェスチャーを持つ最も近い要素（自分か親）に届く
            for (Element e = view; e is View v; e = e.Parent)
            {
                TapGestureRecognizer gesture = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (gesture == null) { continue; }
                MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);
                // The position given to the recognizer is always the centre of the view that holds
                // it, not where a finger would land, so code reading the tap position sees half of
                // Width and Height.
                Func<IElement, Point?> position = relativeTo => new Point(v.Width / 2, v.Height / 2);
                // One SendTapped call fires the recognizer whatever its NumberOfTapsRequired is,
                // while on Android a recognizer that needs two taps waits for both.
                sendTapped.Invoke(gesture, new object[] { v, position });
                return "tapped " + name + (v == view ? "" : " (tap gesture of " + v.GetType().Name + ")");
            }
            throw new DeviceException(name + " does not respond to taps");
        }

        private string type(string name, string text)
        {
            if (!(find(name) is InputView input)) { throw new DeviceException(name + " is not a text entry"); }
            if (input.MaxLength >= 0 && text.Length > input.MaxLength) { text = text.Substring(0, input.MaxLength); }
            input.Text = text;
            // Completed follows every typed text, as if the keyboard's done key were pressed at
            // once; on Android it comes only from that key, so a text change without Completed
            // cannot be made here.
            if (input is Entry entry) { ((IEntry)entry).Completed(); }
            else if (input is Editor editor) { ((IEditor)editor).Completed(); }
            return "typed " + ScreenReader.Quote(text) + " into " + name;
        }

        private string set(string name, string value)
        {
            switch (find(name))
            {
                case Slider slider: slider.Value = number(value); return "set " + name + " to " + slider.Value.ToString(CultureInfo.InvariantCulture);
                case Stepper stepper: stepper.Value = number(value); return "set " + name + " to " + stepper.Value.ToString(CultureInfo.InvariantCulture);
                case Switch sw: sw.IsToggled = value is "on" or "true" or "1"; return "set " + name + (sw.IsToggled ? " on" : " off");
                default: throw new DeviceException(name + " is not a slider, stepper or switch");
            }
        }

        /// <summary>
        /// 開いているポップアップのリストで項目を選ぶ（プラットフォームの CollectionView と同じく SelectedItem にする）
        /// </summary>
        private string pick(string text)
        {
            if (!(top is BasePopupPage)) { throw new DeviceException("no popup is open"); }
            ItemsView list = ScreenReader.Walk(top).OfType<ItemsView>().FirstOrDefault(ScreenReader.IsShown) ?? throw new DeviceException("the popup has no list");
            List<(object Item, View Cell)> cells = ScreenReader.Cells(list).ToList();
            int index = choose(cells.Select(c => ScreenReader.CellText(c.Item, c.Cell)).ToList(), text);
            if (index < 0) { throw new DeviceException("no item " + ScreenReader.Quote(text) + " in the popup list"); }
            if (!(list is SelectableItemsView selectable)) { throw new DeviceException("the popup list cannot be selected"); }
            selectable.SelectedItem = cells[index].Item;
            return "picked " + ScreenReader.Quote(ScreenReader.CellText(cells[index].Item, cells[index].Cell));
        }

        private string answer(string text)
        {
            DeviceDialog dialog = DeviceScreen.CurrentDialog ?? throw new DeviceException("no dialog is open");
            int index = choose(dialog.Buttons, text);
            if (index < 0) { throw new DeviceException("the dialog has no button " + ScreenReader.Quote(text) + ": " + dialog); }
            string button = dialog.Buttons[index];
            UiThread.Invoke(() => dialog.Answer(button));
            return "answered " + ScreenReader.Quote(button);
        }

        /// <summary>
        /// キャンバスを触る（押して離す）。ゲームのキャンバスではゲーム画像（1024x576）上の座標、ほかは要素の座標
        /// </summary>
        private string touch(string name, double x, double y)
        {
            if (!(find(name) is SKCanvasView canvas)) { throw new DeviceException(name + " is not a canvas"); }
            SKPoint pixel = canvas is GameCanvasView game
                ? new SKPoint((float)(game.GameScreenOriginX + x * game.Expand), (float)(game.GameScreenOriginY + y * game.Expand))
                : new SKPoint((float)(x * canvas.CanvasSize.Width / canvas.Width), (float)(y * canvas.CanvasSize.Height / canvas.Height));
            if (!tapCanvas(canvas, pixel)) { throw new DeviceException(name + " does not take touches"); }
            return string.Format(CultureInfo.InvariantCulture, "touched {0} at {1},{2} (pixel {3:0},{4:0})", name, x, y, pixel.X, pixel.Y);
        }

        private string itemTap(string itemName, int taps)
        {
            GameItemCanvasView canvas = ScreenReader.ItemCanvases(top).FirstOrDefault(c => c.ItemName == itemName && ScreenReader.IsShown(c))
                ?? throw new DeviceException("no item " + itemName + " is shown");
            var center = new SKPoint(canvas.CanvasSize.Width / 2, canvas.CanvasSize.Height / 2);
            for (int i = 0; i < taps; i++)
            {
                // 2 回目のタップの前に、少しの間 UI スレッドを進める
                if (i > 0) { UiThread.RunFor(TimeSpan.FromMilliseconds(Math.Min(DOUBLE_TAP_GAP_MS, canvas.DoubleTapTimeoutMs / 2))); }
                tapCanvas(canvas, center);
            }
            return (taps == 2 ? "double-tapped item " : "tapped item ") + itemName;
        }

        private bool tapCanvas(SKCanvasView canvas, SKPoint pixel)
        {
            long id = ++touchId;
            // A touch is only Pressed then Released at one point with one id, with no Moved
            // between and no time passing, unlike a finger on a real screen; the non-short-circuit
            // | still sends Released when Pressed was not taken.
            return canvas.DeliverTouch(id, SKTouchAction.Pressed, pixel) | canvas.DeliverTouch(id, SKTouchAction.Released, pixel, false);
        }

        /// <summary>
        /// メモ用紙に 1 本線を描く（タッチエフェクトに Pressed、Moved…、Released を渡す）
        /// </summary>
        private string draw(double[] coordinates)
        {
            if (coordinates.Length < 4 || coordinates.Length % 2 != 0) { throw new DeviceException("usage: draw X1 Y1 X2 Y2 ..."); }
            (VisualElement host, GamePlatformTouchEffect effect) = ScreenReader.Walk(top).OfType<VisualElement>()
                .SelectMany(e => e.Effects.OfType<GamePlatformTouchEffect>().Select(f => (e, f)))
                .FirstOrDefault(p => ScreenReader.IsShown(p.e));
            if (effect == null) { throw new DeviceException("nothing to draw on here"); }
            long id = ++touchId;
            int count = coordinates.Length / 2;
            for (int i = 0; i < count; i++)
            {
                var point = new Point(coordinates[2 * i], coordinates[2 * i + 1]);
                // A stroke has no time between its points, and the last point is both the final
                // Moved and the Released position, so a two-point stroke gives Pressed, Moved and
                // Released at once, where a finger spreads many Moved events over time.
                effect.OnTouch(id, i == 0 ? GameTouchActionType.Pressed : GameTouchActionType.Moved, point);
                if (i == count - 1) { effect.OnTouch(id, GameTouchActionType.Released, point); }
            }
            string name = ScreenReader.NamedElements(top).FirstOrDefault(n => n.Element == host).Name ?? host.GetType().Name;
            return "drew a stroke of " + count + " points on " + name;
        }

        private string png(string name, string file)
        {
            if (file.Length == 0) { throw new DeviceException("usage: png NAME FILE"); }
            ScreenReader.Prepare(window);
            SKCanvasView canvas = ScreenReader.Find(top, name) as SKCanvasView
                ?? ScreenReader.ItemCanvases(top).FirstOrDefault(c => c.ItemName == name)
                ?? throw new DeviceException("no canvas named " + name);
            if (canvas.LastSnapshot == null) { canvas.InvalidateSurface(); }
            if (canvas.LastSnapshot == null) { throw new DeviceException(name + " has no size yet, nothing painted"); }
            string path = Path.GetFullPath(file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            canvas.SaveSnapshotPng(path);
            return string.Format(CultureInfo.InvariantCulture, "saved {0} ({1}x{2}px) to {3}", name, canvas.CanvasSize.Width, canvas.CanvasSize.Height, path);
        }

        private string back()
        {
            // Back is refused while a dialog is open, while on Android the back key cancels a
            // cancelable AlertDialog; it is also refused in the background.
            checkScreen();
            activity.OnBackPressed();
            return "pressed back";
        }

        private string moveToBackground()
        {
            if (inBackground) { throw new DeviceException("the app is already in the background"); }
            activity.MoveToBackground();
            return "app sent to the background";
        }

        private string resume()
        {
            if (!inBackground) { throw new DeviceException("the app is not in the background"); }
            activity.ReturnToForeground();
            return "app brought back";
        }

        private static string audio()
        {
            var text = new StringBuilder();
            IReadOnlyList<AudioPlayer> playing = AudioLog.Playing;
            text.AppendLine(playing.Count == 0 ? "nothing playing" : string.Join("\n", playing.Select(p => "playing: " + p)));
            foreach (string played in AudioLog.History.TakeLast(5)) { text.AppendLine("played: " + played); }
            return text.ToString().TrimEnd();
        }

        /// <summary>
        /// show の表示（ページ、名前付き要素、アイテム、ポップアップのリスト、ダイアログ）
        /// </summary>
        private string show()
        {
            ScreenReader.Prepare(window);
            var text = new StringBuilder();
            List<Page> layers = ScreenReader.Layers(window);
            text.AppendLine("page: " + pageTitle());
            foreach (Page layer in layers)
            {
                if (layer != layers[0]) { text.AppendLine("popup: " + layer.GetType().Name); }
                foreach (string line in elementLines(layer).Values) { text.AppendLine("  " + line); }
            }
            foreach (DeviceDialog dialog in DeviceScreen.Dialogs) { text.AppendLine(dialogLine(dialog)); }
            if (inBackground) { text.AppendLine("(the app is in the background)"); }
            return text.ToString();
        }

        private string pageTitle()
        {
            string stack = string.Join(" > ", window.Navigation.NavigationStack.Select(p => p.GetType().Name));
            string modal = string.Concat(window.Navigation.ModalStack.Select(p => " + popup " + p.GetType().Name));
            Page page = ScreenReader.Layers(window)[0];
            return page.GetType().Name + modal + (window.Navigation.NavigationStack.Count > 1 ? " (stack: " + stack + ")" : "");
        }

        /// <summary>
        /// 層の要素の行（キー：名前、アイテム、リストの項目）
        /// </summary>
        private static Dictionary<string, string> elementLines(Page layer)
        {
            var lines = new Dictionary<string, string>();
            foreach ((string name, VisualElement view) in ScreenReader.NamedElements(layer))
            {
                lines.TryAdd(name, ScreenReader.Describe(name, view));
                if (view is ItemsView list && ScreenReader.IsShown(view))
                {
                    int i = 0;
                    foreach ((object item, View cell) in ScreenReader.Cells(list))
                    {
                        i++;
                        GameItemCanvasView canvas = ScreenReader.Walk(cell).OfType<GameItemCanvasView>().FirstOrDefault();
                        if (canvas == null) { lines.TryAdd(name + "#" + i, "  item " + i + ": " + ScreenReader.Quote(ScreenReader.CellText(item, cell))); }
                        else if (canvas.ItemName != null) { lines.TryAdd(name + "#" + i, "  " + ScreenReader.Describe("#" + i, canvas)); }
                    }
                }
            }
            return lines;
        }

        private static string dialogLine(DeviceDialog dialog)
        {
            int i = 0;
            return "dialog: " + ScreenReader.Quote(dialog.Title) + (dialog.Message != null ? " " + ScreenReader.Quote(dialog.Message) : "")
                + " buttons: " + string.Join(" / ", dialog.Buttons.Select(b => "[" + ++i + "] " + b));
        }

        /// <summary>
        /// いまの状態（比べるためのもの）
        /// </summary>
        private Snapshot snapshot()
        {
            var s = new Snapshot();
            UiThread.Invoke(() =>
            {
                ScreenReader.Prepare(window);
                s.Page = pageTitle();
                foreach (Page layer in ScreenReader.Layers(window))
                {
                    // キーはページごと（別のページの同じ名前は別の要素）
                    string page = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(layer) + ":";
                    foreach (KeyValuePair<string, string> pair in elementLines(layer)) { s.Elements[page + pair.Key] = pair.Value; }
                }
                s.Events.AddRange(events);
                events.Clear();
            });
            s.Dialogs.AddRange(DeviceScreen.Dialogs);
            s.Playing.UnionWith(AudioLog.Playing);
            s.AudioHistory = AudioLog.History.ToList();
            s.UrlCount = DeviceScreen.OpenedUrls.Count;
            string root = DeviceStorage.AppDataDirectory;
            foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
            {
                var info = new FileInfo(file);
                s.Files[Path.GetRelativePath(root, file)] = (info.Length, info.LastWriteTimeUtc);
            }
            return s;
        }

        /// <summary>
        /// 2 つの状態の違い
        /// </summary>
        private string diff(Snapshot before, Snapshot after)
        {
            var text = new StringBuilder();
            foreach (string e in after.Events)
            {
                text.AppendLine(e);
                if (e == "window: Stopped") { inBackground = true; }
                if (e == "window: Resumed") { inBackground = false; }
            }
            if (before.Page != after.Page) { text.AppendLine("page: " + before.Page + " -> " + after.Page); }
            foreach (KeyValuePair<string, string> pair in after.Elements)
            {
                if (!before.Elements.TryGetValue(pair.Key, out string old)) { text.AppendLine("  + " + pair.Value.Trim()); }
                else if (old != pair.Value) { text.AppendLine("  ~ " + pair.Value.Trim()); }
            }
            foreach (KeyValuePair<string, string> pair in before.Elements)
            {
                if (!after.Elements.ContainsKey(pair.Key) && after.Elements.Keys.Any(k => k.Split(':')[0] == pair.Key.Split(':')[0])) { text.AppendLine("  - " + pair.Value.Trim()); }
            }
            foreach (DeviceDialog d in before.Dialogs.Except(after.Dialogs)) { text.AppendLine("dialog closed: " + ScreenReader.Quote(d.Title)); }
            foreach (DeviceDialog d in after.Dialogs.Except(before.Dialogs)) { text.AppendLine(dialogLine(d)); }
            foreach (string started in newEntries(before.AudioHistory, after.AudioHistory)) { text.AppendLine("audio started: " + started); }
            foreach (AudioPlayer p in before.Playing.Except(after.Playing)) { text.AppendLine("audio stopped: " + p.Name); }
            foreach (string url in DeviceScreen.OpenedUrls.Skip(before.UrlCount)) { text.AppendLine("url opened: " + url); }
            foreach (KeyValuePair<string, (long, DateTime)> f in after.Files)
            {
                if (!before.Files.TryGetValue(f.Key, out (long, DateTime) old) || old != f.Value) { text.AppendLine("file written: " + f.Key + " (" + f.Value.Item1 + " bytes)"); }
            }
            foreach (string f in before.Files.Keys.Except(after.Files.Keys)) { text.AppendLine("file deleted: " + f); }
            return text.ToString();
        }

        /// <summary>
        /// 履歴（最新の一定件数）に増えた分
        /// </summary>
        private static IEnumerable<string> newEntries(List<string> before, List<string> after)
        {
            // 古い方の履歴の末尾に一致する位置を後ろから探し、その後を新しい分とする
            for (int overlap = Math.Min(before.Count, after.Count); overlap > 0; overlap--)
            {
                if (before.Skip(before.Count - overlap).SequenceEqual(after.Take(overlap))) { return after.Skip(overlap); }
            }
            return after;
        }

        /// <summary>
        /// 選択肢を文字列で選ぶ（一致、前後の空白を除いて一致、1 つだけ前方一致、1 からの番号の順に探す）
        /// </summary>
        /// <returns>位置（なければ -1）</returns>
        private static int choose(IReadOnlyList<string> choices, string text)
        {
            var list = choices.ToList();
            int index = list.IndexOf(text);
            if (index < 0) { index = list.FindIndex(c => c.Trim() == text); }
            if (index < 0 && list.Count(c => c.StartsWith(text, StringComparison.Ordinal)) == 1) { index = list.FindIndex(c => c.StartsWith(text, StringComparison.Ordinal)); }
            if (index < 0 && int.TryParse(text, out int n) && n >= 1 && n <= list.Count) { index = n - 1; }
            return index;
        }

        private static void need(string[] args, int count, string usage)
        {
            if (args.Length < count) { throw new DeviceException("usage: " + usage); }
        }

        private static double number(string text)
        {
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)) { throw new DeviceException("not a number: " + text); }
            return value;
        }

        private static string describe(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) { ex = ex.InnerException; }
            string where = ex.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Contains("NorleTor.") || l.Contains("EscapeGameFrameWork2.")) ?? "";
            return ex.GetType().Name + ": " + ex.Message + (where.Length > 0 ? " (" + where + ")" : "");
        }

        /// <summary>
        /// 端末から見た状態
        /// </summary>
        private sealed class Snapshot
        {
            public string Page;
            public readonly Dictionary<string, string> Elements = new Dictionary<string, string>();
            public readonly List<string> Events = new List<string>();
            public readonly List<DeviceDialog> Dialogs = new List<DeviceDialog>();
            public readonly HashSet<AudioPlayer> Playing = new HashSet<AudioPlayer>();
            public List<string> AudioHistory;
            public int UrlCount;
            public readonly Dictionary<string, (long, DateTime)> Files = new Dictionary<string, (long, DateTime)>();
        }

        /// <summary>
        /// ユーザーの操作ができない（画面に表示して続ける）
        /// </summary>
        private sealed class DeviceException : Exception
        {
            public DeviceException(string message) : base(message)
            {
            }
        }
    }
}
