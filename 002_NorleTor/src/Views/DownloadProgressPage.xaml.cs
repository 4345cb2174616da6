/*
 * Runs a download-then-unzip job through DownloadHelper once, when the page first appears, and
 * shows its progress. Each report goes to the main thread, where it switches the label text when
 * the unzip phase begins and moves the bar. When the job ends, the outcome is written to the
 * injected model as an error flag, and the page pops itself off the navigation stack.
 */
using NorleTor.Helpler;
using NorleTor.ViewModels;
using NorleTor.Views.Controls;
using NorleTor.Resources.Languages;
using Microsoft.Maui.ApplicationModel;

namespace NorleTor.Views
{
    public partial class DownloadProgressPage : ContentPage
    {
        // DI
        private DownloadProgressPageModel model;
        private bool isStarted = false;

        public DownloadProgressPage(DownloadProgressPageModel model)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            InitializeComponent();

            this.model = model;

            // On WinUI the bar is hidden and a spinning indicator is shown instead, so progress
            // values are not visible there.
            if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.WinUI)
            {
                DownloadingProgress.IsVisible = false;
                DownloadingIndicator.IsVisible = true;
                DownloadingIndicator.IsRunning = true;
            }

            ProgressLabel.Text = AppResources.DownloadProgressLabelText;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The flag stops a second run when the page reappears; it is cleared only after the
            // job finishes.
            if(isStarted==false)
            {
                isStarted = true;
                downloadAndUnzip();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private async void downloadAndUnzip()
        {
            DownloadingProgress.Progress = 0;
            var report = new Progress<DownloadProgressReport>();
            report.ProgressChanged += (s, args) =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (args.Task == DownloadTaskType.UNZIP)
                    {
                        ProgressLabel.Text = AppResources.UnzipProgressLabelText;
                    }
                    // The value is assigned straight to ProgressBar.Progress, which uses a 0 to 1
                    // range.
                    DownloadingProgress.Progress = args.TaskPercentComplete;
                });
            };

            // ダウンロード完了後の処理
            var ret = await DownloadHelper.CreateDownloadTask(model, report);
            // A positive result counts as success; zero or negative sets IsDownloadError.
            DownloadingIndicator.IsRunning = false;
            // ダウンロードエラー → ダウンロードエラー画面に
            model.IsDownloadError = (ret > 0) ? false : true;

            isStarted = false;
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the running job cannot be left.
            return true;
        }
    }
}
