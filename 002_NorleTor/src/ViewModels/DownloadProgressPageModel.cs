/*
 * Exposes a scenario entry's fields to the download progress page. Constructing it sets the
 * progress flag on the shared operation state, and the write-only error flag writes through to
 * that same state.
 */
using NorleTor.Models;

namespace NorleTor.ViewModels
{
  public class DownloadProgressPageModel
  {
    public string No
    {
      get => model.No;
    }

    public string StorageBaseUri
    {
      get => model.StorageBaseUri;
    }

    public bool IsDownloadable
    {
      get => !model.IsPreset;
    }

    public string UrlToDownload
    {
      get => DOWNLOAD_URL_PREFIX + model.ZipFilename;
    }

    public string ZipPassword
    {
      get => model.ZipPassword;
    }

    public bool IsDownloadError
    {
      set { ope.IsDownloadError = value; }
    }

    public DownloadProgressPageModel(ScenarioEntryModel model, OperationModel ope)
    {
      this.model = model;
      this.ope = ope;
      this.ope.IsDownloadProgress = true;
    }

    /// <summary>
    /// Read once from the environment. The URL is this prefix followed directly by the zip
    /// filename, so the prefix must end with its slash.
    /// </summary>
    private static readonly string DOWNLOAD_URL_PREFIX = System.Environment.GetEnvironmentVariable("NORLETOR_DOWNLOAD_URL_PREFIX") ?? @"https://downloads.example/contents/";

    private ScenarioEntryModel model;

    private OperationModel ope;
  }
}
