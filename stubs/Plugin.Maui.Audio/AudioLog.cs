// Part of the Plugin.Maui.Audio stand-in: records what the speaker-less players play, so the stand-in device can show it.
namespace Plugin.Maui.Audio
{
    /// <summary>
    /// 再生の記録
    /// </summary>
    public static class AudioLog
    {
        /// <summary>
        /// 履歴の最大件数
        /// </summary>
        private const int MAX_HISTORY = 200;

        /// <summary>
        /// 再生中のプレーヤー
        /// </summary>
        private static readonly List<AudioPlayer> playing = new List<AudioPlayer>();

        /// <summary>
        /// Play() の履歴
        /// </summary>
        private static readonly List<string> history = new List<string>();

        /// <summary>
        /// 再生中のプレーヤー (開始順)
        /// </summary>
        public static IReadOnlyList<AudioPlayer> Playing
        {
            get { lock (playing) { return playing.ToArray(); } }
        }

        /// <summary>
        /// Play() の履歴 (古い順、最新 200 件)
        /// </summary>
        public static IReadOnlyList<string> History
        {
            get { lock (playing) { return history.ToArray(); } }
        }

        /// <summary>
        /// 再生開始の記録
        /// </summary>
        internal static void Started(AudioPlayer player)
        {
            lock (playing)
            {
                playing.Remove(player);
                playing.Add(player);
                history.Add(player.ToString());
                if (history.Count > MAX_HISTORY)
                {
                    history.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// 再生終了の記録
        /// </summary>
        internal static void Ended(AudioPlayer player)
        {
            lock (playing)
            {
                playing.Remove(player);
            }
        }
    }
}
