/*
 * Extracts bundled resources on a background thread while the main thread shows progress. Start
 * launches UnzipResource on a new thread and polls UpdateProgress every 0.2 seconds. The worker
 * first copies one matching entry out of the archive at Application.dataPath, then unzips
 * InnerRes.zip into the data path. The two threads share mStaPercent, mIsPreUnzip and mUnzipState.
 * Polling stops once mUnzipState is 1 or negative, and mOnUnzipFinished is called only on 1.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class KKUnzipInnerResource : MonoBehaviour
{

    public delegate void VoidCall();

    public UILabel mPercentLabel;
    public UISlider mSlider;
    public VoidCall mOnUnzipFinished;

    /// <summary>
    /// Fraction from 0 to 1 of the current phase's bytes written. The worker thread writes it and
    /// UpdateProgress reads it.
    /// </summary>
    static double mStaPercent = 0f;

    private string mInnerDataPath = string.Empty;
    /// <summary>
    /// Simulated progress shown during the first phase so the bar keeps moving while real progress
    /// lags.
    /// </summary>
    private double mPreUnzipPercent = 0;
    /// <summary>
    /// True during the GetZipFile phase; Unzip clears it, which switches the label text.
    /// </summary>
    private bool mIsPreUnzip = true;
    /// <summary>
    /// 0 before start, 2 while GetZipFile runs, 1 when Unzip finishes, -1 on an exception, -2 when
    /// the total unzip size is zero.
    /// </summary>
    private int mUnzipState = 0;

    // Use this for initialization
    void Start()
    {
        // Read here on the main thread and stored, so the worker thread only reads the saved
        // string.
        mInnerDataPath = Application.dataPath;
        this.mSlider.sliderValue = 0;
        this.mPercentLabel.text = string.Format(Localization.Get("PRE_OPTIMIZE_RESOURCE"), 0);

        ThreadStart childref = new ThreadStart(UnzipResource);
        Thread childThread = new Thread(childref);
        childThread.Start();

        InvokeRepeating("UpdateProgress", 0f, 0.2f);
    }

    private void UpdateProgress()
    {
        if (mIsPreUnzip)
        {
            // At 0.002 per 0.2-second tick the simulated value rises about 1% per second, so after
            // 50 ticks it shows 10%. It is shown only while it is ahead of the real value and
            // below 95%; otherwise the real mStaPercent is shown.
            mPreUnzipPercent += 0.002f;
            if (mPreUnzipPercent > mStaPercent && mPreUnzipPercent < 0.95f)
            {
                this.mPercentLabel.text = string.Format(Localization.Get("PRE_OPTIMIZE_RESOURCE"), (int)(mPreUnzipPercent * 100));
            }
            else
            {
                this.mPercentLabel.text = string.Format(Localization.Get("PRE_OPTIMIZE_RESOURCE"), (int)(mStaPercent * 100));
            }
        }
        else
        {
            this.mPercentLabel.text = string.Format(Localization.Get("NOW_OPTIMIZE_RESOURCE"), (int)(mStaPercent * 100));
        }

        // The slider follows the same rule as the label, so both always show the same value.
        if (mIsPreUnzip)
        {
            if (mPreUnzipPercent > mStaPercent && mPreUnzipPercent < 0.95f)
            {
                this.mSlider.sliderValue = (float)mPreUnzipPercent;
            }
            else
            {
                this.mSlider.sliderValue = (float)mStaPercent;
            }
        }
        else
        {
            this.mSlider.sliderValue = (float)mStaPercent;
        }

        // State 1 fires the callback once and stops polling. A negative state stops polling
        // without the callback, leaving the last progress on screen. States 0 and 2 keep polling.
        if (mUnzipState == 1)
        {
            if (mOnUnzipFinished != null)
            {
                mOnUnzipFinished();
            }
            CancelInvoke("UpdateProgress");
        }
        else if (mUnzipState < 0)
        {
            CancelInvoke("UpdateProgress");
        }
    }

    private void UnzipResource()
    {
        // Unzip runs whatever GetZipFile's outcome, and its own result sets the final state.
        mStaPercent = 0;
        this.GetZipFile(mInnerDataPath, "assets/ARes");
        // The trailing "/" matters because Unzip builds each output path by plain concatenation
        // with the entry name.
        this.Unzip(KKAppManager.GetDataPath() + "/assets/ARes/InnerRes.zip", KKAppManager.GetDataPath() + "/");
    }

    private void Unzip(string zipPath, string directoryPath)
    {
        // Switches the display to the second phase and restarts progress from zero.
        mIsPreUnzip = false;
        mStaPercent = 0;
        string strFile = zipPath;
        if (!string.IsNullOrEmpty(strFile))
        {
            // Progress is bytes written divided by this total; for example, 1 MB written of 4 MB
            // gives 0.25.
            long filesize = KKUtils.GetDecompressedFileSize(zipPath, directoryPath);
            ZipInputStream s = new ZipInputStream(File.OpenRead(strFile));
            // A zero total ends with state -2 before any entry is read, so the percent never
            // divides by zero here.
            if (s == null || filesize == 0)
            {
                mUnzipState = -2;
                return;
            }
            ZipEntry theEntry;
            int size = 2048;
            byte[] data = new byte[2048];
            long sumlen = 0;
            try
            {
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string fileName = Path.GetFileName(theEntry.Name);
                    // An empty file name marks a directory entry, which only creates the folder.
                    // File.Create does not create folders, so a file entry's parent must already
                    // exist, either from an earlier directory entry or on disk.
                    if (fileName != String.Empty)
                    {
                        string filepath = directoryPath + theEntry.Name;
                        FileStream streamWriter = File.Create(filepath);
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                sumlen += size;
                                mStaPercent = (double)sumlen / (double)filesize * 1.0f;
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                    }
                    else
                    {
                        string filepath = directoryPath + theEntry.Name;
                        if (!Directory.Exists(filepath))
                        {
                            Directory.CreateDirectory(filepath);
                        }
                    }
                }
                // Set only after every entry has been written. Any exception skips it and sets -1
                // instead.
                mUnzipState = 1;
            }
            catch (Exception ex)
            {
                mUnzipState = -1;
                Debug.LogError("unzip error: e=" + ex.ToString());
            }
            s.Close();
        }
    }

    /// <summary>
    /// 获取到解压缩之后的内容长度
    /// </summary>
    /// <param name="zipPath">Zip path.</param>
    /// <param name="directoryPath">Directory path.</param>
    public long GetUnzipFileSize(string zipPath, string directoryPath)
    {
        long size = 0;
        var strFile = zipPath;
        if (!string.IsNullOrEmpty(strFile))
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(strFile));
            if (s == null)
            {
                return 0;
            }
            ZipEntry theEntry;
            // Only entries whose directory path contains directoryPath are counted; root-level
            // entries have an empty directory and are skipped. The method returns as soon as the
            // total is positive, so the result is the size of the first non-empty matching file.
            // For example, entries assets/ARes/a (100 bytes) then assets/ARes/b (50 bytes) give
            // 100.
            while ((theEntry = s.GetNextEntry()) != null)
            {
                string theDir = Path.GetDirectoryName(theEntry.Name);
                string fileName = Path.GetFileName(theEntry.Name);

                if (theDir.Length > 0 && theDir.Contains(directoryPath))
                {
                    if (fileName != String.Empty)
                    {
                        size += theEntry.Size;
                    }
                    if (size > 0)
                    {
                        return size;
                    }
                }
            }

            s.Close();
        }
        return size;
    }

    /// <summary>
    /// Extracts only the first matching file entry into the data path, mirroring GetUnzipFileSize,
    /// so the progress denominator is that same file's size.
    /// </summary>
    private void GetZipFile(string zipFilePath, string dir)
    {
        int size = 2048;
        byte[] data = new byte[2048];
        long sumlen = 0;
        // State 2 marks the first phase as running for UpdateProgress.
        mUnzipState = 2;
        long filesize = GetUnzipFileSize(zipFilePath, dir);
        try
        {
            using (ZipInputStream zipstream = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                ZipEntry theEntry;
                while ((theEntry = zipstream.GetNextEntry()) != null)
                {
                    string theDir = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);
                    if (theDir.Length > 0 && theDir.Contains(dir))
                    {
                        // The entry's folder is created before File.Create, so nested paths work
                        // without separate directory entries.
                        Directory.CreateDirectory(KKAppManager.GetDataPath() + "/" + theDir);
                        if (fileName != String.Empty)
                        {
                            string filepath = KKAppManager.GetDataPath() + "/" + theEntry.Name;
                            using (FileStream streamWriter = File.Create(filepath))
                            {
                                while (true)
                                {
                                    size = zipstream.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        sumlen += size;
                                        mStaPercent = (double)sumlen / (double)filesize * 1.0f;
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            // Stops after the first matching file has been written; later entries
                            // are never read.
                            return;
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // Any failure while reading or writing sets state -1. UnzipResource still goes on to
            // Unzip afterwards.
            mUnzipState = -1;
            return;
        }
        return;
    }
}
