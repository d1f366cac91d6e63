/*
 * Downloads the resource packages listed in a version reply and extracts them into the data
 * directory, all on one background thread. Main copies the URLs and starts UpdateProc. UpdateProc
 * downloads each file in order into Download/ and only then unzips every downloaded file, and the
 * first failure ends the run. Progress is published through the static volatile fields and the two
 * FileInfo objects, which code on another thread can poll. Setting mStaForceToQuit stops a
 * download between buffer reads without switching the status to E_DOWNLOAD_ERROR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

// 资源热更新：后台线程逐个下载版本回包里的资源包，全部下完后解压到数据目录
public class DownloadMgr
{
    /// <summary>
    /// A run moves from DOWNLOADING to UNZIP_NOW to DOWNLOAD_FINISHED, or stops at DOWNLOAD_ERROR
    /// or UNZIP_FAILED. Only UpdateProc writes these values.
    /// </summary>
    public enum State
    {
        E_IDLE,
        E_DOWNLOADING,
        E_DOWNLOAD_FINISHED,
        E_DOWNLOAD_ERROR,
        E_UNZIP_NOW,
        E_UNZIP_FAILED,
    }

    // 当前正在下载/解压的文件
    public class FileInfo
    {
        public string mFileName;
        public int mIndex;
        public int mTotal;
        public long mFileSize;
        public long mCurrRecvLen;

        /// <summary>
        /// Returns a fraction from 0 to 1. For example, 4096 of 8192 bytes gives 0.5, and it
        /// returns 0 when no Content-Length was received.
        /// </summary>
        public float GetRecvPercent()
        {
            return mFileSize > 0 ? (float)mCurrRecvLen / mFileSize : 0f;
        }
    }

    /// <summary>
    /// Static and volatile, so the worker thread's writes are visible to whichever thread polls
    /// them. They are shared by every DownloadMgr instance.
    /// </summary>
    public static volatile State mStaStatus = State.E_IDLE;
    public static volatile bool mStaForceToQuit = false;
    public static volatile float mStaUnzipPercent = 0f;

    public FileInfo mCurrDownloadInfo;
    public FileInfo mCurrUnzipInfo;

    /// <summary>
    /// One client is shared by every download instead of being created per file.
    /// </summary>
    private static readonly HttpClient m_staClient = new HttpClient();
    private List<string> m_fileList = new List<string>();

    private static string GetDownloadDir()
    {
        return KKAppManager.GetDataPath() + "/Download/";
    }

    /// <summary>
    /// The URLs are copied into a new list before the thread starts, so the worker never touches
    /// info. The quit flag and status are reset on every call.
    /// </summary>
    public void Main(protocol.VersionWSC info)
    {
        List<string> urlList = new List<string>();
        for (int i = 0; i < info.res.Count; i++)
        {
            urlList.Add(info.res[i].url);
        }
        mStaForceToQuit = false;
        mStaStatus = State.E_IDLE;
        Thread thread = new Thread(() => UpdateProc(urlList));
        thread.IsBackground = true;
        thread.Start();
    }

    // 删除已下载的资源包，重新更新前调用
    public void DeleteAllFiles()
    {
        if (Directory.Exists(GetDownloadDir()))
        {
            // The recursive delete also removes files left half-written by a cancelled or failed
            // run.
            Directory.Delete(GetDownloadDir(), true);
        }
        m_fileList.Clear();
    }

    private void UpdateProc(List<string> urlList)
    {
        // Does nothing if the folder already exists, so repeated runs reuse it.
        Directory.CreateDirectory(GetDownloadDir());
        m_fileList.Clear();
        for (int i = 0; i < urlList.Count; i++)
        {
            FileInfo info = new FileInfo();
            // The local name is the last path segment of the URL, without the query. Two URLs
            // ending in the same name write to the same file.
            info.mFileName = Path.GetFileName(new Uri(urlList[i]).AbsolutePath);
            // The index starts at 1 for display, as in file 2 of 5.
            info.mIndex = i + 1;
            info.mTotal = urlList.Count;
            mCurrDownloadInfo = info;
            mStaStatus = State.E_DOWNLOADING;
            string filePath = GetDownloadDir() + info.mFileName;
            if (!Download(urlList[i], filePath, info))
            {
                // When a quit was requested, the status stays at E_DOWNLOADING; only a real
                // failure reports an error.
                if (!mStaForceToQuit)
                {
                    mStaStatus = State.E_DOWNLOAD_ERROR;
                }
                return;
            }
            m_fileList.Add(filePath);
        }

        // Unzipping begins only after every download has succeeded.
        for (int i = 0; i < m_fileList.Count; i++)
        {
            FileInfo info = new FileInfo();
            info.mFileName = Path.GetFileName(m_fileList[i]);
            info.mIndex = i + 1;
            info.mTotal = m_fileList.Count;
            mCurrUnzipInfo = info;
            mStaUnzipPercent = 0f;
            mStaStatus = State.E_UNZIP_NOW;
            // Entry paths are resolved against the root of the data directory, not the Download
            // folder.
            if (!Unzip(m_fileList[i], KKAppManager.GetDataPath() + "/"))
            {
                mStaStatus = State.E_UNZIP_FAILED;
                return;
            }
        }
        mStaStatus = State.E_DOWNLOAD_FINISHED;
    }

    private bool Download(string url, string filePath, FileInfo info)
    {
        try
        {
            // ResponseHeadersRead returns once the headers arrive, so the body is streamed instead
            // of held in memory. .Result blocks this background thread.
            using (HttpResponseMessage rsp = m_staClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).Result)
            {
                if (!rsp.IsSuccessStatusCode)
                {
                    return false;
                }
                // A missing Content-Length becomes 0, which makes GetRecvPercent report 0
                // throughout.
                info.mFileSize = rsp.Content.Headers.ContentLength ?? 0;
                using (Stream input = rsp.Content.ReadAsStreamAsync().Result)
                using (FileStream output = File.Create(filePath))
                {
                    byte[] buffer = new byte[8192];
                    int size;
                    while ((size = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Checked after each read. A cancelled file is left partly written on disk
                        // and is not added to m_fileList.
                        if (mStaForceToQuit)
                        {
                            return false;
                        }
                        output.Write(buffer, 0, size);
                        info.mCurrRecvLen += size;
                    }
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError("download error: url=" + url + ", e=" + ex.Message);
            return false;
        }
    }

    private bool Unzip(string zipPath, string directoryPath)
    {
        try
        {
            using (ZipFile zipFile = new ZipFile(zipPath))
            {
                // The first pass sums the uncompressed sizes, which the progress percentage uses
                // as its denominator.
                long totalSize = 0;
                foreach (ZipEntry entry in zipFile)
                {
                    totalSize += entry.Size;
                }
                long doneSize = 0;
                byte[] buffer = new byte[8192];
                foreach (ZipEntry entry in zipFile)
                {
                    string path = Path.GetFullPath(directoryPath + entry.Name);
                    // An entry whose resolved path falls outside the target folder, such as one
                    // with ../ in its name, aborts the whole unzip.
                    if (!path.StartsWith(Path.GetFullPath(directoryPath), StringComparison.Ordinal))
                    {
                        UnityEngine.Debug.LogError("unzip error: file=" + zipPath + ", invalid entry=" + entry.Name);
                        return false;
                    }
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (Stream input = zipFile.GetInputStream(entry))
                    using (FileStream output = File.Create(path))
                    {
                        int size;
                        while ((size = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, size);
                            doneSize += size;
                            // Progress is the running byte count over the total, so 2 MB of 8 MB
                            // gives 0.25. A total of 0 reports 1.
                            mStaUnzipPercent = totalSize > 0 ? (float)doneSize / totalSize : 1f;
                        }
                    }
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError("unzip error: file=" + zipPath + ", e=" + ex.Message);
            return false;
        }
    }
}
