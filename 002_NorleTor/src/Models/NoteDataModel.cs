using System.Xml.Serialization;

namespace NorleTor.Models
{
    /// <summary>
    /// メモデータモデルクラスです。
    /// </summary>
    public class NoteDataModel
    {
        #region プロパティ
        /// <summary>
        /// シナリオ番号を取得または設定する。
        /// </summary>
        public string ScenarioNo { get; set; }

        /// <summary>
        /// 付箋情報を取得または設定する。
        /// </summary>
        public string Mark { get; set; }

        /// <summary>
        /// メモ情報を取得または設定する。
        /// </summary>
        public string Text { get; set; }
        #endregion
    }
}
