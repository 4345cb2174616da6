// Stands in for Plugin.Maui.Audio's IAudioPlayer on this machine, which has no speaker:
// a player "plays" for the sound's length (WAV header, else a fixed second) and ends by itself unless looping.
namespace Plugin.Maui.Audio
{
    /// <summary>
    /// オーディオプレーヤー
    /// </summary>
    public interface IAudioPlayer : IDisposable
    {
        /// <summary>
        /// ボリューム (0.0～1.0)
        /// </summary>
        double Volume { get; set; }

        /// <summary>
        /// ループ再生するか
        /// </summary>
        bool Loop { get; set; }

        /// <summary>
        /// 再生中か
        /// </summary>
        bool IsPlaying { get; }

        /// <summary>
        /// 再生（再生中なら先頭から）
        /// </summary>
        void Play();

        /// <summary>
        /// 停止
        /// </summary>
        void Stop();
    }

    /// <summary>
    /// 音を出さないプレーヤー
    /// </summary>
    public sealed class AudioPlayer : IAudioPlayer
    {
        /// <summary>
        /// WAV 以外の再生時間
        /// </summary>
        private static readonly TimeSpan DEFAULT_DURATION = TimeSpan.FromSeconds(1);

        /// <summary>
        /// 採番用カウンタ
        /// </summary>
        private static int lastId = 0;

        /// <summary>
        /// 再生終了タイマー
        /// </summary>
        private Timer timer = null;

        /// <summary>
        /// 再生中か
        /// </summary>
        private bool isPlaying = false;

        /// <summary>
        /// 作成
        /// </summary>
        /// <param name="name">ファイル名 (分からなければ null)</param>
        /// <param name="data">音声データ</param>
        internal AudioPlayer(string name, byte[] data)
        {
            Name = name ?? "stream#" + Interlocked.Increment(ref lastId);
            Length = data.Length;
            Duration = GetWavDuration(data) ?? DEFAULT_DURATION;
        }

        /// <summary>
        /// 名前 (ファイル名か連番)
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// データのバイト数
        /// </summary>
        public long Length { get; }

        /// <summary>
        /// 1回分の再生時間
        /// </summary>
        public TimeSpan Duration { get; }

        /// <summary>
        /// ボリューム
        /// </summary>
        public double Volume { get; set; } = 1.0;

        /// <summary>
        /// ループ再生するか
        /// </summary>
        public bool Loop { get; set; }

        /// <summary>
        /// 再生中か
        /// </summary>
        public bool IsPlaying
        {
            get { lock (this) { return isPlaying; } }
        }

        /// <summary>
        /// 再生
        /// </summary>
        public void Play()
        {
            lock (this)
            {
                timer?.Dispose();
                isPlaying = true;
                // 1回分ごとに刻み、ループでなければそこで終わる
                TimeSpan period = Duration > TimeSpan.Zero ? Duration : TimeSpan.FromMilliseconds(1);
                Timer t = null;
                t = new Timer(_ => OnTick(t), null, Timeout.Infinite, Timeout.Infinite);
                timer = t;
                t.Change(period, period);
            }
            AudioLog.Started(this);
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            End(null);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            End(null);
        }

        /// <summary>
        /// 説明 (名前、長さ、ボリューム、ループ)
        /// </summary>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ({1} bytes, {2:0.###} s, vol {3:0.##}{4})",
                Name, Length, Duration.TotalSeconds, Volume, Loop ? ", loop" : "");
        }

        /// <summary>
        /// 1回分の再生が終わった
        /// </summary>
        private void OnTick(Timer t)
        {
            if (!Loop)
            {
                End(t);
            }
        }

        /// <summary>
        /// 再生を終える (t を指定したときはそのタイマーが現役の場合のみ)
        /// </summary>
        private void End(Timer t)
        {
            lock (this)
            {
                if (t != null && t != timer)
                {
                    return;
                }
                timer?.Dispose();
                timer = null;
                if (!isPlaying)
                {
                    return;
                }
                isPlaying = false;
            }
            AudioLog.Ended(this);
        }

        /// <summary>
        /// WAV ヘッダから再生時間を求める (WAV でなければ null)
        /// </summary>
        private static TimeSpan? GetWavDuration(byte[] d)
        {
            if (d.Length < 12 || System.Text.Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || System.Text.Encoding.ASCII.GetString(d, 8, 4) != "WAVE")
            {
                return null;
            }

            int byteRate = 0;
            for (int pos = 12; pos + 8 <= d.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(d, pos, 4);
                long size = BitConverter.ToUInt32(d, pos + 4);
                if (id == "fmt " && pos + 20 <= d.Length)
                {
                    byteRate = BitConverter.ToInt32(d, pos + 16);
                }
                else if (id == "data" && byteRate > 0)
                {
                    // 途中で切れたファイルは手元にある分だけ
                    size = Math.Min(size, d.Length - pos - 8);
                    return TimeSpan.FromSeconds((double)size / byteRate);
                }
                pos += 8 + (int)Math.Min(size + (size & 1), d.Length);
            }
            return null;
        }
    }
}
