/*
 * Edits one note on its own page: a mark picked from a fixed list, a text entry of up to 100
 * characters, and a title that shows a character counter. Complete saves the model through
 * App.SaveNoteData and then closes the page; Cancel only closes it. When the model asks for it,
 * closing also starts loading an interstitial ad on Android or iOS. Four ad event handlers then
 * show the ad, or end the flow on failure or close, and unsubscribe themselves.
 */
using NorleTor.ViewModels;
using NorleTor.Views.Controls;

namespace NorleTor.Views;

public partial class NotePage : ContentPage
{
    /// <summary>
    /// Returning true marks the back press as handled, so the hardware back button never pops this
    /// page. The only ways out are Complete and Cancel.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return true;
    }

    /// <summary>
    /// Serves both as the entry's MaxLength and as the limit shown in the counter.
    /// </summary>
    private readonly int TEXT_EDITOR_MAXLEN = 100;
    /// <summary>
    /// The counter text, for example 37 characters of 100 gives "37/100".
    /// </summary>
    private readonly string TEXT_EDITOR_INFO_FORMAT = "{0}/{1}";
    private NotePageModel model;
    private ContentPage fromPage;

    public NotePage(NotePageModel model, ContentPage fromPage)
	{
        // With the bar and its back button hidden, the page has no built-in way to navigate back.
        NavigationPage.SetHasNavigationBar(this, false);
        NavigationPage.SetHasBackButton(this, false);

        InitializeComponent();

        this.model = model;
        this.fromPage = fromPage;

        MarkLabel.Text = NorleTor.Resources.Languages.AppResources.MarkLabelText;

        // iOS gets the native Picker and other platforms get DropDownButton. Both fill their list
        // from a copy of Constants.MARK_LIST and bind the selected item to the model's Mark
        // property.
        if(DeviceInfo.Platform == DevicePlatform.iOS)
        {
            var markPicker = new Picker
            {
                Title = NorleTor.Resources.Languages.AppResources.MarkLabelText,
                BackgroundColor = Colors.White,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center,
                BindingContext = model,
            };
            markPicker.ItemsSource = new List<string>(Constants.MARK_LIST);
            markPicker.SetBinding(Picker.SelectedItemProperty, "Mark");
            MarkStack.Add(markPicker);
        }
        else
        {
            var markDropDownButton = new DropDownButton
            {
                Title = NorleTor.Resources.Languages.AppResources.MarkLabelText,
                BackgroundColor = Colors.White,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center,
            };
            markDropDownButton.PickerHeightRequest = 300;
            markDropDownButton.BindingContext = model;
            markDropDownButton.ItemsSource = new List<string>(Constants.MARK_LIST);
            markDropDownButton.SetBinding(DropDownButton.CurrentItemProperty, "Mark");
            markDropDownButton.ItemTemplate = new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontSize = 18,
                    Padding = new Thickness(0, 5, 0, 5),
                };
                // The "." path binds the label to the item itself, which is the mark string.
                label.SetBinding(Label.TextProperty, ".");
                return label;
            });
            markDropDownButton.OpenPickerEvent += (s, e) =>
            {
                // The width is read only when the picker opens, after layout has measured
                // MarkLabel. The list is made twice as wide as that label.
                markDropDownButton.PickerWidthRequest = MarkLabel.Width * 2;
                markDropDownButton.IsDisplayPickerControl = true;
            };
            MarkStack.Add(markDropDownButton);
        }

        CompleteButton.Text = NorleTor.Resources.Languages.AppResources.CompleteText;
        // Saving happens before the close starts, so the save is done before any ad flow begins.
        CompleteButton.Clicked += (s, e) =>
        {
            App.SaveNoteData(model);
            handlePageClosed();
        };

        CancelButton.Text = NorleTor.Resources.Languages.AppResources.CancelText;
        // Unlike Complete, this does not call App.SaveNoteData.
        CancelButton.Clicked += (s, e) =>
        {
            handlePageClosed();
        };

        TextEntry.MaxLength = TEXT_EDITOR_MAXLEN;
        // The counter is refreshed only here and in the constructor, so it can lag behind the text
        // while the user is typing.
        TextEntry.Completed += (s, e) =>
        {
            updateMainTitleLabelText();

            // 強制閉鎖のトグル
            TextEntry.IsEnabled = false;
            TextEntry.IsEnabled = true;
        };
        TextEntry.BindingContext = model;

        updateMainTitleLabelText();
	}

	private void updateMainTitleLabelText()
	{
        // A null Text counts as 0. For ScenarioNo 3 and 12 characters, "12/100" becomes the second
        // argument of NoteTitleStringFormat.
        var formatStr = string.Format(TEXT_EDITOR_INFO_FORMAT, TextEntry.Text == null ? 0 : TextEntry.Text.Length, TEXT_EDITOR_MAXLEN);
        MainTitleLabel.Text = string.Format(NorleTor.Resources.Languages.AppResources.NoteTitleStringFormat, model.ScenarioNo, formatStr);
    }

    /// <summary>
    /// The pop at the end does not wait for the ad. The ad events may arrive after this page has
    /// left the stack.
    /// </summary>
    private async void handlePageClosed()
    {
        // When this is false, no handlers are added and afterInterstitialForQuitTiming is not
        // called.
        if(model.IsAdDisplayWhenClosed)
        {
            // ここで広告表示
            if(DeviceInfo.Platform == DevicePlatform.Android)
            {
                // The handlers are added each time the page closes. afterInterstitialForQuitTiming
                // removes them so they do not pile up over repeated closes.
                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialLoaded += interstitialForQuitTiming_OnInterstitialLoaded;
                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialFailedToLoad += interstitialForQuitTiming_OnInterstitialFailedToLoad;
                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialFailedToShow += interstitialForQuitTiming_OnInterstitialFailedToShow;
                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialClosed += interstitialForQuitTiming_OnInterstitialClosed;
                
                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.LoadInterstitial("<ANDROID_INTERSTITIAL_AD_UNIT_ID>");
            }
            else if(DeviceInfo.Platform == DevicePlatform.iOS)
            {
                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialLoaded += interstitialForQuitTiming_OnInterstitialLoaded;
                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialFailedToLoad += interstitialForQuitTiming_OnInterstitialFailedToLoad;
                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialFailedToShow += interstitialForQuitTiming_OnInterstitialFailedToShow;
                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialClosed += interstitialForQuitTiming_OnInterstitialClosed;

                Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.LoadInterstitial("<IOS_INTERSTITIAL_AD_UNIT_ID>");
            }
            else
            {
                // No ad exists on other platforms, so the final step runs at once.
                afterInterstitialForQuitTiming();
            }
        }

        await this.Navigation.PopAsync(true);
    }

    private void interstitialForQuitTiming_OnInterstitialLoaded(object? sender, EventArgs e)
    {
        // The closed or failed-to-show event that follows ends the flow.
        Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.ShowInterstitial();
    }

    private void interstitialForQuitTiming_OnInterstitialFailedToLoad(object? sender, EventArgs e)
    {
        // Load and show failures end the flow the same way a closed ad does.
        afterInterstitialForQuitTiming();
    }

    private void interstitialForQuitTiming_OnInterstitialFailedToShow(object? sender, EventArgs e)
    {
        afterInterstitialForQuitTiming();
    }

    private void interstitialForQuitTiming_OnInterstitialClosed(object? sender, EventArgs e)
    {
        afterInterstitialForQuitTiming();
    }

    private async void afterInterstitialForQuitTiming()
    {
        // Handlers were only added on these two platforms, so only there are they removed.
        if (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS)
        {
            Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialLoaded -= interstitialForQuitTiming_OnInterstitialLoaded;
            Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialFailedToLoad -= interstitialForQuitTiming_OnInterstitialFailedToLoad;
            Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialFailedToShow -= interstitialForQuitTiming_OnInterstitialFailedToShow;
            Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnInterstitialClosed -= interstitialForQuitTiming_OnInterstitialClosed;
        }
        App.IsLaunchPageVisible = true;
    }
}
