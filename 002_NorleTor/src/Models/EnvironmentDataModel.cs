/*
 * Holds the player's sound and input settings as public fields: unmuted, at the default volumes
 * and the default double-tap timeout from Constants.
 */
namespace NorleTor.Models
{
    /// <summary>
    /// 環境データモデルです。
    /// </summary>
    public class EnvironmentDataModel
    {
        public bool IsBgmMuted = false;
        public bool IsSeMuted = false;
        public double BgmVolume = Constants.DEFAULT_SOUND_VOLUME;
        public double SeVolume = Constants.DEFAULT_SOUND_VOLUME;
        public double DoubleTapTimeoutMs = Constants.DEFAULT_DOUBLETAP_TIMEOUT_MS;
    }
}
