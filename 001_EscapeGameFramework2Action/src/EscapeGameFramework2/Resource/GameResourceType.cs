namespace EscapeGameFrameWork2.Resource
{
    /// <summary>
    /// リソース種別
    /// </summary>
    public enum GameResourceType
    {
        /// <summary>静止画像</summary>
        StaticImage,
        /// <summary>静止画像（StaticImage と同じ）</summary>
        Image = StaticImage,
        /// <summary>BGM（ストリーム再生）</summary>
        BgmStream,
        /// <summary>効果音（メモリ上で再生）</summary>
        SeOnMemory
    }
}
