/*
 * Drives the launch screen by turning the scenario and note dictionaries into a descending picker
 * list, tracking the chosen entry, and working out download, erase and play visibility. That
 * visibility depends on whether the entry is a preset and whether its folder exists under app
 * data. Every Selected* and Is* getter looks up entryDic by the selected entry's No, so it needs a
 * non-null selection whose No is a key. The constructor sets this up by filling the list and
 * selecting its first item. RequestFlag and the download flags pass straight through to the
 * OperationModel and raise no change events here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.ComponentModel;

using NorleTor.Models;
using EscapeGameFrameWork2.Resource;
using Microsoft.Maui.Storage;
using System.IO;

namespace NorleTor.ViewModels
{
    /// <summary>
    /// 起動画面のビューモデル
    /// </summary>
    public class LaunchPageModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Operationモデル
        /// </summary>
        private OperationModel ope;

        /// <summary>
        /// シナリオ情報モデルを格納したディクショナリ
        /// </summary>
        private Dictionary<string, ScenarioEntryModel> entryDic;

        /// <summary>
        /// ノート情報モデルを格納したディクショナリ
        /// </summary>
        private Dictionary<string, NoteDataModel> noteDic;

        /// <summary>
        /// シナリオ一覧
        /// </summary>
        public ObservableCollection<LaunchPagePickerModel> ScenarioList { get; set; }

        /// <summary>
        /// 選択されているシナリオ
        /// </summary>
        private LaunchPagePickerModel selectedScenario;

        /// <summary>
        /// 選択されているシナリオのバインドプロパティ
        /// </summary>
        public LaunchPagePickerModel SelectedScenario
        {
            get { return selectedScenario; }
            set
            {
                // A null value is stored but raises no event, so the views keep the flags they
                // were last told about.
                selectedScenario = value;
                if (selectedScenario != null)
                {
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 選択されているシナリオのリソースのUriオプションのバインドプロパティ
        /// </summary>
        public GameResourceFileAttribute SelectedResourceFileAttribute
        {
            get
            {
                if (this.entryDic[this.selectedScenario.No].IsPreset)
                    return GameResourceFileAttribute.Asset;
                else
                    return GameResourceFileAttribute.Storage;
            }
        }

        /// <summary>
        /// 選択されているシナリオのリソースのUriのバインドプロパティ
        /// </summary>
        public string SelectedResourceBaseUri
        {
            get { return this.entryDic[this.selectedScenario.No].ResourceBaseUri; }
        }

        /// <summary>
        /// 選択されているシナリオのサムネイルのUriのバインドプロパティ
        /// </summary>
        public string SelectedThumbnailUri
        {
            get { return this.entryDic[this.selectedScenario.No].ThumbnailResourceUri; }
        }

        /// <summary>
        /// 選択されているシナリオの配役説明の要否を返すバインドプロパティ
        /// </summary>
        public bool IsNotPreset
        {
            get { return !this.entryDic[this.selectedScenario.No].IsPreset; }
        }

        /// <summary>
        /// 選択されているシナリオが存在するかを返すプロパティ
        /// </summary>
        private bool isScenarioExist
        {
            get
            {
                // Path.Combine drops AppDataDirectory when ResourceBaseUri is itself rooted. The
                // directory check runs on every get, so IsDownloadable, IsErasadble and IsPlayable
                // each go to the disk again.
                string basePath = Path.Combine(FileSystem.Current.AppDataDirectory, this.entryDic[this.selectedScenario.No].ResourceBaseUri);

                return System.IO.Directory.Exists(basePath);
            }
        }

        /// <summary>
        /// 選択されているシナリオのダウンロードボタンの非表示要否を返すバインドプロパティ
        /// </summary>
        public bool IsDownloadable
        {
            // For a non-preset entry exactly one of IsDownloadable and IsErasadble is true,
            // decided by the folder; for a preset both are false. Example: not preset and folder
            // missing gives download shown, erase hidden, and play hidden through IsPlayable.
            get { return (!this.entryDic[this.selectedScenario.No].IsPreset) && (!this.isScenarioExist); }
        }

        /// <summary>
        /// 選択されているシナリオの削除ボタンの非表示要否を返すバインドプロパティ
        /// </summary>
        public bool IsErasadble
        {
            get { return (!this.entryDic[this.selectedScenario.No].IsPreset) && (this.isScenarioExist); }
        }

        /// <summary>
        /// 選択されているシナリオのプレイボタンの非表示要否を返すバインドプロパティ
        /// </summary>
        public bool IsPlayable
        {
            get { return (!IsDownloadable); }
        }

        /// <summary>
        /// 起動画面のフラグのバインドプロパティ
        /// </summary>
        public RequestType RequestFlag
        {
            get { return this.ope.RequestFlag; }
            set { this.ope.RequestFlag = value; }
        }

        /// <summary>
        /// シナリオのダウンロード中であるかのバインドプロパティ
        /// </summary>
        public bool IsDownloadProgress
        {
            get { return ope.IsDownloadProgress; }
            set { ope.IsDownloadProgress = value; }
        }

        /// <summary>
        /// シナリオのダウンロードが失敗したかのバインドプロパティ
        /// </summary>
        public bool IsDownloadError
        {
            get { return ope.IsDownloadError; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entryDic">シナリオ情報モデルを格納したディクショナリ</param>
        /// <param name="noteDic">ノート情報モデルを格納したディクショナリ</param>
        /// <param name="ope">Operationモデル</param>
        public LaunchPageModel(Dictionary<string, ScenarioEntryModel> entryDic, Dictionary<string, NoteDataModel> noteDic, OperationModel ope)
        {
            this.entryDic = entryDic;
            this.noteDic = noteDic;
            this.ope = ope;

            // Order matters because the list must exist before SetSelectedScenario searches it.
            // ScenarioList[0] also needs entryDic to hold at least one key, or the index throws
            // ArgumentOutOfRangeException.
            RefreshScenarioList();
            SetSelectedScenario(ScenarioList[0].No);    // 初期表示
        }

        /// <summary>
        /// RaisePropertyChanged()内で発行するPropertyChangedのパブリックアクセサ
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティチェンジのイベント発行メソッド<br/>
        /// [SelectedScenario]が変化した時にはRaisePropertyChanged()実行 ⇒ リソースフラグの管理<br/>
        /// </summary>
        public void RaisePropertyChanged()
        {
            // Only the four visibility flags are announced; SelectedScenario, the Uri properties
            // and IsDownloadError are not part of this notification.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsNotPreset)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsDownloadable)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsErasadble)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsPlayable)));
            }
        }

        /// <summary>
        /// シナリオ一覧リストを更新するメソッド<br/>
        /// シナリオエントリーモデルディクショナリ ⇒ プルダウンリスト表示用モデルのオブザーバブルコレクション<br/>
        /// </summary>
        public void RefreshScenarioList()
        {
            // The collection instance is replaced rather than cleared, and no event is raised for
            // ScenarioList. The old selected item keeps working because every getter uses only its
            // No.
            this.ScenarioList = new ObservableCollection<LaunchPagePickerModel>();
            // Keys sort descending as strings, not as numbers: "010", "002", "001" keep that
            // order, while "9" would come before "10".
            foreach (string no in this.entryDic.Keys.OrderByDescending(s => s))
            {
                this.ScenarioList.Add(new LaunchPagePickerModel()
                {
                    No = no,
                    DisplayText = no + "　" + makeNoteFavicon(this.noteDic.ContainsKey(no) ? this.noteDic[no] : null),
                    NoteText = this.noteDic.ContainsKey(no) ? this.noteDic[no].Text : null
                });
            }
        }

        /// <summary>
        /// シナリオ一覧リストの指定のシナリオを選択するメソッド<br/>
        /// シナリオ一覧リストから指定のシナリオ番号を取得し、選択中のシナリオバインドプロパティにセットする<br/>
        /// </summary>
        public void SetSelectedScenario(string scenarioNo)
        {
            if (this.ScenarioList != null)
            {
                // The match is exact and case-sensitive, and an unknown number gives null from
                // FirstOrDefault, which the setter stores without notifying.
                this.SelectedScenario = this.ScenarioList.Where(x => string.Equals(x.No, scenarioNo)).FirstOrDefault();
            }
        }

        /// <summary>
        /// ノート用の表示記号を作るメソッド
        /// </summary>
        /// <param name="note">ノートデータモデル</param>
        /// <returns>☆｜💬</returns>
        private string makeNoteFavicon(NoteDataModel note)
        {
            StringBuilder favicon = new StringBuilder();
            // A missing note gives full-width space, half-width space, full-width space, which
            // mirrors the mark, space and bubble pattern with blanks.
            if (note == null)
                return "　 　";

            return favicon
                .Append(string.IsNullOrEmpty(note.Mark) ? "　" : note.Mark)
                .Append(" ")
                .Append(string.IsNullOrEmpty(note.Text) ? "　" : "💬")
                .ToString();
        }
    }
}
