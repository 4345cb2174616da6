using EscapeGameFrameWork2;
using EscapeGameFrameWork2.Resource;
using EscapeGameFrameWork2.Scenario;
using System.Collections.Generic;

namespace NorleTor.Models
{
    /// <summary>
    /// ゲームシナリオデータモデルです。
    /// </summary>
    public class ScenarioDataModel
    {
        /// <summary>
        /// シナリオ本体を取得または設定する。
        /// </summary>
        public GameScenario ScenarioBody { get; set; }

        /// <summary>
        /// 画像リソースを取得または設定する。
        /// </summary>
        public Dictionary<string, GameResourceParam> ImageResourceList { get; set; }

        /// <summary>
        /// 音声リソースを取得または設定する。
        /// </summary>
        public IGameAudioPlayer AudioResource { get; set; }

        /// <summary>
        /// ヘルプデータリストを取得または設定する
        /// </summary>
        public List<EscapeGameFrameWork2.Hint.GameHintParam> HintDataList { get; set; }
    }
}
