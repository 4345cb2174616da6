/*
 * Keeps, per scenario, the names of hints already viewed and the number of views left, stored as
 * XML in the app data folder. The constructor starts from a fresh model with the hint limit and an
 * empty list, then replaces it with the file's contents when the file exists. Callers read or set
 * ReferableCount and add names, and must call SaveCurrent to write the changes, since nothing is
 * saved on its own.
 */
using NorleTor.Models;
using System.Xml.Serialization;

namespace NorleTor.Helper
{
    /// <summary>
    /// 参照済みヒント管理クラス
    /// </summary>
    public class RefferedHintManager
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        private const string REFFERED_HINT_FILENAME_FORMAT = "RefH_{0}.dat";

        /// <summary>
        /// ファイルパス
        /// </summary>
        private string fullPath;

        /// <summary>
        /// データモデル
        /// </summary>
        private HintRefferDataModel model;

        /// <summary>
        /// 残りヒント参照可能回数
        /// </summary>
        public int ReferableCount
        {
            get
            {
                return this.model.ReferableCount;
            }

            set
            {
                this.model.ReferableCount = value;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scenarioNo">シナリオ名</param>
        public RefferedHintManager(string scenarioNo)
        {
            this.model = new HintRefferDataModel()
            {
                ReferableCount = Constants.HINT_LIMIT_COUNT,
                NameList = new List<string>()
            };

            // The file name carries the scenario number, so scenario "3" gives RefH_3.dat and each
            // scenario keeps its own record.
            this.fullPath = Path.Combine(FileSystem.Current.AppDataDirectory, string.Format(REFFERED_HINT_FILENAME_FORMAT, scenarioNo));

            // Any read or parse failure leaves the defaults built above in place.
            try
            {
                if (File.Exists(this.fullPath))
                {
                    string inputText = File.ReadAllText(this.fullPath);

                    var serializer = new XmlSerializer(typeof(HintRefferDataModel));
                    using (var reader = new StringReader(inputText))
                    {
                        this.model = serializer.Deserialize(reader) as HintRefferDataModel;
                    }
                }
            }
            catch (Exception)
            {
                // 読み込みに失敗してもスルー
            }
        }

        /// <summary>
        /// 参照済みヒントリスト登録
        /// </summary>
        /// <param name="name">参照済みリストに登録するヒントの名前</param>
        public void AddRefferedList(string name)
        {
            // Names are not checked for duplicates, so the same name can be listed twice.
            this.model.NameList.Add(name);
        }

        /// <summary>
        /// 参照済みヒントリスト登録確認
        /// </summary>
        /// <param name="name">確認する参照済みヒント名</param>
        /// <returns>確認結果</returns>
        public bool ContainsRefferedList(string name)
        {
            return this.model.NameList.Contains(name);
        }

        /// <summary>
        /// ファイル保存
        /// </summary>
        public void SaveCurrent()
        {
            try
            {
                var serializer = new XmlSerializer(typeof(HintRefferDataModel));
                // The model is serialised to a string first and then written in full, replacing
                // any earlier file content.
                using (var writer = new StringWriter())
                using (var sw = new StreamWriter(this.fullPath, append: false))
                {
                    serializer.Serialize(writer, this.model);
                    sw.Write(writer.ToString());
                }
            }
            catch (Exception)
            {
                // 書き込みに失敗してもスルー
            }
        }
    }
}
