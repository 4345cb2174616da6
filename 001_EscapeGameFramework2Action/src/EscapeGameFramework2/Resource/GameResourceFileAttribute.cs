namespace EscapeGameFrameWork2.Resource
{
    /// <summary>
    /// リソースファイルの格納先属性
    /// </summary>
    public enum GameResourceFileAttribute
    {
        /// <summary>未設定</summary>
        Unknown,
        /// <summary>アプリに埋め込まれたリソース</summary>
        EMBEDDED_RESOURCE,
        /// <summary>AppDataDirectory 配下のファイル</summary>
        FILE,
        /// <summary>FILE と同じ</summary>
        File = FILE,
        /// <summary>FILE と同じ（ダウンロードしたシナリオ）</summary>
        Storage = FILE,
        /// <summary>FILE と同じ</summary>
        RawFileInAssembly = FILE,
        /// <summary>EMBEDDED_RESOURCE と同じ（プリセットシナリオ）</summary>
        Asset = EMBEDDED_RESOURCE,
        /// <summary>EMBEDDED_RESOURCE と同じ</summary>
        ResourceInAssembly = EMBEDDED_RESOURCE,
        /// <summary>EMBEDDED_RESOURCE と同じ（アプリ自身の画像）</summary>
        SystemFileDir = EMBEDDED_RESOURCE,
        /// <summary>EMBEDDED_RESOURCE と同じ（アプリ自身の効果音）</summary>
        ReadOnlyZip = EMBEDDED_RESOURCE
    }
}
