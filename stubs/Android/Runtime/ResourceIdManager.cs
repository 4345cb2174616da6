// Android の Android.Runtime.ResourceIdManager（リソース ID の更新）の代わり。
namespace Android.Runtime
{
    /// <summary>
    /// リソース ID 管理（生成されたリソースデザイナーの静的コンストラクタから呼ばれる）
    /// </summary>
    public static class ResourceIdManager
    {
        /// <summary>
        /// リソース ID の値を更新する。
        /// この端末ではリソース ID は生成時の値で確定しているため、何もしない。
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
