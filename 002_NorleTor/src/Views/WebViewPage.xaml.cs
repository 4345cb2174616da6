/*
 * Full-screen page that loads an embedded HTML resource, named by the page model, into a WebView.
 * It also applies the model's background and button colours, and it closes through a localized
 * button that pops the page.
 */
using NorleTor.ViewModels;
using System.Reflection;

namespace NorleTor.Views;

public partial class WebViewPage : ContentPage
{

    public interface IBaseUrl
	{
        string Get();
    }

    public WebViewPage(WebViewPageModel model)
	{
		NavigationPage.SetHasNavigationBar(this, false);
		NavigationPage.SetHasBackButton(this, false);

        InitializeComponent();

        this.WebViewStack.BackgroundColor = model.BackgroundColor;
        this.CloseButton.TextColor = model.ButtonTextColor;
        this.CloseButton.BackgroundColor = model.ButtonColor;

        var htmlSource = new HtmlWebViewSource();
        // HtmlPath must name a manifest resource in this assembly. Otherwise the stream is null
        // and the StreamReader constructor throws.
        using (var stream = typeof(WebViewPage).GetTypeInfo().Assembly.
             GetManifestResourceStream(model.HtmlPath))
        using (var reader = new System.IO.StreamReader(stream))
        {
            htmlSource.Html = reader.ReadToEnd();
        }

        //読み込んだHtmlを表示
        this.MainWebView.Source = htmlSource;

        this.CloseButton.Text = NorleTor.Resources.Languages.AppResources.CloseButtonText;
        this.CloseButton.Clicked += (s, e) =>
        {
            this.Navigation.PopAsync(true);
        };
    }
}
