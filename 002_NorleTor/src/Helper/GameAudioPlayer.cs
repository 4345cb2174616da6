/*
 * Plays looping background music and named one-shot sound effects through one shared instance
 * built on the Plugin.Maui.Audio manager. Callers get the instance and call Initialize to empty
 * the effect table. They load sounds with PrepareBgmResource and PrepareSeResource, then play them
 * by name. Volumes are clamped to 0.0–1.0 and kept in fields, so a value set before a player
 * exists is applied when that player is created. Muting the music saves its volume in a backup
 * field and silences the player, while muting effects only blocks new playback in PlaySe.
 */
using EscapeGameFrameWork2;
using EscapeGameFrameWork2.Resource;
using Plugin.Maui.Audio;

namespace NorleTor.Helper
{
    /// <summary>
    /// オーディオプレーヤー
    /// </summary>
    public class GameAudioPlayer : IGameAudioPlayer
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        private static GameAudioPlayer gameAudioPlayer = null;

        /// <summary>
        /// リソース格納先ディレクトリ名
        /// </summary>
        private readonly string RESOURCE_SOUNDS_DIR = "Sounds";

        /// <summary>
        /// Audio マネージャ
        /// </summary>
        private IAudioManager audioManager = null;

        /// <summary>
        /// 最大ボリューム
        /// </summary>
        internal const double MAX_VOLUME = 1.0;

        /// <summary>
        /// 最小ボリューム
        /// </summary>
        internal const double MIN_VOLUME = 0.0;

        /// <summary>
        /// デフォルトボリューム
        /// </summary>
        private const double DEFAULT_VOLUME = 0.5;

        /// <summary>
        /// 無音時のバックアップボリューム
        /// </summary>
        private double? backupBgmVol = null;

        /// <summary>
        /// 現在のBGMのボリューム
        /// </summary>
        private double currentBgmVol = DEFAULT_VOLUME;

        /// <summary>
        /// 現在のSEのボリューム
        /// </summary>
        private double currentSeVol = DEFAULT_VOLUME;

        /// <summary>
        /// BGMプレーヤー
        /// </summary>
        private IAudioPlayer bgmPlayer = null;

        /// <summary>
        /// SEプレーヤーリスト
        /// </summary>
        Dictionary<string, IAudioPlayer> sePlayerList = null;

        #region プロパティ

