/*
 * Downloads a scenario ZIP over HTTP into a temporary file in the app data directory, then
 * extracts it there using the entry's password. Progress is reported in two phases, download and
 * then unzip, each as a 0-to-1 fraction of that phase. One static HttpClient is shared by every
 * call. The result is -1 when the entry is not downloadable or any step throws; on a throw the
 * entry's storage folder is removed. Otherwise the result is the Content-Length value, and the
 * temporary file is deleted whenever the try block was entered.
 */
using NorleTor.ViewModels;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Maui.Storage;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace NorleTor.Helpler
{
    /// <summary>
    /// ダウンロードヘルパです。
    /// </summary>
    public class DownloadHelper
    {
        #region Private
        /// <summary>
        /// A download report is sent only after more than 128 bytes have arrived since the previous
        /// report, which keeps reports from being sent for every tiny read.
        /// </summary>
        private const long NOTIFY_READ_BYTES = 128L;
        /// <summary>
        /// A 2 KiB read buffer, so each ReadAsync returns at most 2048 bytes.
        /// </summary>
        private const long BUFFER_BYTES = 1024L * 2;
        private static HttpClient httpClient = new HttpClient();
        private static readonly string TEMP_FILENAME = "tmp.zip";
        #endregion

        #region Public Method
        /// <summary>
        /// ダウンロードタスクを生成する。
        /// </summary>
        public static async Task<long> CreateDownloadTask(DownloadProgressPageModel entryToDownload, IProgress<DownloadProgressReport>? progressReporter)
        {
            // Returns before any network or file work, so nothing is created or deleted for an
            // entry that cannot be downloaded.
            if (!entryToDownload.IsDownloadable)
            {
                return -1;
            }

            long totalRead = 0;

            string dlTempFileFullPath = Path.Combine(FileSystem.Current.AppDataDirectory, TEMP_FILENAME);

            try
            {
                // ResponseHeadersRead lets the call return once the headers arrive, so the body is
                // streamed in chunks instead of being buffered whole in memory.
                using (var response = await httpClient.GetAsync(entryToDownload.UrlToDownload, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // Thrown here so the catch below handles an HTTP failure in the same way
                        // as a download or unzip failure.
                        throw new Exception($"Error in download: {response.StatusCode}");
                    }

                    // Becomes -1 when the server sends no Content-Length; in that case no download
                    // or unzip-start report is sent, and the method also returns -1 at the end.
                    var totalBytes = response.Content.Headers.ContentLength ?? -1L;
                    using (var streamToReadFrom = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        var buffer = new Byte[BUFFER_BYTES];

                        var isMoreToRead = true;

                        var prevTotalRead = 0l;

                        //TEMP出力先
                        using var output = new FileStream(dlTempFileFullPath, FileMode.Create);

                        //ダウンロード
                        do
                        {
                            // A zero-byte read marks the end of the body and ends the loop.
                            var read = await streamToReadFrom.ReadAsync(buffer, 0, buffer.Length);

                            if (read == 0)
                            {
                                isMoreToRead = false;
                            }
                            else
                            {
                                //TEMP出力
                                await output.WriteAsync(buffer, 0, read);

                                totalRead += read;

                                //ダウンロード進捗通知
                                if (progressReporter != null && totalBytes > 0 && (totalRead - prevTotalRead) > NOTIFY_READ_BYTES)
                                {
                                    // Clamps to totalBytes minus 1 so the download phase never
                                    // reports a full 1.0; for example, with totalBytes 1000 and
                                    // 1000 bytes read, the report is 999/1000 = 0.999.
                                    if (totalRead >= totalBytes)
                                    {
                                        totalRead = totalBytes - 1;

                                    }
                                    prevTotalRead = totalRead;
                                    // The fraction is the bytes read so far over the total; for
                                    // example, 500 bytes of 2000 reports 0.25.
                                    progressReporter.Report(new DownloadProgressReport(DownloadTaskType.DOWNLOAD, (totalRead * 1.0) / totalBytes));
                                }
                            }
                        }
                        while (isMoreToRead);

                        //解凍前にストリームを閉じておく（そうしないと書き込み中とみなされてZipFileの処理でエラーになるので）。
                        output.Close();

                        if (progressReporter != null && totalBytes > 0)
                        {
                            progressReporter.Report(new DownloadProgressReport(DownloadTaskType.UNZIP, 0));
                        }
                        using (var zipFile = new ZipFile(dlTempFileFullPath))
                        {
                            var fileCount = zipFile.Count;
                            var fileCompleted = 0;
                            var fastZip = new FastZip(new FastZipEvents
                            {
                                Progress = new ProgressHandler((object s, ProgressEventArgs e) =>
                                {
                                    // Combines the finished files with the current file's share;
                                    // for example, with 4 files, 1 done and the current file at
                                    // 50%, the value is 0.5/4 + 1/4 = 0.375.
                                    progressReporter?.Report(new DownloadProgressReport(DownloadTaskType.UNZIP, (e.PercentComplete / 100.0 / fileCount) + ((fileCompleted * 1.0) / fileCount)));
                                }),
                                CompletedFile = new CompletedFileHandler((object s, ScanEventArgs e) =>
                                {
                                    // Counts finished entries so the Progress handler can add
                                    // their share to the fraction.
                                    fileCompleted++;
                                }),
                                FileFailure = new FileFailureHandler((object s, ScanFailureEventArgs e) => throw e.Exception),
                                ProgressInterval = TimeSpan.FromMilliseconds(500)
                            });
                            // Applies the entry's password so encrypted entries can be extracted.
                            fastZip.Password = entryToDownload.ZipPassword;
                            fastZip.ExtractZip(dlTempFileFullPath, FileSystem.Current.AppDataDirectory, "");
                        }

                        progressReporter?.Report(new DownloadProgressReport(DownloadTaskType.UNZIP, 1.0));

                        // On success the result is the Content-Length, which replaces the clamped
                        // running count.
                        totalRead = totalBytes;

                    }
                }
            }
            catch (Exception e)
            {
                //ダウンロードまたは解凍タスクの失敗->ダウンロード先に作ったデータを削除する。
                var dlToPath = Path.Combine(FileSystem.Current.AppDataDirectory, entryToDownload.StorageBaseUri);
                // Removes partly extracted data under the entry's storage path so no incomplete
                // scenario folder remains.
                if (Directory.Exists(dlToPath))
                {
                    Directory.Delete(dlToPath, true);
                }
                // -1 tells the caller that the download or extraction failed.
                totalRead = -1;
            }
            finally
            {
                //残っているTempファイルを削除する
                if (File.Exists(dlTempFileFullPath))
                {
                    // Runs on success and on failure alike, so the temporary ZIP does not remain
                    // in app data.
                    File.Delete(dlTempFileFullPath);
                }
            }
            return totalRead;
        }
        #endregion
    }

    /// <summary>
    /// ダウンロード進捗情報クラスです。
    /// </summary>
    public class DownloadProgressReport
    {
        /// <summary>
        /// Task names the current phase, and the fraction applies to that phase alone rather than
        /// to the whole job.
        /// </summary>
        public DownloadProgressReport(DownloadTaskType task, double taskPercentComplete)
        {
            Task = task;
            TaskPercentComplete = taskPercentComplete;
        }

        //　現在取り組んでいるタスク
        public DownloadTaskType Task { get; private set; }
        public double TaskPercentComplete {  get; private set; }

    }
}
