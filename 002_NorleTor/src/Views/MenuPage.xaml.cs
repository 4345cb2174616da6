/*
 * Builds the in-game menu page. The constructor copies colors and enable flags from a
 * MenuPageModel onto the XAML controls, fills in localized texts, and wires each control's events.
 * The audio switches and sliders and the double-tap stepper take the model as their binding
 * context. Save, load, auto-load and reset first ask for confirmation, then store a RequestType in
 * model.RequestFlag and pop this page, so code holding the same model can read the request after
 * the pop. The how-to-play, privacy and thanks buttons push a WebViewPage for a localized file
 * path.
 */
using EscapeGameFrameWork2.Util;
using NorleTor.Models;
using NorleTor.Resources.Languages;
using NorleTor.ViewModels;

namespace NorleTor.Views;

/// <summary>
/// メニューページ
/// </summary>
public partial class MenuPage : ContentPage
{
    /// <summary>
    /// ページに紐づくModel
    /// </summary>
    private MenuPageModel model;

    /// <summary>
    /// ページが表示中ではなくなるときには呼ばれる
    /// </summary>
    protected override void OnDisappearing()
    {
        // Adds nothing beyond the base behavior, so the handlers attached in the constructor are
        // not detached when the page disappears.
        base.OnDisappearing();
    }

