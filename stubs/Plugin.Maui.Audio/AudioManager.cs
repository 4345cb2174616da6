// Stands in for Plugin.Maui.Audio's AudioManager / IAudioManager on this machine, which has no speaker.
namespace Plugin.Maui.Audio
{
    /// <summary>
    /// オーディオプレーヤーを作るマネージャ
    /// </summary>
    public interface IAudioManager
    {
        /// <summary>
        /// ストリームからプレーヤーを作る
        /// </summary>
        /// <param name="audioStream">音声データ</param>
        /// <returns>プレーヤー</returns>
        IAudioPlayer CreatePlayer(Stream audioStream);
    }

    /// <summary>
    /// オーディオマネージャ (音を出さず、再生の様子を AudioLog に記録する)
    /// </summary>
    public class AudioManager : IAudioManager
    {
        /// <summary>
        /// 共有インスタンス
        /// </summary>
        public static IAudioManager Current { get; } = new AudioManager();

        /// <summary>
        /// ストリームを読み切ってプレーヤーを作る（ストリームはここで閉じる）
        /// </summary>
        /// <param name="audioStream">音声データ</param>
        /// <returns>プレーヤー</returns>
        public IAudioPlayer CreatePlayer(Stream audioStream)
        {
            ArgumentNullException.ThrowIfNull(audioStream);

            string name = (audioStream as FileStream)?.Name;
            byte[] data;
            using (audioStream)
            using (var ms = new MemoryStream())
            {
                audioStream.CopyTo(ms);
                data = ms.ToArray();
            }

            return new AudioPlayer(name, data);
        }
    }
}
