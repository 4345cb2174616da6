namespace NorleTor.ViewModels;
public class LaunchPagePickerModel
{
    /// <summary>
    /// 連番
    /// </summary>
    public string No { get; set; }

    /// <summary>
    /// 表示文字列
    /// </summary>
    public string DisplayText { get; set; }

    /// <summary>
    /// ノート欄
    /// </summary>
    public string NoteText { get; set; }
}
