namespace NorleTor.ViewModels;

/// <summary>
/// メモページの選択肢用データ
/// </summary>
public class MemoPagePickerModel
{
    /// <summary>
    /// メモソースリスト上のインデックス
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// 表示文字列
    /// </summary>
    public string DisplayText { get; set; }
}
