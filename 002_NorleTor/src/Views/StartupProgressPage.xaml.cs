/*
 * Full-screen startup page that hides navigation and back controls and, on first appearance, runs
 * the StartupHelper task with the injected model while filling a progress bar. On success it puts
 * a MainPage beneath itself and pops, so the main page replaces it. On a null result or an
 * exception it shows an alert and pops.
 */
namespace NorleTor.Views;

using NorleTor.Helper;
using NorleTor.Helpler;
using NorleTor.Resources.Languages;
using NorleTor.ViewModels;
using System.Diagnostics;

public partial class StartupProgressPage : ContentPage
{
    #region Fields

    private StartupProgressPageModel model;

    /// <summary>
    /// Keeps the startup task from starting again when the page reappears. It is reset after a
    /// success or a null result, but not after an exception.
    /// </summary>
    private bool isStarted = false;
    #endregion Fields 


    #region Constructors

    public StartupProgressPage(StartupProgressPageModel model)
	{
		NavigationPage.SetHasNavigationBar(this, false);
		NavigationPage.SetHasBackButton(this, false);

		InitializeComponent();

        this.model = model;
        StartupProgressLabel.Text = AppResources.StartupProgressLabelText;
	}


	#endregion Constructors 


	#region Methods

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (!this.isStarted)
        {
            this.isStarted = true;
            this.createGameMgr();
        }
    }

	private async void createGameMgr()
	{
        this.StartupProgressBar.Progress = 0;

        var progress = new Progress<StartupPrepareProgress>();
        progress.ProgressChanged += (s, args) =>
        {
            // Progress<T> captures the context at construction, here OnAppearing's UI thread, so
            // the bar is updated on that thread.
            this.StartupProgressBar.Progress = args.PercentComplete;
        };

        try
        {
            var mainModel = await StartupHelper.CreateStartupTask(model, progress);

            if (mainModel != null)
            {
                // Inserting MainPage below this page and then popping leaves no back entry to the
                // startup page.
                Navigation.InsertPageBefore(new MainPage(mainModel), this);
                await Navigation.PopAsync(true);

                App.IsLaunchPageVisible = false;
            }
            else
            {
                await this.DisplayAlert("Startup", "Startup failed...", "OK");
                await Navigation.PopAsync(true);
            }

            this.isStarted = false;
        }
        catch (Exception ex)
        {
            await this.DisplayAlert(ex.Message, ex.StackTrace, "OK");
            await Navigation.PopAsync(true);
        }
    }

    /// <summary>
    /// 戻るボタン無効化
    /// </summary>
	protected override bool OnBackButtonPressed()
	{

		return true;
	}

	#endregion Methods 

}//class
