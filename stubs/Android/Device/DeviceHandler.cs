// MAUI の Android 層のハンドラー（ウィンドウやページを Android の画面に表示する部分）の代わり。
// 描画はしないが、MauiContext を持ち、そのサービスで DisplayAlert・DisplayActionSheet を DeviceScreen のダイアログにする。
namespace Android.Device
{
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Maui.Controls.Internals;

    /// <summary>
    /// この端末のウィンドウ・ページのハンドラー
    /// </summary>
    public sealed class DeviceHandler : IViewHandler
    {
        /// <summary>MAUI がアラートを出す時に MauiContext から探すサービスのキー</summary>
        public const string DISPLAY_ALERT_KEY = "Microsoft.Maui.Controls.DisplayAlert";
        /// <summary>MAUI がアクションシートを出す時に MauiContext から探すサービスのキー</summary>
        public const string DISPLAY_ACTION_SHEET_KEY = "Microsoft.Maui.Controls.DisplayActionSheet";

        /// <summary>ページの配置をやり直す要求（Show で付けたハンドラーだけが持つ）</summary>
        private Action requestLayout;

        public DeviceHandler(IMauiContext context)
        {
            MauiContext = context;
        }

        public IMauiContext MauiContext { get; private set; }

        public IElement VirtualView { get; private set; }

        IView IViewHandler.VirtualView => VirtualView as IView;

        /// <summary>
        /// Always null here, whereas MAUI's Android handlers hold a native Android view, so nothing
        /// is drawn.
        /// </summary>
        public object PlatformView => null;

        public object ContainerView => null;

        public bool HasContainer { get; set; }

        /// <summary>
        /// アプリのサービスに、ダイアログを DeviceScreen に出すサービスを加えた MauiContext を作る
        /// </summary>
        public static IMauiContext CreateContext(IServiceProvider services)
        {
            return new MauiContext(new DeviceServices(services));
        }

        /// <summary>
        /// ウィンドウと、その中に現れるページ（ナビゲーションやモーダルで積まれるものも）にハンドラーを付けて画面に出す
        /// </summary>
        public static void Show(Window window, IMauiContext context)
        {
            bool scheduled = false;
            Action requestLayout = () =>
            {
                if (scheduled) { return; }
                scheduled = true;
                UiThread.Dispatcher.Dispatch(() => { scheduled = false; layout(window); });
            };
            window.Handler = new DeviceHandler(context) { requestLayout = requestLayout };
            window.DescendantAdded += (s, e) => attach(e.Element, context, requestLayout);
            foreach (Element element in ((IElementController)window).Descendants().ToArray()) { attach(element, context, requestLayout); }
            requestLayout();
        }

        /// <summary>
        /// ハンドラーのないページとレイアウト（子を並べる要素）にハンドラーを付ける
        /// </summary>
        private static void attach(Element element, IMauiContext context, Action requestLayout)
        {
            // Only pages and layouts get a handler here, and other controls such as labels get
            // none, unlike MAUI, which gives every view it shows a handler.
            if ((element is Page || element is ICrossPlatformLayout) && element is VisualElement view && view.Handler == null)
            {
                view.Handler = new DeviceHandler(context) { requestLayout = requestLayout };
            }
        }

        /// <summary>
        /// 表示中のページ（最前面のモーダル、なければウィンドウのページ、ナビゲーションならその現在のページも）を画面全体の大きさに配置する
        /// </summary>
        private static void layout(Window window)
        {
            DisplayInfo display = DeviceScreen.MainDisplayInfo;
            var screen = new Rect(0, 0, display.Width / display.Density, display.Height / display.Density);
            Page page = window.Navigation.ModalStack.LastOrDefault() ?? window.Page;
            while (page != null)
            {
                ((IView)page).Measure(screen.Width, screen.Height);
                ((IView)page).Arrange(screen);
                page = (page as NavigationPage)?.CurrentPage;
            }
        }

        public void SetMauiContext(IMauiContext mauiContext)
        {
            MauiContext = mauiContext;
        }

