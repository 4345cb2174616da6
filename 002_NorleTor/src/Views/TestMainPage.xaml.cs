/*
 * Content page whose constructor loads the layout defined in its paired XAML file.
 */
namespace NorleTor.Views;

public partial class TestMainPage : ContentPage
{
	/// <summary>
	/// Internal, so only code in this assembly can read or set it; it starts false.
	/// </summary>
	internal bool AudioOffMode { get; set; }

	public TestMainPage()
    {
		InitializeComponent();
	}

	//自動保存
	public void AutoDataSave()
	{
		

	}

	public void Dispose()
	{
		
	}
	//終了時処理2
	public void HandlePagePopped()
	{
	}
}
