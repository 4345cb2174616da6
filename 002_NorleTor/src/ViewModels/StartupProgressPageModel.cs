/*
 * Gives the startup progress screen the scenario number and where its resources live. Preset
 * scenarios resolve from app assets and others from storage, the same rule the launch screen
 * applies to its selected scenario.
 */
using NorleTor.Models;
using EscapeGameFrameWork2.Resource;

namespace NorleTor.ViewModels
{
    /// <summary>
    /// スタートアップ進捗画面のビューモデル
    /// </summary>
    public class StartupProgressPageModel
    {
        /// <summary>
        /// シナリオ情報モデル
        /// </summary>
        private ScenarioEntryModel model;

        /// <summary>
        /// シナリオ番号のバインドプロパティ
        /// </summary>
        public string ScenarioNo
        {
            get { return model.No; }
        }

        /// <summary>
        /// シナリオのリソースのUriオプションのバインドプロパティ
        /// </summary>
        public GameResourceFileAttribute ScenarioResourceFileAttribute
        {
            get
            {
                // There are only two outcomes: IsPreset true gives Asset, and false gives Storage.
                if (this.model.IsPreset)
                    return GameResourceFileAttribute.Asset;
                else
                    return GameResourceFileAttribute.Storage;
            }
        }

        /// <summary>
        /// シナリオのリソースのUriのバインドプロパティ
        /// </summary>
        public string ScenarioResourceBaseUri
        {
            get { return model.ResourceBaseUri; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">シナリオ情報モデル</param>
        public StartupProgressPageModel(ScenarioEntryModel model)
        {
            this.model = model;
        }

    }
}
