/*
 * The settings menu opened from the launch screen. The constructor colours every control from
 * MenuPageModel, sets texts from localized AppResources, gives the BGM, SE and double-tap controls
 * the model as binding context, and disables each volume slider while its mute switch is on. The
 * help, privacy policy and thanks buttons push web pages, and the back button pops this page.
 * InitializeComponent must run before any named control is used.
 */
using NorleTor.ViewModels;
using NorleTor.Resources.Languages;
using EscapeGameFrameWork2.Util;

namespace NorleTor.Views;

public partial class MenuForLaunchPage : ContentPage {
    /// <summary>
    /// default! only silences the nullable warning; the constructor assigns the field.
    /// </summary>
    private MenuPageModel model = default!;

    protected override void OnDisappearing() {
        base.OnDisappearing();
    }

    public MenuForLaunchPage(MenuPageModel model) {
        // The navigation bar and its back button are hidden, so the page's own BackToLaunchButton
        // serves as the way back.
        NavigationPage.SetHasNavigationBar(this, false);
        NavigationPage.SetHasBackButton(this, false);

        // Creates the named controls from the XAML; every line below depends on this.
        InitializeComponent();

        this.model = model;

        // メイン
        this.MenuPageStack.BackgroundColor = this.model.BackgroundColor;

        // ナビゲーションバー
        this.BackToLaunchButton.TextColor = this.model.ButtonTextColor;
        this.BackToLaunchButton.BackgroundColor = this.model.ButtonColor;

        // メニュー
        this.MenuPageScrollView.BackgroundColor = this.model.MenuInnerColor;

        // The scheme throughout is: labels use TitleTextColor, switches, sliders and the stepper
        // get BorderColor as background, and buttons use ButtonColor with ButtonTextColor.
        this.BgmLabel.TextColor = this.model.TitleTextColor;

        this.BgmMuteLabel.TextColor = this.model.TitleTextColor;
        this.BgmMuteSwitch.BackgroundColor = this.model.BorderColor;

        this.BgmVolumeLabel.TextColor = this.model.TitleTextColor;
        this.BgmVolumeSlider.BackgroundColor = this.model.BorderColor;

        this.SeLabel.TextColor = this.model.TitleTextColor;

        this.SeMuteLabel.TextColor = this.model.TitleTextColor;
        this.SeMuteSwitch.BackgroundColor = this.model.BorderColor;

        this.SeVolumeLabel.TextColor = this.model.TitleTextColor;
        this.SeVolumeSlider.BackgroundColor = this.model.BorderColor;

        this.DetailSettingsLabel.TextColor = this.model.TitleTextColor;

        this.DoubleTapTimeoutLabel.TextColor = this.model.TitleTextColor;
        this.DoubleTapTimeoutValueLabel.TextColor = this.model.TitleTextColor;
        this.DoubleTapTimeoutStepper.BackgroundColor = this.model.BorderColor;

        this.HowToPlayButton.TextColor = this.model.ButtonTextColor;
        this.HowToPlayButton.BackgroundColor = this.model.ButtonColor;

        this.PrivacyPolicyButton.TextColor = this.model.ButtonTextColor;
        this.PrivacyPolicyButton.BackgroundColor = this.model.ButtonColor;

        this.ThanksToButton.TextColor = this.model.ButtonTextColor;
        this.ThanksToButton.BackgroundColor = this.model.ButtonColor;

        this.VersionLabel.TextColor = this.model.TitleTextColor;
        this.VersionStringLabel.TextColor = this.model.TitleTextColor;
        this.CopyrightLabel.TextColor = this.model.TitleTextColor;

        // メニュー
        this.BgmLabel.Text = AppResources.BgmLabelText;

        this.BgmMuteLabel.Text = AppResources.BgmMuteLabelText;

        this.BgmVolumeLabel.Text = AppResources.BgmVolumeLabelText;

        this.SeLabel.Text = AppResources.SeLabelText;

        this.SeMuteLabel.Text = AppResources.SeMuteLabelText;

        this.SeVolumeLabel.Text = AppResources.SeVolumeLabelText;

        this.DetailSettingsLabel.Text = AppResources.DetailSettingsLabelText;

        this.DoubleTapTimeoutLabel.Text = AppResources.DoubleTapTimeoutLabelText;

        // ナビゲーションバー
        this.BackToLaunchButton.Text = AppResources.BackToLaunchButtonText;

        // メニュー
        this.HowToPlayButton.Text = AppResources.HowToPlayButtonText;

        this.PrivacyPolicyButton.Text = AppResources.PrivacyPolicyButtonText;

        this.ThanksToButton.Text = AppResources.ThanksToButtonText;

        // VersionStringLabel gets no resource text; it is filled from IGameSystemInfo below.
        this.VersionLabel.Text = AppResources.VersionLabelText;

        this.CopyrightLabel.Text = AppResources.CopyrightLabelText;

        // The binding context is set on each control, not on the page, so only these controls get
        // the model.
        this.BgmMuteSwitch.BindingContext = this.model;
        this.BgmVolumeSlider.BindingContext = this.model;
        this.SeMuteSwitch.BindingContext = this.model;
        this.SeVolumeSlider.BindingContext = this.model;
        // The value label binds directly to the stepper's Value with a localized format string, so
        // it follows the stepper without going through the model.
        this.DoubleTapTimeoutValueLabel.SetBinding(Label.TextProperty, new Binding("Value", source: this.DoubleTapTimeoutStepper, stringFormat: AppResources.DoubleTapTimeoutValueLabelStringFormat));
        this.DoubleTapTimeoutStepper.BindingContext = this.model;

        // An IGameSystemInfo implementation must be registered with DependencyService before this
        // page is built, because the version text comes from it.
        var gameSystemInfo = DependencyService.Get<IGameSystemInfo>();
        this.VersionStringLabel.Text = gameSystemInfo.GetAppVersionString();

        // For example, turning BGM mute on gives e.Value true and disables the BGM slider; turning
        // it off enables the slider again.
        this.BgmMuteSwitch.Toggled += (s, e) => {
            this.BgmVolumeSlider.IsEnabled = !e.Value;
        };

        this.SeMuteSwitch.Toggled += (s, e) => {
            this.SeVolumeSlider.IsEnabled = !e.Value;
        };
        // Toggled fires only on later changes, so the current switch state is applied once here.
        this.BgmVolumeSlider.IsEnabled = !this.BgmMuteSwitch.IsToggled;
        this.SeVolumeSlider.IsEnabled = !this.SeMuteSwitch.IsToggled;

        // ウェブページの表示はとりあえず最前面で表示
        this.HowToPlayButton.Clicked += (s, e) => {
            // Each click pushes a new WebViewPage onto the stack; the returned task is not
            // awaited.
            Navigation.PushAsync(new WebViewPage(App.CreateWebViewPageModel(AppResources.HowToPlayFilepath)));
        };

        this.PrivacyPolicyButton.Clicked += (s, e) => {
            Navigation.PushAsync(new WebViewPage(App.CreateWebViewPageModel(AppResources.PrivacyPolicyFilepath)));
        };

        this.ThanksToButton.Clicked += (s, e) => {
            Navigation.PushAsync(new WebViewPage(App.CreateWebViewPageModel(AppResources.ThanksToFilepath)));
        };

        this.BackToLaunchButton.Clicked += (s, e) => {
            // Removes this page from the stack and returns to the page that pushed it.
            Navigation.PopAsync();
        };
    }
}
