/*
 * Holds the flags for save, reset, request and download state; only the manual-save and reset
 * flags notify listeners of changes, and Initialize returns every flag to its default.
 */
using System.ComponentModel;

namespace NorleTor.Models;

public class OperationModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    private bool isManualSaveEnabled;
    private bool isResetEnabled;

    public bool IsAutoSaveEnabled { get; set; } = false;

    public bool IsManualSaveEnabled
    {
        get
        {
            return this.isManualSaveEnabled;
        }
        set
        {
            this.isManualSaveEnabled = value;
            // The event fires on every assignment, even when the value is unchanged, and is
            // skipped when no handler is attached.
            if (PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsManualSaveEnabled))); }
        }
    }

    public bool IsResetEnabled
    {
        get
        {
            return isResetEnabled;
        }
        set
        {
            this.isResetEnabled = value;
            if (PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsResetEnabled))); }
        }
    }

    public RequestType RequestFlag { get; set; } = RequestType.None;

    public bool IsDownloadProgress { get; set; } = false;

    public bool IsDownloadError { get; set; } = false;

    /// <summary>
    /// 本クラスを初期化します。
    /// </summary>
    public void Initialize()
    {
        this.IsAutoSaveEnabled = false;
        // Because these two go through their notifying setters, resetting raises PropertyChanged
        // for each, while the other flags change silently.
        this.IsManualSaveEnabled = false;
        this.IsResetEnabled = false;
        this.RequestFlag = RequestType.None;
        this.IsDownloadProgress = false;
        this.IsDownloadError = false;
    }


}
