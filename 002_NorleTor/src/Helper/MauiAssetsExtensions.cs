/*
 * Opens a file packaged with the app as a stream. On iOS every "Resources\" text is removed from
 * the path first, and other platforms pass the path unchanged.
 */
namespace NorleTor.Helper
{
    public static class MauiAssetsExtensions
    {
        /// <summary>
        ///  MauiProguramでAppPackageで読み込む場合
        ///  iOSの場合は「Resources\」が消される仕様を回避
        /// </summary>
        /// <param name="fileContext"></param>
        /// <param name="assetPath"></param>
        public static Task<Stream> OpenMauiAsset(this IFileSystem fileContext, string assetPath)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return fileContext.OpenAppPackageFileAsync(assetPath?.Replace("Resources\\", ""));
            }

            return fileContext.OpenAppPackageFileAsync(assetPath);
        }
    }
}
