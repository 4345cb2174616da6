// NorleTor を動かす Android スマートフォンの代わり（スタンドイン端末）のうち、画面を読む部分。
// 表示中のページ（とその上のポップアップ）の名前付き要素を探して説明し、ハンドラーのない CollectionView の
// 項目をプラットフォームの CollectionView と同じように作って並べ（ItemTemplate から項目ごとに作り BindingContext = 項目）、
// 画面に現れたキャンバスを描かせる（プラットフォームの描画パスの代わり）。すべて UI スレッドで呼ぶ。
namespace NorleTor.Device
{
    using System.Globalization;
    using System.Reflection;
    using EscapeGameFrameWork2.CustomControl;
    using Microsoft.Maui.Controls.Internals;
    using SkiaSharp.Views.Maui.Controls;

    /// <summary>
    /// 画面の読み取り
    /// </summary>
    internal static class ScreenReader
    {
        /// <summary>作った項目（CollectionView ごと）</summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, RealizedItems> realized = new();
        /// <summary>前回画面に出ていたキャンバス</summary>
        private static HashSet<SKCanvasView> shownCanvases = new HashSet<SKCanvasView>();

        /// <summary>
        /// 画面の層（下から：ウィンドウのページ、その上のモーダル）。ナビゲーションページはその現在のページ
        /// </summary>
        public static List<Page> Layers(Window window)
        {
            var layers = new List<Page> { current(window.Page) };
            layers.AddRange(window.Navigation.ModalStack.Select(current));
            return layers;
        }

        /// <summary>
        /// 表示の準備：見えている CollectionView の項目を作って並べ、新たに画面に現れたキャンバスを描かせる
        /// </summary>
        public static void Prepare(Window window)
        {
            var shown = new HashSet<SKCanvasView>();
            foreach (Page layer in Layers(window))
            {
                foreach (ItemsView list in Walk(layer).OfType<ItemsView>().ToArray()) { realize(list); }
                foreach (SKCanvasView canvas in Walk(layer).OfType<SKCanvasView>())
                {
                    if (!IsShown(canvas) || !(canvas.Width > 0) || !(canvas.Height > 0)) { continue; }
                    shown.Add(canvas);
                    if (!shownCanvases.Contains(canvas) || canvas.LastSnapshot == null) { canvas.InvalidateSurface(); }
                }
            }
            shownCanvases = shown;
        }

        /// <summary>
        /// 要素とその子孫（論理ツリー、順に）
        /// </summary>
        public static IEnumerable<Element> Walk(Element element)
        {
            yield return element;
            foreach (Element child in ((IElementController)element).LogicalChildren.ToArray())
            {
                foreach (Element e in Walk(child)) { yield return e; }
            }
        }

        /// <summary>
        /// 層の中の名前付き要素（ツリー順）。XAML の x:Name（名前スコープ）で、コントロールが自分の XAML で自分に付けた名前は除く
        /// </summary>
        public static List<(string Name, VisualElement Element)> NamedElements(Page layer)
        {
            var names = new Dictionary<object, string>();
            List<Element> all = Walk(layer).ToList();
            foreach (Element e in all)
            {
                if (!(NameScope.GetNameScope(e) is INameScope scope)) { continue; }
                FieldInfo values = scope.GetType().GetField("_values", BindingFlags.Instance | BindingFlags.NonPublic);
                if (values?.GetValue(scope) is Dictionary<object, string> map)
                {
                    foreach (KeyValuePair<object, string> pair in map)
                    {
                        if (pair.Key != e) { names.TryAdd(pair.Key, pair.Value); }
                    }
                }
            }
            return all.OfType<VisualElement>().Where(names.ContainsKey).Select(e => (names[e], e)).ToList();
        }

        /// <summary>
        /// 層の中で名前の付いた要素を探す（画面に出ているものを優先）
        /// </summary>
        public static VisualElement Find(Page layer, string name)
        {
            List<VisualElement> found = NamedElements(layer).Where(n => n.Name == name).Select(n => n.Element).ToList();
            return found.FirstOrDefault(IsShown) ?? found.FirstOrDefault();
        }

        /// <summary>
        /// 層の中のアイテムのキャンバス（CollectionView の項目、アイテム名のあるもの）
        /// </summary>
        public static List<GameItemCanvasView> ItemCanvases(Page layer)
        {
            return Walk(layer).OfType<GameItemCanvasView>().Where(c => c.ItemName != null).ToList();
        }

        /// <summary>
        /// 作った項目（項目とその表示、作っていなければ空）
        /// </summary>
        public static IReadOnlyList<(object Item, View Cell)> Cells(ItemsView list)
        {
            return realized.TryGetValue(list, out RealizedItems r) ? r.Cells : Array.Empty<(object, View)>();
        }

