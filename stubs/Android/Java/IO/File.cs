// Android の java.io.File（Mono.Android の Java.IO.File）の代わり。
namespace Java.IO
{
    /// <summary>
    /// ファイルまたはフォルダのパス
    /// </summary>
    public class File
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
