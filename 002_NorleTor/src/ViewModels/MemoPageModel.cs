/*
 * Supplies the memo screen with its colours, trash icon, page picker and paint mode, and builds
 * the bitmap file path for the current page inside the scenario's storage folder. Colours are
 * parsed again from the scenario entry's hex strings on every get. CurrentPageFilePath reads
 * SelectedPage, so it only works once a page is selected; the constructor makes sure of that by
 * selecting index 0. The picker holds Constants.MAX_MEMO_PAGE_NUM entries.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;

using NorleTor.Models;
using EscapeGameFrameWork2.Resource;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using NorleTor.Helper;

namespace NorleTor.ViewModels
{
    /// <summary>
    /// メモページのビューモデル
    /// </summary>
    public class MemoPageModel : INotifyPropertyChanged
    {
        /// <summary>
        /// シナリオ情報モデル
        /// </summary>
        private ScenarioEntryModel entryModel;

        /// <summary>
        /// Operationモデル
        /// </summary>
        private OperationModel opeModel;

        /// <summary>
        /// PropertyChanged有効ハンドラ
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 背景色のバインドプロパティ
        /// </summary>
        public Color BackgroundColor { get { return Color.FromArgb(entryModel.BackgroundColor); } }

        /// <summary>
        /// 枠線の色のバインドプロパティ
        /// </summary>
        public Color BorderColor { get { return Color.FromArgb(entryModel.BorderColor); } }

        /// <summary>
        ///  描画画面の色のバインドプロパティ
        /// </summary>
        public Color InnerColor
        {
            get
            {
                if (string.IsNullOrEmpty(entryModel.MemoToolInnerColor))    // 色未設定ならば内部領域の色
                    return Color.FromArgb(entryModel.InnerColor);
                else
                    return Color.FromArgb(entryModel.MemoToolInnerColor);
            }
        }

        /// <summary>
        /// ボタンの色のバインドプロパティ
        /// </summary>
        public Color ButtonColor { get { return Color.FromArgb(entryModel.ButtonColor); } }

        /// <summary>
        /// ボタン文字列の色のバインドプロパティ
        /// </summary>
        public Color ButtonTextColor { get { return Color.FromArgb(entryModel.ButtonTextColor); } }

        /// <summary>
        /// ゴミ箱アイコン表示域に表示する画像ファイル名のバインドプロパティ
        /// </summary>
        public string TrashIconFileName
        {
            get
            {
                // Only these two bundled image names can come back, chosen by the entry's
                // black-resource flag.
                if (entryModel.IsButtonResourceBlack)
                    return @"Trash_Black.png";
                else
                    return @"Trash_White.png";
            }
        }

        /// <summary>
        /// ページ番号(0-9)のプルダウンのリストを格納するプロパティ
        /// </summary>
        public ObservableCollection<MemoPagePickerModel> PageList { get; set; }

        /// <summary>
        /// カレントページ番号(0-9)のプロパティ
        /// </summary>
        private MemoPagePickerModel selectedPage;

        /// <summary>
        /// カレントページ番号(0-9)のバインドプロパティ
        /// </summary>
        public MemoPagePickerModel SelectedPage
        {
            get { return selectedPage; }
            set
            {
                // A null page is stored without notification, as in the launch model.
                selectedPage = value;
                if (this.selectedPage != null)
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.SelectedPage)));
            }
        }

        /// <summary>
        /// カレントページ描画モードのプロパティ
        /// </summary>
        private PaintModeType selectedPaintMode;

        /// <summary>
        /// カレントページ描画モードのバインドプロパティ
        /// </summary>
        public PaintModeType SelectedPaintMode
        {
            get { return selectedPaintMode; }
            set
            {
                // The event is raised on every set, even when the value is unchanged.
                this.selectedPaintMode = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.SelectedPaintMode)));
            }
        }

        /// <summary>
        /// メモ画面のビットマップ保存ファイルのパス(カレントページに応じて動的に変更)のバインドプロパティ
        /// </summary>
        public string CurrentPageFilePath
        {
            get
            {
                // Index is zero-based, so the picker's "Page :  1" puts index 0 in the file name.
                // The path is built fresh on each get and no event announces it, so readers must
                // read it again after SelectedPage changes.
                string fileName = string.Format(Constants.MEMO_PAGE_FILENAME_FORMAT, this.SelectedPage.Index);
                return ResourceHelper.CombineUri(GameResourceFileAttribute.Storage,
                                                 FileSystem.Current.AppDataDirectory, this.entryModel.StorageBaseUri, fileName);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entryModel">シナリオ情報モデル</param>
        public MemoPageModel(ScenarioEntryModel entryModel)
        {
            this.entryModel = entryModel;

            this.PageList = new ObservableCollection<MemoPagePickerModel>();

            // Example: i = 0 gives " Page :  1 " and i = 9 gives " Page : 10 ", because {0, 2}
            // right-aligns the number to two characters.
            for (int i = 0; i < Constants.MAX_MEMO_PAGE_NUM; i++)
            {
                this.PageList.Add(new MemoPagePickerModel()
                {
                    Index = i,
                    DisplayText = " Page : " + string.Format("{0, 2}", i + 1) + " "
                });
            }

            // 初期ページはページ０
            this.SelectedPage = this.PageList[0];
       }
    }
}
