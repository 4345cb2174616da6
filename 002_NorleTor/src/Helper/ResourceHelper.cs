/*
 * Builds paths and streams for game resources that are either files under the app data folder or
 * resources embedded in this assembly. CombineUri joins parts with the platform separator for
 * files or with dots for embedded names. GetImageSource and GetStream use it to open the resource.
 * SplitUri and the file-name helpers take such a path apart again and split its last piece at the
 * dots. Any other attribute value yields null.
 */
using EscapeGameFrameWork2.Resource;
using System.Reflection;
using System.Text;

namespace NorleTor.Helper
{
    /// <summary>
    /// Embeddedリソースファイルの取得クラス
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Embedded resource names are this root plus a dotted path, for example
        /// NorleTor.Resources.Sounds.bgm.mp3.
        /// </summary>
        private static readonly string EMBEDDED_RESOURCE_ROOT = "NorleTor.Resources";
        private static readonly char   EMBEDDED_URI_SEPARATOR_CHAR = '.';
        private static readonly string EMBEDDED_URI_SEPARATOR_STR  = new string(new char[] { EMBEDDED_URI_SEPARATOR_CHAR });
        /// <summary>
        /// Stored paths are written with backslashes, and for files each one is swapped for the
        /// platform separator.
        /// </summary>
        private static readonly char   STORAGE_URI_SEPARATOR_CHAR  = '\\';
        private static readonly string STORAGE_URI_SEPARATOR_STR  = new string(new char[] { STORAGE_URI_SEPARATOR_CHAR });
        private static readonly char   EXT_CHAR = '.';

        /// <summary>
        /// EmbeddedファイルURIからImageSourceを生成
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static ImageSource GetImageSource(GameResourceFileAttribute attr, string uri)
        {
            switch (attr)
            {
                case GameResourceFileAttribute.FILE:
                    // The path is passed to ImageSource as given, without the app data folder that
                    // GetStream adds for files.
                    return ImageSource.FromFile(uri);
                case GameResourceFileAttribute.EMBEDDED_RESOURCE:
                    // The resource root is put in front, so "Sounds.a.png" is looked up as
                    // NorleTor.Resources.Sounds.a.png in this assembly.
                    return ImageSource.FromResource(CombineUri(attr, EMBEDDED_RESOURCE_ROOT, uri), typeof(ResourceHelper).GetTypeInfo().Assembly);
                default:
                    return null;
            }
        }

        /// <summary>
        /// EmbeddedファイルURIからStreamを生成
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static Stream GetStream(GameResourceFileAttribute attr, string uri)
        {
            switch (attr)
            {
                case GameResourceFileAttribute.FILE:
                    // Path.Combine returns uri alone when it is rooted, so an absolute path is
                    // used as is instead of being placed under the app data folder.
                    string path = Path.Combine(FileSystem.Current.AppDataDirectory, uri);
                    return new FileStream(path, FileMode.Open, FileAccess.Read);

                case GameResourceFileAttribute.EMBEDDED_RESOURCE:
                    var combinedUri = CombineUri(GameResourceFileAttribute.EMBEDDED_RESOURCE, EMBEDDED_RESOURCE_ROOT, uri);
                    // GetManifestResourceStream returns null when no resource has this exact,
                    // case-sensitive name.
                    return typeof(ResourceHelper).GetTypeInfo().Assembly.GetManifestResourceStream(combinedUri);

                default:
                    return null;
            }
        }

        /// <summary>
        /// リソース属性に合わせたURIを組み立て
        /// </summary>
        /// <param name="paths"></param>
        /// <returns></returns>
        public static string CombineUri(GameResourceFileAttribute attr, params string[] paths)
        {
            switch (attr)
            {
                case GameResourceFileAttribute.FILE:
                    var storagePaths = new List<string>();
                    foreach (string path in paths)
                    {
                        // Null and empty parts are dropped, so ("", "a\b.png") gives a/b.png where
                        // the separator is a slash.
                        if (!string.IsNullOrEmpty(path))
                        {
                            storagePaths.Add(path.Replace(STORAGE_URI_SEPARATOR_CHAR, Path.DirectorySeparatorChar));
                        }
                    }

                    return Path.Combine(storagePaths.ToArray());

                case GameResourceFileAttribute.EMBEDDED_RESOURCE:
                    var sb = new StringBuilder();
                    foreach (string path in paths)
                    {
                        sb.Append(path);
                        // A dot is added after each non-empty part unless the part already ends
                        // with one or matches the last part. For example, the root, "Sounds" and
                        // "bgm.mp3" give NorleTor.Resources.Sounds.bgm.mp3.
                        if (!string.IsNullOrEmpty(path) && !string.Equals(path, paths.Last()) && !path.EndsWith(EMBEDDED_URI_SEPARATOR_STR))
                        {
                            sb.Append(EMBEDDED_URI_SEPARATOR_STR);
                        }
                    }

                    return sb.ToString();

                default:
                    return null;
            }
        }