        /// <summary>
        /// 項目の表示の文字列（中のラベルの文字列、なければ項目の文字列）
        /// </summary>
        public static string CellText(object item, View cell)
        {
            string text = string.Join(" ", Walk(cell).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)));
            return text.Length > 0 ? text : item?.ToString() ?? "";
        }

        /// <summary>
        /// 要素とその親（ページまで）がすべて IsVisible なら true
        /// </summary>
        public static bool IsShown(VisualElement view)
        {
            for (Element e = view; e != null && !(e is Window); e = e.Parent)
            {
                if (e is VisualElement v && !v.IsVisible) { return false; }
                if (e is Page) { break; }
            }
            return true;
        }

        /// <summary>
        /// 要素の説明（種類・名前・文字列や値・表示/有効）
        /// </summary>
        public static string Describe(string name, VisualElement view)
        {
            string value = valueOf(view);
            string flags = (IsShown(view) ? "" : " [hidden]") + (view.IsEnabled ? "" : " [disabled]");
            return view.GetType().Name + " " + name + (value.Length > 0 ? " " + value : "") + flags;
        }

        /// <summary>
        /// 文字列を 1 行で引用する
        /// </summary>
        public static string Quote(string text)
        {
            return text == null ? "null" : "\"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        private static string valueOf(VisualElement view)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (view)
            {
                case Button b: return Quote(b.Text);
                case ImageButton ib: return "image=" + source(ib.Source);
                case Image im: return "image=" + source(im.Source);
                case Label l: return Quote(l.Text);
                case InputView input: return Quote(input.Text);
                case Switch sw: return sw.IsToggled ? "on" : "off";
                case CheckBox cb: return cb.IsChecked ? "checked" : "unchecked";
                case Slider sl: return string.Format(inv, "value={0} ({1}..{2})", sl.Value, sl.Minimum, sl.Maximum);
                case Stepper st: return string.Format(inv, "value={0} ({1}..{2} step {3})", st.Value, st.Minimum, st.Maximum, st.Increment);
                case ProgressBar pb: return string.Format(inv, "progress={0:0.###}", pb.Progress);
                case ActivityIndicator ai: return ai.IsRunning ? "running" : "stopped";
                case GameItemCanvasView item: return "item=" + (item.ItemName ?? "-") + canvasSize(item);
                case SKCanvasView canvas: return canvasSize(canvas).Trim();
                case ItemsView list: return Cells(list).Count + " items";
                case WebView web: return web.Source is HtmlWebViewSource html ? "html (" + (html.Html?.Length ?? 0) + " chars)" : (web.Source as UrlWebViewSource)?.Url ?? "";
                default: return "";
            }
        }

        private static string canvasSize(SKCanvasView canvas)
        {
            return canvas.LastSnapshot == null ? " (not painted)" : string.Format(CultureInfo.InvariantCulture, " {0}x{1}px", canvas.CanvasSize.Width, canvas.CanvasSize.Height);
        }

        private static string source(ImageSource source)
        {
            return (source as FileImageSource)?.File ?? source?.ToString() ?? "none";
        }

        private static Page current(Page page)
        {
            return page is NavigationPage navigation && navigation.CurrentPage != null ? current(navigation.CurrentPage) : page;
        }

        /// <summary>
        /// プラットフォームの CollectionView と同じように、ItemsSource の項目ごとに ItemTemplate から表示を作り
        /// （BindingContext = 項目、CollectionView の論理上の子）、CollectionView の幅で縦に並べる
        /// </summary>
        private static void realize(ItemsView list)
        {
            RealizedItems state = realized.GetValue(list, _ => new RealizedItems());
            // An empty or null ItemsSource gives no cells here, and the EmptyView that the
            // platform CollectionView shows in that case is not created.
            List<object> items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (state.Source != list.ItemsSource || state.Template != list.ItemTemplate || !state.Cells.Select(c => c.Item).SequenceEqual(items))
            {
                foreach ((object _, View cell) in state.Cells) { list.RemoveLogicalChild(cell); }
                state.Cells.Clear();
                // Unlike the platform CollectionView, which makes views only for the items that
                // scroll into sight, every item in ItemsSource gets its cell here at once, so a
                // long list builds all of its cells.
                foreach (object item in items)
                {
                    DataTemplate template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                    View cell = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    list.AddLogicalChild(cell);
                    cell.BindingContext = item;
                    state.Cells.Add((item, cell));
                }
                state.Source = list.ItemsSource;
                state.Template = list.ItemTemplate;
            }
            // Cells are always stacked top to bottom at the list's width from y 0, while
            // ItemsLayout orientation, grid spans and item spacing, which the platform
            // CollectionView honours, are not read; a HeightRequest of 0 or more replaces the
            // measured height. For example, cells of 40, 60 and 40 are placed at y 0, 40 and 100.
            double width = list.Width > 0 ? list.Width : 0;
            double y = 0;
            foreach ((object _, View cell) in state.Cells)
            {
                Size size = ((IView)cell).Measure(width, double.PositiveInfinity);
                double height = cell.HeightRequest >= 0 ? cell.HeightRequest : size.Height;
                ((IView)cell).Arrange(new Rect(0, y, width, height));
                y += height;
            }
        }

        /// <summary>
        /// CollectionView に作った項目
        /// </summary>
        private sealed class RealizedItems
        {
            public System.Collections.IEnumerable Source;
            public DataTemplate Template;
            public readonly List<(object Item, View Cell)> Cells = new List<(object, View)>();
        }
    }
}
