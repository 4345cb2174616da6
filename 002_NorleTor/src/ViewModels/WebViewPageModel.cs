using NorleTor.Models;

namespace NorleTor.ViewModels;

/// <summary>
/// WebView画面のモデル
/// </summary>
public class WebViewPageModel
{
    private ScenarioEntryModel entryModel;

    /// <summary>
    /// HTMLファイルのパス
    /// </summary>
    public string HtmlPath { get; private set; }

    // UI
    #region カラー

    /// <summary>
    /// 全体背景色
    /// </summary>
    public Color BackgroundColor => Color.FromArgb(entryModel.BackgroundColor);

    /// <summary>
    /// ボタン色
    /// </summary>
    public Color ButtonColor => Color.FromArgb(entryModel.ButtonColor);

    /// <summary>
    /// ボタンテキスト色
    /// </summary>
    public Color ButtonTextColor => Color.FromArgb(entryModel.ButtonTextColor);
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="entryModel">選択されたシナリオデータモデル</param>
    /// <param name="htmlPath">HTMLファイルのパス</param>
    public WebViewPageModel(ScenarioEntryModel entryModel, string htmlPath)
    {
        this.entryModel = entryModel;
        this.HtmlPath = htmlPath;
    }
}