        public void SetVirtualView(IElement view)
        {
            VirtualView = view;
        }

        /// <summary>
        /// Empty here, so property changes reach no native view, whereas MAUI handlers run their
        /// property mapper to push each change to the platform view.
        /// </summary>
        public void UpdateValue(string property)
        {
        }

        /// <summary>
        /// ナビゲーションの要求を受けたら画面の切り替えを終えたことを UI スレッドで伝え、
        /// 大きさの再計算の要求やナビゲーションの後はページの配置をやり直す
        /// </summary>
        public void Invoke(string command, object args)
        {
            if (command == nameof(IStackNavigation.RequestNavigation) && VirtualView is IStackNavigation navigation)
            {
                // Navigation is reported finished on the next UI-thread turn with no page
                // transition, while MAUI on Android reports it only after its native transition
                // completes.
                UiThread.Dispatcher.Dispatch(() => navigation.NavigationFinished(((NavigationRequest)args).NavigationStack));
            }
            else if (command != nameof(IView.InvalidateMeasure))
            {
                return;
            }
            requestLayout?.Invoke();
        }

        public void DisconnectHandler()
        {
            VirtualView = null;
        }

        /// <summary>
        /// 望む大きさ（レイアウトなら子を測った大きさ、それ以外は 0）
        /// </summary>
        public Size GetDesiredSize(double widthConstraint, double heightConstraint)
        {
            // Views that are not layouts measure as zero here, while MAUI handlers measure their
            // native view.
            return (VirtualView as ICrossPlatformLayout)?.CrossPlatformMeasure(widthConstraint, heightConstraint) ?? Size.Zero;
        }

        /// <summary>
        /// 配置された枠の中に子を並べる（レイアウトの場合）
        /// </summary>
        public void PlatformArrange(Rect frame)
        {
            (VirtualView as ICrossPlatformLayout)?.CrossPlatformArrange(new Rect(Point.Zero, frame.Size));
        }

        /// <summary>
        /// アラートを DeviceScreen のダイアログに出し、押されたのが肯定のボタンなら true
        /// </summary>
        private static async Task<bool> displayAlert(Page page, AlertArguments args)
        {
            string answer = await DeviceScreen.OpenDialog(args.Title, args.Message, new[] { args.Cancel, args.Accept }).Result;
            return args.Accept != null && answer == args.Accept;
        }

        /// <summary>
        /// アクションシートを DeviceScreen のダイアログに出し、押されたボタンの文字列を返す
        /// </summary>
        private static Task<string> displayActionSheet(Page page, ActionSheetArguments args)
        {
            var buttons = new List<string> { args.Destruction };
            buttons.AddRange(args.Buttons);
            buttons.Add(args.Cancel);
            return DeviceScreen.OpenDialog(args.Title, null, buttons).Result;
        }

        /// <summary>
        /// アプリのサービスにダイアログのサービスを加えたサービス
        /// </summary>
        private sealed class DeviceServices : IKeyedServiceProvider
        {
            private readonly IServiceProvider services;

            public DeviceServices(IServiceProvider services)
            {
                this.services = services;
            }

            public object GetService(Type serviceType)
            {
                return services.GetService(serviceType);
            }

            public object GetKeyedService(Type serviceType, object serviceKey)
            {
                if (DISPLAY_ALERT_KEY.Equals(serviceKey) && serviceType == typeof(Func<Page, AlertArguments, Task<bool>>))
                {
                    return new Func<Page, AlertArguments, Task<bool>>(displayAlert);
                }
                if (DISPLAY_ACTION_SHEET_KEY.Equals(serviceKey) && serviceType == typeof(Func<Page, ActionSheetArguments, Task<string>>))
                {
                    return new Func<Page, ActionSheetArguments, Task<string>>(displayActionSheet);
                }
                return (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);
            }

            public object GetRequiredKeyedService(Type serviceType, object serviceKey)
            {
                return GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException("No service for type " + serviceType + " with key " + serviceKey + ".");
            }
        }
    }
}