    /// <summary>
    /// インスタンスの初期化
    /// </summary>
    /// <param name="model">ページに紐づくModel</param>
    public MenuPage(MenuPageModel model)
	{
        //ナビゲーションバーの無効化
        NavigationPage.SetHasNavigationBar(this, false);

        //戻るボタンの無効化
        NavigationPage.SetHasBackButton(this, false);

		// The named controls used below are only available after InitializeComponent has loaded
		// the XAML, so every styling and wiring step must follow this call.
		InitializeComponent();

        this.model = model;
        // Colors are read from the model once and assigned, not bound, so changing them on the
        // model later does not restyle the page.
        MenuPageStack.BackgroundColor = model.BackgroundColor;

        BackToMainButton.TextColor = model.ButtonTextColor;
        BackToMainButton.BackgroundColor = model.ButtonColor;

        MenuPageScrollView.BackgroundColor = model.MenuInnerColor;

        SaveButton.TextColor = model.ButtonTextColor;
        SaveButton.BackgroundColor = model.ButtonColor;

        LoadButton.TextColor = model.ButtonTextColor;
        LoadButton.BackgroundColor = model.ButtonColor;

        LoadFromAutoButton.TextColor = model.ButtonTextColor;
        LoadFromAutoButton.BackgroundColor = model.ButtonColor;

        ResetButton.TextColor = model.ButtonTextColor;
        ResetButton.BackgroundColor = model.ButtonColor;

        BgmLabel.TextColor = model.TitleTextColor;

        BgmMuteLabel.TextColor = model.TitleTextColor;
        BgmMuteSwitch.BackgroundColor = model.MenuControlInnerColor;

        BgmVolumeLabel.TextColor = model.TitleTextColor;
        BgmVolumeSlider.BackgroundColor = model.MenuControlInnerColor;

        SeLabel.TextColor = model.TitleTextColor;

        SeMuteLabel.TextColor = model.TitleTextColor;
        SeMuteSwitch.BackgroundColor = model.MenuControlInnerColor;

        SeVolumeLabel.TextColor = model.TitleTextColor;
        SeVolumeSlider.BackgroundColor = model.MenuControlInnerColor;

        DetailSettingsLabel.TextColor = model.TitleTextColor;

        DoubleTapTimeoutLabel.TextColor = model.TitleTextColor;
        DoubleTapTimeoutValueLabel.TextColor = model.TitleTextColor;
        DoubleTapTimeoutStepper.BackgroundColor = model.MenuControlInnerColor;

        HowToPlayButton.TextColor = model.ButtonTextColor;
        HowToPlayButton.BackgroundColor = model.ButtonColor;

        PrivacyPolicyButton.TextColor = model.ButtonTextColor;
        PrivacyPolicyButton.BackgroundColor = model.ButtonColor;

        ThanksToButton.TextColor = model.ButtonTextColor;
        ThanksToButton.BackgroundColor = model.ButtonColor;

        VersionLabel.TextColor = model.TitleTextColor;
        VersionStringLabel.TextColor = model.TitleTextColor;

        ScenarioVersionLabel.TextColor = model.TitleTextColor;
        ScenarioVersionStringLabel.TextColor = model.TitleTextColor;

        CopyrightLabel.TextColor = model.TitleTextColor;

        // Resources配下の文言設定情報から値を設定する
        BgmLabel.Text = AppResources.BgmLabelText;

        BgmMuteLabel.Text = AppResources.BgmMuteLabelText;
        
        BgmVolumeLabel.Text = AppResources.BgmVolumeLabelText;
        
        SeLabel.Text = AppResources.SeLabelText;
        
        SeMuteLabel.Text = AppResources.SeMuteLabelText;
        
        SeVolumeLabel.Text = AppResources.SeVolumeLabelText;

        DetailSettingsLabel.Text = AppResources.DetailSettingsLabelText;
        
        DoubleTapTimeoutLabel.Text = AppResources.DoubleTapTimeoutLabelText;

        SaveButton.Text = AppResources.SaveButtonText;
        LoadButton.Text = AppResources.LoadButtonText;
        LoadFromAutoButton.Text = AppResources.LoadFromAutoButtonText;
        ResetButton.Text = AppResources.ResetButtonText;
        BackToMainButton.Text = AppResources.BackToMainButtonText;
        HowToPlayButton.Text = AppResources.HowToPlayButtonText;
        PrivacyPolicyButton.Text = AppResources.PrivacyPolicyButtonText;
        ThanksToButton.Text = AppResources.ThanksToButtonText;
        VersionLabel.Text = AppResources.VersionLabelText;
        ScenarioVersionLabel.Text = AppResources.ScenarioVersionLabelText;
        CopyrightLabel.Text = AppResources.CopyrightLabelText;

        // Enable flags are also read only at construction time; later changes on the model are not
        // reflected on these buttons.
        SaveButton.IsEnabled = model.IsManualSaveEnabled;
        LoadButton.IsEnabled = model.IsLoadEnabled;
        LoadFromAutoButton.IsEnabled = model.IsLoadFromAutoEnabled;
        ResetButton.IsEnabled = model.IsResetEnabled;

        // 音声再生制御関連はModelから値を引っ張る
        BgmMuteSwitch.BindingContext = model;
        // Only the binding context is set here; no SetBinding call is made for these controls in
        // this constructor.
        BgmVolumeSlider.BindingContext = model;
        
        SeMuteSwitch.BindingContext = model;
        SeVolumeSlider.BindingContext = model;

        // The value label is bound to the stepper itself rather than to the model, and it shows
        // the stepper's Value run through the localized format string.
        DoubleTapTimeoutValueLabel.SetBinding(Label.TextProperty,
         new Binding("Value",
         stringFormat: AppResources.DoubleTapTimeoutValueLabelStringFormat,
         source: DoubleTapTimeoutStepper));
        DoubleTapTimeoutStepper.BindingContext = model;

        // バージョン表記はシステム情報から引っ張る
        var gameSystemInfo = DependencyService.Get<IGameSystemInfo>();

        // Precondition: an IGameSystemInfo implementation must be registered with
        // DependencyService, because the result is used without a check.
        VersionStringLabel.Text = gameSystemInfo.GetAppVersionString();
        
        ScenarioVersionStringLabel.Text = model.ScenarioVersion;

        BgmMuteSwitch.Toggled += (s, e) =>
        {
            // e.Value is the switch's new state, so switching mute on (true) disables the volume
            // slider and switching it off enables it again.
            BgmVolumeSlider.IsEnabled = !e.Value;
        };

        SeMuteSwitch.Toggled += (s, e) =>
        {
            SeVolumeSlider.IsEnabled = !e.Value;
        };
        // Toggled fires only on later changes, so each slider's enabled state is synced once here
        // with its switch's current state.
        BgmVolumeSlider.IsEnabled = !BgmMuteSwitch.IsToggled;
        SeVolumeSlider.IsEnabled = !SeMuteSwitch.IsToggled;

        SaveButton.Clicked += async (s, e) =>
        {
            // DisplayAlert with accept and cancel texts returns true only when OK is chosen. On
            // cancel, the model and the navigation stack stay untouched.
            if (await DisplayAlert(AppResources.ConfirmText,
                AppResources.SaveConfirmText,
                AppResources.OkText,
                AppResources.CancelText))
            {
                // The request is stored before popping, so it is already on the model when the
                // menu leaves the stack.
                model.RequestFlag = RequestType.Save;
                await Navigation.PopAsync();
            }
        };

        LoadButton.Clicked += async (s, e) =>
        {
            if (await DisplayAlert(AppResources.ConfirmText,
                AppResources.LoadConfirmText,
                AppResources.OkText,
                AppResources.CancelText))
            {
                // Same confirm-then-pop pattern as save, with the load confirmation text and the
                // Load request.
                model.RequestFlag = RequestType.Load;
                await Navigation.PopAsync(true);
            }
        };

        LoadFromAutoButton.Clicked += async (s, e) =>
        {
            if (await DisplayAlert(AppResources.ConfirmText,
                AppResources.AutoLoadConfirmText,
                AppResources.OkText,
                AppResources.CancelText))
            {
                // Same pattern, requesting a load from the automatic save.
                model.RequestFlag = RequestType.LoadFromAuto;
                await Navigation.PopAsync(true);
            }
        };

        ResetButton.Clicked += async (s, e) =>
        {
            if (await DisplayAlert(AppResources.ConfirmText,
                AppResources.ResetConfirmText,
                AppResources.OkText,
                AppResources.CancelText))
            {
                // Same pattern, requesting a reset.
                model.RequestFlag = RequestType.Reset;
                await Navigation.PopAsync(true);
            }
        };

        HowToPlayButton.Clicked += (s, e) =>
        {
            // Each tap builds a fresh page model from the current scenario number and the
            // localized how-to-play file path.
            var webViewPageModel = App.CreateWebViewPageModel(this.model.ScenarioNo,
                AppResources.HowToPlayFilepath);

            // PushAsync is not awaited, so the handler returns while the transition is still
            // running. The menu stays on the stack beneath the web page.
            Navigation.PushAsync(new WebViewPage(webViewPageModel), true);
        };

        PrivacyPolicyButton.Clicked += (s, e) =>
        {
            // Same as how-to-play, using the privacy policy file path.
            var webViewPageModel = App.CreateWebViewPageModel(this.model.ScenarioNo,
                AppResources.PrivacyPolicyFilepath);

            Navigation.PushAsync(new WebViewPage(webViewPageModel), true);
        };

        ThanksToButton.Clicked += (s, e) =>
        {
            // Same as how-to-play, using the thanks file path.
            var webViewPageModel = App.CreateWebViewPageModel(this.model.ScenarioNo,
                AppResources.ThanksToFilepath);

            Navigation.PushAsync(new WebViewPage(webViewPageModel), true);
        };

        BackToMainButton.Clicked += (s, e) =>
        {
            // Returns without setting RequestFlag, so the model keeps whatever request value it
            // already held.
            Navigation.PopAsync(true);
        };
    }
}
