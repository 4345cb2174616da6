namespace NorleTor.Models
{
    /// <summary>
    /// 環境データモデルです。
    /// </summary>
    public class EnvironmentDataModel
    {
        public bool IsBgmMuted = false;
        public bool IsSeMuted = false;
        public double BgmVolume = 0.5;
        public double SeVolume = 0.5;
        public double DoubleTapTimeoutMs = 250;
    }
}
