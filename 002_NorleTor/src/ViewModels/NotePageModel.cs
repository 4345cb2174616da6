using NorleTor.Models;

namespace NorleTor.ViewModels;

/// <summary>
/// ノート登録・編集画面のモデル
/// </summary>
public class NotePageModel
{
    private OperationModel ope;

    /// <summary>
    /// 選択されたシナリオのNo
    /// ゲームの途中経過は、このNoをキーとして格納される
    /// </summary>
    public string ScenarioNo { get; private set; }

    /// <summary>
    /// 付箋欄
    /// </summary>
    public string Mark { get; set; }

    /// <summary>
    /// 本文
    /// </summary>
    public string Text {  get; set; }

    /// <summary>
    /// 閉じるときに広告を表示するかどうか
    /// </summary>
    public bool IsAdDisplayWhenClosed { get; private set; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="note">ノートデータ（編集対象）</param>
    /// <param name="ope">操作モデル</param>
    /// <param name="isAdDisplayWhenClosed">閉じるときに広告を表示するかどうか</param>
    public NotePageModel(NoteDataModel note, OperationModel ope, bool isAdDisplayWhenClosed)
    {
        ScenarioNo = note.ScenarioNo;
        Mark = note.Mark;
        Text = note.Text;
        this.ope = ope;
        IsAdDisplayWhenClosed = isAdDisplayWhenClosed;
    }
}
