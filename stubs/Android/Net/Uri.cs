// Android の android.net.Uri（Mono.Android）の代わり。
namespace Android.Net
{
    /// <summary>
    /// アドレス
    /// </summary>
    public class Uri
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        /// <summary>スキーム（market、http など）</summary>
        public string Scheme
        {
            get { int i = text.IndexOf(':'); return i > 0 ? text.Substring(0, i) : null; }
        }

        /// <summary>
        /// 文字列からアドレスを作る
        /// </summary>
        public static Uri Parse(string uriString)
        {
            // Keeps the string as given and never checks it, unlike Android, whose Uri.parse
            // throws on null; here null only fails once Scheme is read, and ToString returns it.
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }
}
