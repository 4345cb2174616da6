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
        // Writes the backing fields directly, so no PropertyChanged is raised; bound screens keep
        // the previous manual-save and reset state until a setter runs.
        this.isManualSaveEneabled = false;
        this.isResetEneabled = false;
        this.RequestFlag = RequestType.None;
        this.IsDownloadProgress = false;
        this.IsDownloadError = false;
    }


}
