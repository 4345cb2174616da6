// NorleTor を動かす Android スマートフォンの代わり（スタンドイン端末）のコンソール。
// 端末を起動してアプリを開始し、標準入力からコマンドを 1 行ずつ読んで実行し、変わったことを表示する
// （ファイルを流し込めばスクリプトになる）。端末のフォルダは --data DIR か環境変数 NORLETOR_DEVICE_DATA で変えられる。
namespace NorleTor.Device
{
    using System.Text;

    /// <summary>
    /// スタンドイン端末のコンソール
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.InputEncoding = Encoding.UTF8;
            Console.OutputEncoding = Encoding.UTF8;
            string dataDir = Environment.GetEnvironmentVariable("NORLETOR_DEVICE_DATA");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) { dataDir = args[++i]; }
                else
                {
                    Console.Error.WriteLine("usage: NorleTor.Device [--data DIR]   (commands are read from standard input; type help)");
                    return 2;
                }
            }
            if (string.IsNullOrEmpty(dataDir)) { dataDir = null; }

            DevicePhone phone = DevicePhone.Start(dataDir);
            Console.WriteLine(phone.StartupText);
            bool echo = Console.IsInputRedirected;
            string line;
            while (!phone.IsOff && (line = Console.ReadLine()) != null)
            {
                if (echo && line.Trim().Length > 0) { Console.WriteLine("> " + line.Trim()); }
                string output = phone.Execute(line);
                if (output.Length > 0) { Console.WriteLine(output); }
            }
            return 0;
        }
    }
}
