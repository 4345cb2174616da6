using System.ComponentModel;

namespace NorleTor.Models;

public class OperationModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    private bool isManualSaveEneabled;
    private bool isResetEneabled;

    public bool IsAutoSaveEneabled { get; set; } = false;

    public bool IsManualSaveEnabled
    {
        get
        {
            return this.isManualSaveEneabled;
        }
        set
        {
            this.isManualSaveEneabled = value;
            // Raised on every assignment, even when the value is unchanged.
            if (PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsManualSaveEnabled))); }
        }
    }

    public bool IsResetEnabled
    {
        get
        {
            return isResetEneabled;
        }
        set
        {
            this.isResetEneabled = value;
            if (PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsResetEnabled))); }
        }
    }

    /// <summary>
    /// Unlike the two properties above, auto-properties raise no change notification.
    /// </summary>
    public RequestType RequestFlag { get; set; } = RequestType.None;

    public bool IsDownloadProgress { get; set; } = false;

    public bool IsDownloadError { get; set; } = false;

    /// <summary>
    /// 本クラスを初期化します。
    /// </summary>
    public void Initialize()
    {
        this.IsAutoSaveEneabled = false;
        this.IsManualSaveEnabled = false;
        this.IsResetEnabled = false;
        this.RequestFlag = RequestType.None;
        this.IsDownloadProgress = false;
        this.IsDownloadError = false;
    }


}
