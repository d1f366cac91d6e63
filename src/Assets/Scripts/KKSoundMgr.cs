/*
 * Plays sound effects, UI sounds and background music through three AudioSources, loading clips
 * from Resources or from asset bundles that are cached by path. Start registers the single
 * instance, applies the volume and switch values stored on KKAppManager, and subscribes to a
 * message that unloads every cached bundle. OnDestroy clears the instance and drops that
 * subscription. Static entry points forward to private methods only while an instance exists, so
 * calls made before Start or after OnDestroy do nothing. A music change picks a clip and then runs
 * a coroutine that fades the old track out, swaps clips at silence and fades back in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class KKSoundMgr : MonoBehaviour
{

	/// <summary>
	/// se源
	/// </summary>
	public AudioSource m_seAudioSource;
	
	/// <summary>
	/// bg源
	/// </summary>
	public AudioSource m_bgAudioSource;

    /// <summary>
    /// ui音效专用源
    /// </summary>
	public AudioSource m_uiAudioSource;

	/// <summary>
	/// 音效管理实例
	/// </summary>
	private static KKSoundMgr m_self;

    /// <summary>
    /// Maps a bundle path to its loaded bundle, so each path is loaded from disk once until
    /// ClearSeAbDict runs. Sound effects, UI sounds and background music all share this cache.
    /// </summary>
    private Dictionary<string, AssetBundle> m_seAbDict = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Set by the latest _PlayBgMsc call and read by FadeInOutBgMsc when it swaps clips, so the
    /// coroutine always plays the most recent request.
    /// </summary>
    private AudioClip m_currBgMscClip;

	public static KKSoundMgr SharedInstance()
	{
		return m_self;
	}
    
	// Use this for initialization
	void Start () 
	{
        // The object survives scene loads, which keeps m_self and the bundle cache valid across
        // scenes.
        DontDestroyOnLoad(this.gameObject);
		m_self = this;
		//背景音乐音量
		if (KKAppManager.m_musicVolumeSize != 0)
			m_bgAudioSource.volume = KKAppManager.m_musicVolumeSize;
		
		//环境音效音量
		if (KKAppManager.m_soundVolumeSize != 0)
		{
			m_seAudioSource.volume = KKAppManager.m_soundVolumeSize;
			m_uiAudioSource.volume = KKAppManager.m_soundVolumeSize;
		}
		
        // A nonzero switch value means muted. _PlayBgMsc also checks the music switch and skips
        // loading entirely.
        if (KKAppManager.m_musicSwitch != 0)
            SetMusicMute(true);
        
        if (KKAppManager.m_soundSwitch != 0)
            SetSoundMute(true);

        // Other code can send this message to unload all cached bundles without holding a
        // reference to this component.
        Messenger.AddListener(KKMacro.CST_CLEAR_AUDIO_AB, ClearSeAbDict);
	}

    void OnDestroy()
    {
        // After this, every static method becomes a no-op because each one checks m_self first.
        m_self = null;
        Messenger.RemoveListener(KKMacro.CST_CLEAR_AUDIO_AB, ClearSeAbDict);
    }
    

    /// <summary>
    /// Loads from Resources on every call rather than using the bundle cache. A name that does not
    /// resolve to a clip is ignored silently.
    /// </summary>
    void _PlaySE(string name, bool loop)
    {
		if (string.IsNullOrEmpty(name))
        {
            return;
        }

		AudioClip a = Resources.Load<AudioClip>(name);
		if(a != null)
		{
            // A looping sound replaces whatever clip the SE source held. A one-shot plays on top
            // of it, so a looping clip keeps running under one-shot sounds.
            if (loop)
            {
                m_seAudioSource.Stop();
                m_seAudioSource.clip = a;
                m_seAudioSource.loop = true;
                m_seAudioSource.Play();
            }
            else
            {
                m_seAudioSource.PlayOneShot(a);
            }
		}

		return;
    }

    /// <summary>
    /// The path is relative and has no extension. For example, "Sounds/SoundEffect/UI/X" is read
    /// from "/AssetBundles/Sounds/SoundEffect/UI/X.assetbundle" through KKFileUtils.GetFilePath.
    /// </summary>
    AudioClip GetAbAudioClip(string path)
    {
        if (m_seAbDict.ContainsKey(path))
        {
            // Returns null if the bundle's main asset is not an AudioClip, even though the bundle
            // stays cached.
            return m_seAbDict[path].mainAsset as AudioClip;
        }
        else
        {
            string assetFile = KKFileUtils.GetFilePath(string.Format("/AssetBundles/{0}.assetbundle", path));
            AssetBundle assetBundle = KKUtils.LoadAssetBundle(assetFile);
            // A failed load is not cached, so the same path is tried again on the next request.
            if (assetBundle == null) return null;
            m_seAbDict.Add(path, assetBundle);
            return assetBundle.mainAsset as AudioClip;
        }
    }

    void ClearSeAbDict()
    {
        foreach (var assetBundle in m_seAbDict.Values)
        {
            // Passing false keeps already loaded clips alive, so sounds that are playing, and
            // m_currBgMscClip, are unaffected. The next request for a path reloads its bundle.
            assetBundle.Unload(false);
        }

        m_seAbDict.Clear();
    }

    void _PlaySEByAB(string path, bool loop)
    {
        if (string.IsNullOrEmpty(path)) return;

        AudioClip audioClip = GetAbAudioClip(path);
        if (audioClip != null)
        {
            var audioSource = m_seAudioSource;
			// Routing depends only on the path text. Any path containing "/UI/" or "/Dialog/" uses
			// the UI source, so its loops, mute and stop follow that source. For example,
			// PlaySeByAbName("UI/Click") builds "Sounds/SoundEffect/UI/Click" and plays on
			// m_uiAudioSource.
			if(path.Contains("/UI/") || path.Contains("/Dialog/"))
			{
                audioSource = m_uiAudioSource;
			}
			if(loop)
			{
                audioSource.Stop();
                audioSource.clip = audioClip;
                audioSource.loop = true;
                audioSource.Play();
			}
			else
			{
                audioSource.PlayOneShot(audioClip);
			}
        }

        return;
    }

	/// <summary>
	/// The loop argument is not read here; FadeInOutBgMsc always sets the music to loop.
	/// </summary>
	void _PlayBgMsc(string name, bool loop)
	{
        if (string.IsNullOrEmpty(name)) return;
        if (KKAppManager.m_musicSwitch != 0) return;

		// Music bundles live in the same UI folder as UI sound effects and share the same cache.
		string bgmPath = string.Format("Sounds/SoundEffect/UI/{0}", name);
        string bgmFile = string.Format("{0}{1}", KKAppManager.GetDataPath(), string.Format("/AssetBundles/{0}.assetbundle", bgmPath));
        // The fallback applies only when the bundle file is missing from the data path. For
        // example, a missing "PM_Music_Dojo" loads "Sounds/SoundEffect/UI/PM_Music_PalletTown"
        // instead. Names not listed keep their path, and GetAbAudioClip then returns null for
        // them.
        if (!File.Exists(bgmFile))
        {
            //背景音乐缺失时替换为已有的背景音乐
            switch (name)
            { 
                case "field_victory":
                    bgmPath = bgmPath.Replace(name, "npc_victory");
                    break;
                case "PM_Music_Wild_01":
                case "PM_Music_Wild_02":
                case "PM_Music_TownMusic":
                case "PM_Music_Dojo":
                    bgmPath = bgmPath.Replace(name, "PM_Music_PalletTown");
                    break;
                default:
                    break;
            }
        }

        // If no clip is found, the coroutine does nothing and the current music keeps playing.
        m_currBgMscClip = GetAbAudioClip(bgmPath);

        // The coroutine is named by string so StopCoroutine can find it. Stopping it first ensures
        // that only one fade ever drives m_bgAudioSource.
        StopCoroutine("FadeInOutBgMsc");
        StartCoroutine("FadeInOutBgMsc");

	}

    /// <summary>
    /// Volume changes by 2.5 units per second. With a stored volume of 1.0, the fade-out takes
    /// about 0.4 s and the fade-in another 0.4 s.
    /// </summary>
    IEnumerator FadeInOutBgMsc()
    {
        float speed = 2.5f;

        if (m_currBgMscClip != null)
        {
            // With a stored volume of zero or less there is nothing to fade, so the clip is
            // swapped immediately.
            if (KKAppManager.m_musicVolumeSize > 0f)
            {
                float currVolumeSize = KKAppManager.m_musicVolumeSize;

                while(true)
                {
                    currVolumeSize -= Time.deltaTime * speed;
                    // The volume is clamped to exactly 0 before leaving the loop, so the swap
                    // below happens at silence.
                    if (currVolumeSize <= 0f)
                    {
                        m_bgAudioSource.volume = 0f;
                        break;
                    }
                    m_bgAudioSource.volume = currVolumeSize;
                    yield return null;
                }

                // The clip is only changed after the fade-out, so the old track never cuts off at
                // full volume.
                m_bgAudioSource.Stop();
                m_bgAudioSource.clip = m_currBgMscClip;
                m_bgAudioSource.loop = true;
                m_bgAudioSource.Play();

                currVolumeSize = 0f;
                while (true)
                {
                    currVolumeSize += Time.deltaTime * speed;
                    // The target is read every frame, so a change to the stored volume during the
                    // fade becomes the final volume.
                    if (currVolumeSize >= KKAppManager.m_musicVolumeSize)
                    {
                        m_bgAudioSource.volume = KKAppManager.m_musicVolumeSize;
                        break;
                    }
                    m_bgAudioSource.volume = currVolumeSize;
                    yield return null;
                }
            }
            else
            {
                m_bgAudioSource.Stop();
                m_bgAudioSource.clip = m_currBgMscClip;
                m_bgAudioSource.loop = true;
                m_bgAudioSource.Play();
            }
        }
    }


	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="name"></param>
	/// <param name="loop"></param>
	public static void PlaySE(string name, bool loop)
	{
        if (m_self != null)
            m_self._PlaySE(name, loop);
	}

    /// <summary>
    /// This overload plays the sound once, without looping.
    /// </summary>
    public static void PlaySE(string name)
    {
        PlaySE(name, false);
    }
    
    /// <summary>
    /// 直接使用文件资源全名字！
    /// </summary>
    /// <param name="path"></param>
    /// <param name="loop"></param>
    public static void PlaySeByAb(string path, bool loop)
    {
        if (m_self != null)
            m_self._PlaySEByAB(path, loop);
    }

    /// <summary>
    /// This overload plays the sound once, without looping.
    /// </summary>
    public static void PlaySeByAb(string path)
    {
        PlaySeByAb(path, false);
    }

    /// <summary>
    /// 播放通用音效，限制在：Sounds/SoundEffect/...
    /// </summary>
    /// <param name="name"></param>
    public static void PlaySeByAbName(string name)
    {
        // For example, the name "Battle/Hit" becomes the bundle path
        // "Sounds/SoundEffect/Battle/Hit".
        PlaySeByAb(string.Format("Sounds/SoundEffect/{0}", name), false);
    }

	/// <summary>
	/// 播放UI音效，限制在：Sounds/SoundEffect/UI/
	/// </summary>
	/// <param name="type"></param>
	/// <param name="loop"></param>
    public static void PlayUiSeByAb(UISoundEffectType type, bool loop)
    {
        // An unknown type logs an error, but the call still goes ahead with an empty name, giving
        // the path "Sounds/SoundEffect/UI/".
        string UISePath = string.Empty;
        
        switch(type)
        {
            case UISoundEffectType.E_BATTLE_EXP_COUNT:
                UISePath = "SH_UIAudio_Battle_ExpCount";
                break;
            case UISoundEffectType.E_BATTLE_FAILED:
                UISePath = "SH_UIAudio_Battle_Failed";
                break;
            case UISoundEffectType.E_BATTLE_ITEM_REWARD:
                UISePath = "SH_UIAudio_Battle_ItemReward";
                break;
            case UISoundEffectType.E_BATTLE_VICTORY:
                UISePath = "SH_UIAudio_Battle_Vitory";
                break;
            case UISoundEffectType.E_BUILDING_LV_UP:
                UISePath = "SH_UIAudio_Common_BuildingLvUp";
                break;
            case UISoundEffectType.E_BUILDING_MENU_CLOSE:
                UISePath = "SH_UIAudio_Common_BuildingMenuClose";
                break;
            case UISoundEffectType.E_BUILDING_MENU_OPEN:
                UISePath = "SH_UIAudio_Common_BuildingMenuOpen";
                break;
            case UISoundEffectType.E_CHARACTER_ABILITY_BREAK:
                UISePath = "SH_UIAudio_Character_AbilityBreak";
                break;
            case UISoundEffectType.E_CHARACTER_LV_UP:
                UISePath = "SH_UIAudio_Common_CharacterLvUp";
                break;
            case UISoundEffectType.E_CHARACTER_STRENGTHEN:
                UISePath = "SH_UIAudio_Character_Strengthen";
                break;
            case UISoundEffectType.E_CHARACTER_UPGRADE:
                UISePath = "SH_UIAudio_Character_Upgrade";
                break;
            case UISoundEffectType.E_COMMON_ACCOUNT_LV_UP:
                UISePath = "SH_UIAudio_Common_AccountLvUp";
                break;
            case UISoundEffectType.E_COMMON_BUTTON_CLICK:
                UISePath = "SH_UIAudio_Common_ButtonClick";
                break;
            case UISoundEffectType.E_COMMON_MENU_CLOSE:
                UISePath = "SH_UIAudio_Common_MenuClose";
                break;
            case UISoundEffectType.E_COMMON_MENU_OPEN:
                UISePath = "SH_UIAudio_Common_MenuOpen";
                break;
            case UISoundEffectType.E_COMMON_WINDOW_CLOSE:
                UISePath = "SH_UIAudio_Common_WindowClosed";
                break;
            case UISoundEffectType.E_COMMON_WINDOW_POPUP:
                UISePath = "SH_UIAudio_Common_WindowPop";
                break;
            case UISoundEffectType.E_EQUIPMENT_FORGING:
                UISePath = "SH_UIAudio_Equipment_Forging";
                break;
            case UISoundEffectType.E_EQUIPMENT_ITEM_LOTTERY_01:
                UISePath = "SH_UIAudio_Equipment_ItemLottery01";
                break;
            case UISoundEffectType.E_EQUIPMENT_ITEM_LOTTERY_02:
                UISePath = "SH_UIAudio_Equipment_ItemLottery02";
                break;
            case UISoundEffectType.E_MINE_COLLECT:
                UISePath = "SH_UIAudio_Mine_MineCollect";
                break;
            case UISoundEffectType.E_QUEST_COMPLETE:
                UISePath = "SH_UIAudio_Quest_Complete";
                break;
            case UISoundEffectType.E_TEMPLE_CRYSTAL_EXCHANGE:
                UISePath = "SH_UIAudio_Temple_CrystalExchange";
                break;
            case UISoundEffectType.E_TEMPLE_CHARACTER_SUMMON_01:
                UISePath = "SH_UIAudio_Temple_CharacterSummon01";
                break;
            case UISoundEffectType.E_TEMPLE_CHARACTER_SUMMON_02:
                UISePath = "SH_UIAudio_Temple_CharacterSummon02";
                break;
            case UISoundEffectType.E_TOWER_BLESSING:
                UISePath = "SH_UIAudio_Tower_Blessing";
                break;
            case UISoundEffectType.E_ITEM_PICK_UP:
                UISePath = "PM_Audio_ItemPickUp";
                break;
            case UISoundEffectType.E_PM_RECOVER:
                UISePath = "PM_Audio_PmRecover";
                break;
            case UISoundEffectType.E_ENEMY_APPEAR:
                UISePath = "PM_Music_EnemyAppear";
                break;
            case UISoundEffectType.E_PM_EVOLUTIONING:
                UISePath = "PM_Music_EveloutionProgress";
                break;
            case UISoundEffectType.E_PM_EVOLUTION_SUCC:
                UISePath = "PM_Music_EveloutionSucess";
                break;
            case UISoundEffectType.E_PM_LEVEL_UP:
                UISePath = "PM_Audio_PmLevelUp";
                break;
            case UISoundEffectType.E_PM_LOTTERY:
                UISePath = "PM_UIAudio_Lottery";
                break;
            case UISoundEffectType.E_PM_STRENGTHEN:
                UISePath = "PM_UIAudio_Strengthen";
                break;
            case UISoundEffectType.E_PM_UPGRADE:
                UISePath = "PM_UIAudio_Upgrade";
                break;
            case UISoundEffectType.E_PM_PIKACHU_SCREAM:
                UISePath = "PM_CAudio_Monster_PikachuScream";
                break;
            case UISoundEffectType.E_PM_lUCKWHEEL_GO:
                UISePath = "PM_UIAudio_LuckWheel_GO";
                break;
            case UISoundEffectType.E_PM_lUCKWHEEL_Get:
                UISePath = "PM_UIAudio_LuckWheel_Get";
                break;
            default:
                Debug.LogError("PlayUiSeByAb, type is not exist, type=" + type);
                break;
        }
        // Every path built here contains "/UI/", so these sounds always play on m_uiAudioSource.
        PlaySeByAb(string.Format("Sounds/SoundEffect/UI/{0}", UISePath), loop);
    }

    /// <summary>
    /// This overload plays the UI sound once, without looping.
    /// </summary>
    public static void PlayUiSeByAb(UISoundEffectType type)
    {
        PlayUiSeByAb(type, false);
    }
    
    /// <summary>
    /// 设置PITCH，这个会直接影响播放速度，有局限性。。
    /// </summary>
    /// <param name="val"></param>
    public void SetAudioPitch(float val)
    {
        // Only the SE source changes pitch. Because this is an instance method, callers reach it
        // through SharedInstance().
        m_seAudioSource.pitch = val;
    }

	/// <summary>
	/// 播放背景音乐
	/// </summary>
	/// <param name="name"></param>
	/// <param name="loop"></param>
	public static void PlayBgMsc(string name, bool loop)
	{
        if (m_self != null)
		    m_self._PlayBgMsc(name, loop);
	}

    public static void PlayBgMsc(string name)
    {
        PlayBgMsc(name, false);
    }

	/// <summary>
	/// 设置音乐音量
	/// </summary>
	/// <param name="volume"></param>
	public static void SetMusicVolume(float volume)
	{
        // Sets only the source. KKAppManager.m_musicVolumeSize is left unchanged, and it is the
        // value the fade coroutine restores on the next music change.
        if(m_self != null)
		    m_self.m_bgAudioSource.volume = volume;
	}
	
	/// <summary>
	/// 设置环境音效音量
	/// </summary>
	/// <param name="volume"></param>
	public static void SetSoundVolume(float volume)
	{
        // UI sounds share the effect volume, so both sources change together.
        if(m_self != null)
        {
            m_self.m_seAudioSource.volume = volume;
            m_self.m_uiAudioSource.volume = volume;
        }
	}
	
	/// <summary>
	/// 设置音乐静音或开启
	/// </summary>
	/// <param name="isMute"></param>
	public static void SetMusicMute(bool isMute)
	{
        // Muting leaves playback running silently. Unmuting does not start music blocked by
        // KKAppManager.m_musicSwitch in _PlayBgMsc.
        if (m_self != null)
            m_self.m_bgAudioSource.mute = isMute;
	}
	
	/// <summary>
	/// 设置环境音效静音或开启
	/// </summary>
	/// <param name="isMute"></param>
	public static void SetSoundMute(bool isMute)
	{
        // The SE and UI sources are muted together, matching how Start applies the sound switch.
        if (m_self != null)
        {
            m_self.m_seAudioSource.mute = isMute;
            m_self.m_uiAudioSource.mute = isMute;
        }
	}
	
	/// <summary>
	/// 停止播放环境音
	/// </summary>
	public static void StopSoundEffect()
	{
        // Stops only the SE source; UI sounds on m_uiAudioSource keep playing.
        if (m_self != null)
            m_self.m_seAudioSource.Stop();
	}

	/// <summary>
	/// 停止ui播放环境音
	/// </summary>
	public static void StopUiSoundEffect()
	{
        // Stops only the UI source, which includes any path routed there by "/UI/" or "/Dialog/".
        if (m_self != null)
            m_self.m_uiAudioSource.Stop();
	}

	/// <summary>
	/// 停止背景音乐
	/// </summary>
	public static void StopBgMusic()
	{
        // Stops the music source without clearing m_currBgMscClip or the cached bundle.
        if (m_self != null)
            m_self.m_bgAudioSource.Stop();
	}
	
}
