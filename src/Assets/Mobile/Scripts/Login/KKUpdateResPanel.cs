/*
 * Shows progress while game resources are updated. The panel hands the version info to a
 * DownloadMgr, then a coroutine polls the manager's static status once per second to fill in the
 * labels and slider. On success it saves the newest resource version to PlayerPrefs and
 * KKAppManager. On a download error it offers a retry with the same manager. On an unzip failure
 * it deletes the files and retries with a new manager.
 */
using System.Collections;
using UnityEngine;

public class KKUpdateResPanel : MonoBehaviour
{
	public UISlider		m_slider;
	public UILabel		m_tipLabel;
	public UILabel		m_speedLabel;
	public UILabel		m_lengthLabel;
	public UILabel		m_percentLabel;
	
	private DownloadMgr	m_downloadMgr;
	private protocol.VersionWSC	m_currResInfo;
	
	private void Awake ()
    {
		// Reupdate replaces this instance, but progress status is read from DownloadMgr's static
		// fields, which every instance shares.
		this.m_downloadMgr = new DownloadMgr();
		this.m_slider.value = 0.0f;
	}
	
	private void OnDestroy ()
    {
		// The flag is static, so setting it applies to every DownloadMgr, not only this panel's.
		DownloadMgr.mStaForceToQuit = true;
	}
	
	public void StartUpdateRes(protocol.VersionWSC instance)
    {
		this.m_currResInfo = instance;
		// UpdateResProc is also the retry callback, so a retry reuses the stored version info.
		this.UpdateResProc ();
	}
	
	private void UpdateResProc ()
    {
		this.gameObject.SetActive(true);
		this.m_downloadMgr.Main (m_currResInfo);
		// Each call starts a new coroutine. Retries are offered only after the previous loop has
		// set needBreak and exited.
		this.StartCoroutine ("UpdateProgress");
	}
	
	private IEnumerator UpdateProgress ()
    {
        bool needBreak = false;
        while (true)
        {
            switch(DownloadMgr.mStaStatus)
			{
				case DownloadMgr.State.E_IDLE:
					this.m_tipLabel.text = Localization.Get("DOWNLOAD_PREPARE");
				break;
                case DownloadMgr.State.E_DOWNLOADING:
                    if (this.m_downloadMgr.mCurrDownloadInfo != null)
                    {
                        this.m_tipLabel.text = string.Format(Localization.Get("DOWNLOAD_DOWNLOADING"), this.m_downloadMgr.mCurrDownloadInfo.mFileName, this.m_downloadMgr.mCurrDownloadInfo.mIndex, this.m_downloadMgr.mCurrDownloadInfo.mTotal);
                        this.m_slider.value = this.m_downloadMgr.mCurrDownloadInfo.GetRecvPercent();
                        // The value is truncated, not rounded, so a slider value of 0.456 shows as
                        // "45%".
                        m_percentLabel.text = string.Format("{0}%", (int)(m_slider.value * 100.0f));
                        if (this.m_downloadMgr.mCurrDownloadInfo.mFileSize > 0)
                        {
                            // 1 << 20 is 1,048,576 bytes. A 3,145,728-byte file with half received
                            // shows "1.5M/3M".
                            if (this.m_downloadMgr.mCurrDownloadInfo.mFileSize >= 1 << 20)
                            {
                                this.m_lengthLabel.text = string.Format("{0:#.#}M/{1:#.#}M", this.m_downloadMgr.mCurrDownloadInfo.mCurrRecvLen / (double)(1 << 20), this.m_downloadMgr.mCurrDownloadInfo.mFileSize / (double)(1 << 20));
                            }
                            else
                            {
                                this.m_lengthLabel.text = string.Format("{0:#.#}K/{1:#.#}K", this.m_downloadMgr.mCurrDownloadInfo.mCurrRecvLen / (double)(1 << 10), this.m_downloadMgr.mCurrDownloadInfo.mFileSize / (double)(1 << 10));
                            }
                        }
                    }

                break;
                case DownloadMgr.State.E_DOWNLOAD_FINISHED:
                    Messenger.Broadcast(KKMacro.CST_DOWNLOAD_FINISHED);
					// The last entry of res is taken as the newest version, so res must hold at
					// least one entry.
					int newResVersion = KKUtils.ParseInt(this.m_currResInfo.res[this.m_currResInfo.res.Count - 1].version);
					PlayerPrefs.SetInt("ResVersion", newResVersion);
                	KKAppManager.m_staResVersion = newResVersion;
                    needBreak = true;
                break;
                case DownloadMgr.State.E_DOWNLOAD_ERROR:
                    this.m_tipLabel.text = Localization.Get("DOWNLOAD_FAILED");
                    needBreak = true;
                    KKQueryWindow.ShowQueryWindow(Localization.Get("UPDATE_RES_FAILED"), Localization.Get("UPDATE_RES_FAILED_1"), Localization.Get("RETRY"), null, this.UpdateResProc, null, true);
                break;
                case DownloadMgr.State.E_UNZIP_NOW:
			        this.m_lengthLabel.text = string.Empty;
                    this.m_tipLabel.text = string.Format (Localization.Get("UNZIP_NOW_EX"), this.m_downloadMgr.mCurrUnzipInfo.mFileName, this.m_downloadMgr.mCurrUnzipInfo.mIndex, this.m_downloadMgr.mCurrUnzipInfo.mTotal);
			        // The unzip percent comes from a static field rather than the per-file unzip
			        // info.
			        this.m_slider.value = DownloadMgr.mStaUnzipPercent;
                    m_percentLabel.text = string.Format("{0}%", (int)(m_slider.value * 100.0f));
                break;
                case DownloadMgr.State.E_UNZIP_FAILED:
			        this.m_tipLabel.text = Localization.Get("UNZIP_FAILED");
			        needBreak = true;
                    KKQueryWindow.ShowQueryWindow(Localization.Get("UNZIP_FAILED"), Localization.Get("UNZIP_FAILED_1"), Localization.Get("RETRY_UPDATE"), null, this.Reupdate, null, true);
                break;
            }
            if (needBreak)
            {
                break;
            }
			// Polling once per second means a state that lasts less than a second may never be
			// shown.
			yield return new WaitForSeconds (1.0f);
        }
	}
	
	private void Reupdate()
    {
		// The files are deleted before a new manager is created, so the update restarts from
		// nothing.
		this.m_downloadMgr.DeleteAllFiles();
		this.m_downloadMgr = new DownloadMgr();
		this.UpdateResProc();
	}
}