        /// <summary>
        /// BGM起動状態
        /// </summary>
        public bool IsBgmMuted
        {
            get
            {
                // The mute state is the presence of a saved volume, not a separate flag.
                return (backupBgmVol != null);
            }

            set
            {
                // With no music player loaded the setter does nothing, so muting before
                // PrepareBgmResource has no effect and IsBgmMuted stays false.
                if (bgmPlayer != null)
                {
                    if (value)
                    {
                        // This saves the volume in effect at mute time. BgmVolume changes made
                        // while muted update currentBgmVol, which unmuting restores.
                        backupBgmVol = currentBgmVol;
                        bgmPlayer.Volume = MIN_VOLUME;
                    }
                    else
                    {
                        // Unmuting when nothing is saved leaves the player as it is.
                        if (backupBgmVol != null)
                        {
                            // The player gets currentBgmVol rather than the saved value, so the
                            // saved value serves here only as the muted marker.
                            bgmPlayer.Volume = this.currentBgmVol;
                            backupBgmVol = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SE起動状態
        /// </summary>
        public bool IsSeMuted { get; set; }

        /// <summary>
        /// BGMのボリューム
        /// （有限の値になるように補正される）
        /// </summary>
        public double BgmVolume
        {
            get
            {
                return currentBgmVol;
            }

            set
            {
                // Out-of-range values are clamped, so 1.7 is stored as 1.0 and -0.2 as 0.0.
                if (value > MAX_VOLUME)
                {
                    currentBgmVol = MAX_VOLUME;
                }
                else if (value < MIN_VOLUME)
                {
                    currentBgmVol = MIN_VOLUME;
                }
                else
                {
                    currentBgmVol = value;
                }

                // While muted the player stays silent, and the new value is only stored until
                // unmute applies it.
                if ((bgmPlayer != null) && (!backupBgmVol.HasValue))
                {
                    bgmPlayer.Volume = currentBgmVol;
                }
            }
        }

        /// <summary>
        /// SEのボリューム
        /// （有限の値になるように補正される）
        /// </summary>
        public double SeVolume
        {
            get
            {
                return currentSeVol;
            }

            set
            {
                if (value > MAX_VOLUME)
                {
                    currentSeVol = MAX_VOLUME;
                }
                else if (value < MIN_VOLUME)
                {
                    currentSeVol = MIN_VOLUME;
                }
                else
                {
                    currentSeVol = value;
                }

                // Every loaded effect player takes the new volume at once, and effects loaded
                // later pick up currentSeVol in PrepareSeResource.
                foreach (IAudioPlayer p in sePlayerList.Values)
                {
                    p.Volume = currentSeVol;
                }
            }
        }

        /// <summary>
        /// 最大ボリューム
        /// </summary>
        public double MaxVolume
        {
            get
            {
                return MAX_VOLUME;
            }
        }

        /// <summary>
        /// 最小ボリューム
        /// </summary>
        public double MinVolume
        {
            get
            {
                return MIN_VOLUME;
            }
        }

        /// <summary>
        /// デフォルトボリューム
        /// </summary>
        public double DefaultVolume
        {
            get
            {
                return DEFAULT_VOLUME;
            }
        }

        #endregion

        /// <summary>
        /// インスタンスの取得
        /// </summary>
        /// <returns></returns>
        public static GameAudioPlayer GetInstance()
        {
            // The instance is created on first use and then kept in the static field for every
            // later call.
            if (gameAudioPlayer == null)
            {
                gameAudioPlayer = new GameAudioPlayer();
            }

            return gameAudioPlayer;
        }

        /// <summary>
        /// シングルトンオブジェクトにするためprivateに設定
        /// </summary>
        GameAudioPlayer()
        {
            // Every player this class creates comes from this one manager.
            this.audioManager = AudioManager.Current;
            this.sePlayerList = new Dictionary<string, IAudioPlayer>();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Emptying the list lets PrepareSeResource add the same names again, since
            // Dictionary.Add throws on an existing key. The players dropped are released.
            foreach (IAudioPlayer p in this.sePlayerList.Values)
            {
                p.Dispose();
            }
            this.sePlayerList.Clear();
        }

        /// <summary>
        /// リソース解放
        /// </summary>
        public void Dispose()
        {
            // The effect players are released and the table is emptied but kept, so names can be
            // prepared again afterwards.
            bgmPlayer?.Dispose();

            if (sePlayerList != null)
            {
                foreach (IAudioPlayer p in this.sePlayerList.Values)
                {
                    p.Dispose();
                }

                this.sePlayerList.Clear();
            }
        }

        /// <summary>
        /// BGMリソースの設定
        /// </summary>
        /// <param name="baseUri">ファイル格納ディレクトリ名</param>
        /// <param name="resourceParam">ゲームリソース設定パラメータ</param>
        public void PrepareBgmResource(string baseUri, GameResourceParam resourceParam)
        {
            string uri;

            // Embedded sounds always come from the Sounds folder under the resource root and
            // baseUri is ignored, while files use baseUri as their folder.
            if (resourceParam.FileAttribute == GameResourceFileAttribute.EMBEDDED_RESOURCE)
            {
                uri = ResourceHelper.CombineUri(resourceParam.FileAttribute, RESOURCE_SOUNDS_DIR, resourceParam.Uri);
            }
            else
            {
                uri = ResourceHelper.CombineUri(resourceParam.FileAttribute, baseUri, resourceParam.Uri);
            }

            // Releases and replaces any current BGM player. Looping is set here, so callers only
            // need to call PlayBgm.
            bgmPlayer?.Dispose();
            // Any earlier music player was released on the line above, so only one music player is
            // held at a time.
            bgmPlayer = this.audioManager.CreatePlayer(ResourceHelper.GetStream(resourceParam.FileAttribute, uri));
            bgmPlayer.Loop = true;
            // A player created while muted starts silent, so the mute stays in force across track
            // changes.
            bgmPlayer.Volume = (backupBgmVol.HasValue) ? MIN_VOLUME : this.currentBgmVol;

        }

        /// <summary>
        /// SEリソースの設定
        /// </summary>
        /// <param name="baseUri">ファイル格納ディレクトリ名</param>
        /// <param name="resourceParam">ゲームリソース設定パラメータ</param>
        public void PrepareSeResource(string baseUri, GameResourceParam resourceParam)
        {
            string uri;

            if (resourceParam.FileAttribute == GameResourceFileAttribute.EMBEDDED_RESOURCE)
            {
                uri = ResourceHelper.CombineUri(resourceParam.FileAttribute, RESOURCE_SOUNDS_DIR, resourceParam.Uri);
            }
            else
            {
                // Open03.mp3は宣言のみなので処理をスキップ
                if (resourceParam.Uri.Contains("open03"))
                {
                    // Nothing is added for such a name, so a later PlaySe with it finds no entry
                    // and plays nothing; Contains is case-sensitive here.
                    return;
                }

                uri = ResourceHelper.CombineUri(resourceParam.FileAttribute, baseUri, resourceParam.Uri);
            }

            IAudioPlayer player = this.audioManager.CreatePlayer(ResourceHelper.GetStream(resourceParam.FileAttribute, uri));
            player.Loop = false;
            player.Volume = this.currentSeVol;

            // A name already in the table makes Add throw, so each name can be prepared once
            // between Initialize calls.
            this.sePlayerList.Add(resourceParam.Name, player);
        }

        /// <summary>
        /// BGM再生処理
        /// </summary>
        public void PlayBgm()
        {
            // A call while the music is already playing does nothing, so playback is not restarted
            // from the start.
            if (bgmPlayer != null && !bgmPlayer.IsPlaying)
            {
                this.bgmPlayer.Play();
            }
        }

        /// <summary>
        /// BGM停止処理
        /// </summary>
        public void StopBgm()
        {
            if (bgmPlayer != null && bgmPlayer.IsPlaying)
            {
                this.bgmPlayer.Stop();
            }
        }

        /// <summary>
        /// SE再生処理
        /// </summary>
        /// <param name="name"></param>
        public void PlaySe(string name)
        {
            // An unknown name, muted effects or the same sound still playing each skip playback,
            // so one effect never overlaps itself.
            if (this.sePlayerList.ContainsKey(name) && !IsSeMuted && !this.sePlayerList[name].IsPlaying)
            {
                this.sePlayerList[name].Play();
            }
        }
    }
}