        /// <summary>
        /// リソース属性に合わせてフルパスに合わせUri分解
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public static string[] SplitUri(GameResourceFileAttribute attr, string fullPath)
        {
            // An empty or null path gives null rather than an empty array.
            if (string.IsNullOrEmpty(fullPath))
            {
                return null;
            }

            var targetPaths = new string[] { fullPath };

            switch (attr)
            {
                case GameResourceFileAttribute.FILE:
                    targetPaths = fullPath.Split(STORAGE_URI_SEPARATOR_CHAR);
                    break;

                case GameResourceFileAttribute.EMBEDDED_RESOURCE:
                    targetPaths = fullPath.Split(EMBEDDED_URI_SEPARATOR_CHAR);
                    break;

                default:
                    break;
            }

            // The last piece is split again at its dots, so a file path "Sounds\bgm.mp3" gives
            // Sounds, bgm, mp3. An embedded name is already split at every dot, so this second
            // split changes nothing there.
            var fileNameWithExt = targetPaths[targetPaths.Length - 1];
            var splitFileNameWithExts = fileNameWithExt.Split(EXT_CHAR);

            return targetPaths.Where((p, i) => i < targetPaths.Length - 1).Concat(splitFileNameWithExts).ToArray();
        }

        /// <summary>
        /// ルートディレクトリ取得
        /// </summary>
        /// <param name="attr"></param>
        /// <returns></returns>
        public static string GetRoot(GameResourceFileAttribute attr)
        {
            switch (attr)
            {
                case GameResourceFileAttribute.FILE:
                    // Files are rooted in the app data folder, while embedded names are rooted in
                    // the resource prefix used by CombineUri.
                    return FileSystem.Current.AppDataDirectory;

                case GameResourceFileAttribute.EMBEDDED_RESOURCE:
                    return EMBEDDED_RESOURCE_ROOT;

                default:
                    return null;
            }
        }

        /// <summary>
        /// ファイル名抽出(拡張子付き)
        /// </summary>
        /// <param name="fullPath">拡張子付きフルパス</param>
        /// <returns>拡張子付きファイル名</returns>
        public static string GetFileNameWithExtensionFromUri(GameResourceFileAttribute attr, string fullPath)
        {
            // A stored file keeps its whole name, so "Sounds\a.b.mp3" gives "a.b.mp3".
            if (attr == GameResourceFileAttribute.FILE)
            {
                return fullPath.Split(STORAGE_URI_SEPARATOR_CHAR).Last();
            }

            var splitFileNameWithExts = SplitUri(attr, fullPath);
            // Embedded names split at every dot, so only the last two pieces are joined.
            return new StringBuilder(splitFileNameWithExts[splitFileNameWithExts.Length - 2])
                .Append(EXT_CHAR)
                .Append(splitFileNameWithExts[splitFileNameWithExts.Length - 1])
                .ToString();
        }

        /// <summary>
        /// ファイル名抽出(拡張子なし)
        /// </summary>
        /// <param name="fullPath">拡張子付きフルパス</param>
        /// <returns>拡張子なしファイル名</returns>
        public static string GetFileNameWithoutExtensionFromUri(GameResourceFileAttribute attr, string fullPath)
        {
            // A stored file keeps all but its extension, so "Sounds\a.b.mp3" gives "a.b".
            if (attr == GameResourceFileAttribute.FILE)
            {
                return Path.GetFileNameWithoutExtension(GetFileNameWithExtensionFromUri(attr, fullPath));
            }

            var splitFileNameWithExts = SplitUri(attr, fullPath);
            // Returns the piece just before the extension. "Sounds.bgm.mp3" gives "bgm".
            return splitFileNameWithExts[splitFileNameWithExts.Length - 2];
        }
    }
}
