using EscapeGameFrameWork2.Resource;

namespace EscapeGameFrameWork2
{
    /// <summary>
    /// ゲームのオーディオ再生インターフェース
    /// </summary>
    public interface IGameAudioPlayer
    {
        /// <summary>BGMのミュート状態</summary>
        bool IsBgmMuted { get; set; }
        /// <summary>SEのミュート状態</summary>
        bool IsSeMuted { get; set; }
        /// <summary>BGMのボリューム</summary>
        double BgmVolume { get; set; }
        /// <summary>SEのボリューム</summary>
        double SeVolume { get; set; }
        /// <summary>最大ボリューム</summary>
        double MaxVolume { get; }
        /// <summary>最小ボリューム</summary>
        double MinVolume { get; }
        /// <summary>デフォルトボリューム</summary>
        double DefaultVolume { get; }
        /// <summary>初期化</summary>
        void Initialize();
        /// <summary>リソース解放</summary>
        void Dispose();
        /// <summary>BGMリソースを準備する。</summary>
        void PrepareBgmResource(string baseUri, GameResourceParam resourceParam);
        /// <summary>SEリソースを準備する。</summary>
        void PrepareSeResource(string baseUri, GameResourceParam resourceParam);
        /// <summary>BGMを再生する。</summary>
        void PlayBgm();
        /// <summary>BGMを停止する。</summary>
        void StopBgm();
        /// <summary>SEを再生する。</summary>
        void PlaySe(string name);
    }
}
