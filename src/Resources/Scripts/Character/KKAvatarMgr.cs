/*
 * Builds character model instances from asset bundles on disk, caches those bundles by model name,
 * and attaches per-model effect prefabs listed in a CSV table. Every path that makes a plain
 * avatar goes through CreateAvatar(string, int). It loads or reuses a cached bundle, instantiates
 * its main asset, re-resolves material shaders by name, can swap main textures for "_flash"
 * variants, and starts a looping idle animation. Wrapper methods fetch the model name and flash
 * flag from KKCharacterDataMgr, then add UI layering, animations, effects or a black silhouette.
 * Both bundle caches belong to the singleton and are emptied together by ClearAvatarABList.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using LocalDataProto;

public class KKAvatarMgr {

    /// <summary>
    /// Created lazily by SharedInstance, which is also the only place here that loads the effect
    /// table.
    /// </summary>
    private static KKAvatarMgr m_self = null;

    /// <summary>
    /// Character bundles keyed by model name, so repeated requests for one model instantiate from
    /// memory instead of reading the file again.
    /// </summary>
    private Dictionary<string, AssetBundle> m_avatarABList = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Flash texture bundles keyed by the full "&lt;texture&gt;_flash" name, emptied together with
    /// the character cache.
    /// </summary>
    private Dictionary<string, AssetBundle> m_avatarFlashTexList = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Rows from AvatarBoneEffect.txt. CreateAvatarEffect reads column 0 as the model name, column
    /// 1 as the child transform name and column 2 as the Resources path of the effect prefab.
    /// </summary>
    private List<string[]> m_avatarEffectList = new List<string[]>();

    public static KKAvatarMgr SharedInstance() {
        if(m_self == null) {
            m_self = new KKAvatarMgr();
            // The table is read once, when the instance is first created, so later edits to the
            // file are not picked up by this path.
            m_self.LoadEffectData();
        }
        return m_self;
    }
        
    public void LoadEffectData() {
        KKFileUtils.ReadCSVFile(m_avatarEffectList, "/Xml/Characters/Data/AvatarBoneEffect.txt");
    }

    public List<string[]> GetAvaterEffectList() {
        return m_avatarEffectList;
    }

    /// <summary>
    /// Appends "_flash" to the texture name: a texture named "hero01" maps to the key
    /// "hero01_flash" and the file /AssetBundles/FlashTextures/hero01_flash.assetbundle. When that
    /// bundle fails to load, null is returned and nothing is cached, so the next call tries the
    /// file again.
    /// </summary>
    Texture2D GetAvatarFlashTexByOldName(string texName) {
        string flashTexName = string.Format("{0}_flash",texName);
        if(m_avatarFlashTexList.ContainsKey(flashTexName)) {
            return m_avatarFlashTexList[flashTexName].mainAsset as Texture2D;
        }else {
            AssetBundle altexAssetBundle = KKUtils.LoadAssetBundle(KKFileUtils.GetFilePath(string.Format("/AssetBundles/FlashTextures/{0}.assetbundle", flashTexName)));
            if(altexAssetBundle != null)
            {
                m_avatarFlashTexList.Add(flashTexName,altexAssetBundle);  
                return altexAssetBundle.mainAsset as Texture2D;
            }
        }
        return null;
    }

    public GameObject CreateAvatar(string name, int isFlash = 0) {
        // With 71 or more cached bundles, every character and flash bundle is unloaded first, so
        // even a name that was cached is loaded from disk again below.
        if(m_avatarABList.Count > 70) {
            ClearAvatarABList();
        }

        if(m_avatarABList.ContainsKey(name)) {
            AssetBundle assetBundle = m_avatarABList[name];
            GameObject avatarInstance = Object.Instantiate(m_avatarABList[name].mainAsset) as GameObject;
            SkinnedMeshRenderer[] skinnedMeshRenderer = avatarInstance.GetComponentsInChildren<SkinnedMeshRenderer>();
            if(skinnedMeshRenderer != null && skinnedMeshRenderer.Length > 0) {
                for(int i = 0; i < skinnedMeshRenderer.Length; i++) {
                    for(int j = 0; j < skinnedMeshRenderer[i].materials.Length;j++) {
                        // Reading Renderer.materials gives this renderer its own material copies,
                        // so the shader reset and texture swap below touch only this instance, not
                        // the shared asset. Each shader is replaced by whatever Shader.Find
                        // returns for the same name.
                        skinnedMeshRenderer[i].materials[j].shader = Shader.Find(skinnedMeshRenderer[i].materials[j].shader.name);
                        //合服活动 切换头像贴图
                        if(isFlash == 1) {
                            Texture2D attackFlash = GetAvatarFlashTexByOldName(skinnedMeshRenderer[i].materials[j].mainTexture.name);
                            if(attackFlash != null) {
                                skinnedMeshRenderer[i].materials[j].mainTexture = attackFlash;
                            }
                        }

                    }
                }
            }else {
                // Used only when no skinned renderers exist, and only the first MeshRenderer found
                // in the children gets its shader reset.
                MeshRenderer meshRenderer = avatarInstance.GetComponentInChildren<MeshRenderer>();
                if(meshRenderer != null) {
                    meshRenderer.material.shader = Shader.Find(meshRenderer.material.shader.name);
                }
            }

            avatarInstance.name = name;
            // The idle clip starts from time 0 and loops, so every avatar returned from here is
            // already animating.
            KKGameEntityUtils.PlayAnimation(avatarInstance.GetComponent<Animation>(), "idle", 0.0f, true);
            return avatarInstance;
        }

        // Any exception during loading or instantiation is logged and ends in the null return at
        // the bottom.
        try {
            string strPath = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Characters/{0}.assetbundle", name));
            AssetBundle assetBundle = KKUtils.LoadAssetBundle(strPath);
            // A missing bundle returns null before anything is cached, so a later call for the
            // same name tries the file again.
            if (assetBundle == null) {
                Debug.LogError("Create Avatar Failed, not existing, path=" + strPath);
                return null;
            }

            // The bundle is cached before instantiation, so if anything below throws, the next
            // call for this name takes the cached branch.
            m_avatarABList.Add(name, assetBundle);

            GameObject avatarInstance = Object.Instantiate(assetBundle.mainAsset) as GameObject;

            SkinnedMeshRenderer[] skinnedMeshRenderer = avatarInstance.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null && skinnedMeshRenderer.Length > 0) {
                for (int i = 0; i < skinnedMeshRenderer.Length; i++) {
                    for (int j = 0; j < skinnedMeshRenderer[i].materials.Length; j++) {
                        skinnedMeshRenderer[i].materials[j].shader = Shader.Find(skinnedMeshRenderer[i].materials[j].shader.name);
                        if (isFlash == 1) {
                            Texture2D attackFlash = GetAvatarFlashTexByOldName(skinnedMeshRenderer[i].materials[j].mainTexture.name);
                            if(attackFlash != null) {
                                skinnedMeshRenderer[i].materials[j].mainTexture = attackFlash;
                            }
                        }
                    }
                }
            }
            else {
                MeshRenderer meshRenderer = avatarInstance.GetComponentInChildren<MeshRenderer>();
                if (meshRenderer != null) {
                    meshRenderer.material.shader = Shader.Find(meshRenderer.material.shader.name);
                }
            }

            avatarInstance.name = name;
            KKGameEntityUtils.PlayAnimation(avatarInstance.GetComponent<Animation>(), "idle", 0.0f, true);
            return avatarInstance;
        }
        catch (System.Exception e) {
            Debug.LogError("Create Avatar Failed, e=" + e.ToString());
        }

        return null;
    }

    /// <summary>
    /// Resolves only the model name from the id, so the flash flag stays at its default of 0.
    /// </summary>
    GameObject CreateAvatar(int id) {
        string modelName = KKCharacterDataMgr.SharedInstance().GetLocalCharacterModelName(id);
        return CreateAvatar(modelName);
    }
    //创建角色并创建角色特效
    public GameObject CreateAvatarWithEffects(int id) {
        // The character record supplies both the model name and the flash flag.
        KKLocalCharacterInfo localCharInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(id);
        GameObject avatar = CreateAvatar(localCharInfo.m_modelName, localCharInfo.m_isFlash);
        // Passes false so particle systems keep their own simulation space, which suits avatars
        // placed in the world rather than in UI.
        CreateAvatarEffect(avatar, localCharInfo.m_modelName, false);
        return avatar;
    }
    //创建角色并创建角色特效
    public GameObject CreateAvatarWithEffects(string modelName, int isFlash) {
        GameObject avatar = CreateAvatar(modelName, isFlash);
        CreateAvatarEffect(avatar, modelName, false);
        return avatar;
    }

	/// <summary>
	/// Same as the string overload, but the name and flash flag come from the record found by
	/// serial id. No effects are attached.
	/// </summary>
	public GameObject CreateAvatar(long serId) {
		KKLocalCharacterInfo localCharInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(serId);
		return CreateAvatar(localCharInfo.m_modelName, localCharInfo.m_isFlash);
    }

    public GameObject CreateAvatarAndPlayIdle(long serId) {
        KKLocalCharacterInfo localCharInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(serId);
        return CreateAvatarAndPlayIdle(localCharInfo.m_modelName, localCharInfo.m_isFlash);
    }

    public GameObject CreateAvatarAndPlayIdle(string modleName, int isFlash) {
        GameObject avatar = CreateAvatar(modleName, isFlash);
        KKUtils.PlayAnimation(avatar, "idle", true);
        // isUI defaults to true here, so the effect particles are switched to local simulation.
        CreateAvatarEffect(avatar, modleName);
        return avatar;
    }

    public GameObject CreateAvatarAndPlaySpeact(string modelName, int isFlash) {
        GameObject avatar = CreateAvatar(modelName, isFlash);
        KKUtils.PlayAnimation(avatar, "speact", false);
        CreateAvatarEffect(avatar, modelName);
        return avatar;
    }

    /// <summary>
    /// Built through KKEntityAppearence.CreateAppearence instead of CreateAvatar, so this class's
    /// bundle cache, shader reset and effect table are not used on this path.
    /// </summary>
    public KKEntityAppearence CreateMountRidingAvatar(int petId, Transform parent) {
	    KKEntityAppearence entityAppearence = null;
	    KKLocalCharacterInfo localCharInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(petId);
	    string modelName = localCharInfo.m_modelName;
	    entityAppearence = KKEntityAppearence.CreateAppearence(modelName, localCharInfo.m_isFlash, false);
	    entityAppearence.AppearenceOwner = parent;
	    // The mount idle clip starts from time 0 and loops.
	    KKGameEntityUtils.PlayAnimation(entityAppearence.PlayerAnimation, "mounts_idle", 0.0f, true);
	    return entityAppearence;
	}

    //UI用捏脸
    public GameObject CreateUiAvatar(int petId) {
        KKLocalCharacterInfo localCharInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(petId);
        // No flash flag is passed, so textures are never swapped on this path.
        GameObject avatar = CreateAvatar(localCharInfo.m_modelName);
        CreateAvatarEffect(avatar, localCharInfo.m_modelName);
        SetAvatarToUi(avatar);
        return avatar;
    }

    /// <summary>
    /// Makes a silhouette. It goes through the int overload, so there is no flash texture and no
    /// effects, and then every skinned material gets a fixed shader, no texture and a black colour.
    /// </summary>
    public GameObject CreateBlackAvatar(int id) {
        GameObject blackAvatar = CreateAvatar(id);
        SetAvatarToUi(blackAvatar);
        SkinnedMeshRenderer[] skinnedMeshRenderer = blackAvatar.GetComponentsInChildren<SkinnedMeshRenderer>();
        for(int i = 0; i < skinnedMeshRenderer.Length; i++) {
            for(int j = 0; j < skinnedMeshRenderer[i].materials.Length; j++) {
                skinnedMeshRenderer[i].materials[j].shader = Shader.Find("DH/Transparent/SimpleAlphaZon");
                skinnedMeshRenderer[i].materials[j].mainTexture = null;
                skinnedMeshRenderer[i].materials[j].color = Color.black;
            }
        }
        return blackAvatar;
    }

    public GameObject CreateUiAvatar(long serId) {
        KKLocalCharacterInfo localCharInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(serId);
        return CreateUiAvatar(localCharInfo.m_modelName, localCharInfo.m_isFlash);
    }

    public GameObject CreateUiAvatar(string modelName, int isFlash) {
        GameObject avatar = CreateAvatar(modelName, isFlash);
        SetAvatarToUi(avatar);
        CreateAvatarEffect(avatar, modelName);
        return avatar;
    }

    public GameObject CreateUiAvatarWithAnimation(int petId) {
        KKLocalCharacterInfo localCharInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(petId);
        return CreateUiAvatarWithAnimation(localCharInfo.m_modelName, localCharInfo.m_isFlash);
    }

    public GameObject CreateUiAvatarWithAnimation(long serId) {
        KKLocalCharacterInfo localCharInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(serId);
        return CreateUiAvatarWithAnimation(localCharInfo.m_modelName, localCharInfo.m_isFlash);
    }

    public GameObject CreateUiAvatarWithAnimation(string modelName, int isFlash) {
        GameObject avatar = CreateUiAvatar(modelName, isFlash);
        // Adds a KKUIAvatarAnimation component to the finished UI avatar.
        avatar.AddComponent<KKUIAvatarAnimation>();
        return avatar;
    }

    /// <summary>
    /// Scans the whole table on each call and adds one effect per row whose first column equals
    /// modelName, so a model with two rows gets two effects. When no row matches, the avatar is
    /// left untouched.
    /// </summary>
    void CreateAvatarEffect(GameObject avatar, string modelName, bool isUI = true) {
        for(int i=0; i<m_avatarEffectList.Count; i++) {
            if(modelName.Equals(m_avatarEffectList[i][0])) {
                GameObject avatarEffectPrefab = Object.Instantiate(Resources.Load(m_avatarEffectList[i][2])) as GameObject;
                // Assigning transform.parent keeps the prefab's world position, which is why the
                // local position, scale and rotation are reset right after.
                avatarEffectPrefab.transform.parent = KKUtils.TransformGetChild(avatar.transform, m_avatarEffectList[i][1]);
                avatarEffectPrefab.transform.localPosition = Vector2.zero;
                avatarEffectPrefab.transform.localScale = Vector3.one;
                avatarEffectPrefab.transform.localEulerAngles = Vector3.zero;

                //UI中粒子用世界坐标显示会有拖尾
                if(isUI) {
                    ParticleSystem[] particleSystem = avatarEffectPrefab.GetComponentsInChildren<ParticleSystem>();
                    for(int k = 0; k<particleSystem.Length; k++) {
                        particleSystem[k].simulationSpace = ParticleSystemSimulationSpace.Local;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null avatar is ignored. Only the objects holding skinned renderers move to the UI layer;
    /// the root, other renderers and effects attached earlier keep their layers.
    /// </summary>
    void SetAvatarToUi(GameObject avatar) {
        if(avatar != null) {
            SkinnedMeshRenderer[] skinnedMeshRenderer = avatar.GetComponentsInChildren<SkinnedMeshRenderer>();
            for(int i=0; i<skinnedMeshRenderer.Length; i++) {
                skinnedMeshRenderer[i].gameObject.layer = LayerMask.NameToLayer("UI");
            }
            //保证idle动作
            Animation animation = avatar.GetComponent<Animation>();
            if(animation.GetClip("idle") != null) {
                KKUtils.PlayAnimation(avatar, "idle", true);
            } else {
                KKUtils.PlayAnimation(avatar, "idle", true);
            }
        }
    }

    /// <summary>
    /// Unload(false) releases the bundles but leaves objects already loaded from them in place, so
    /// avatars in the scene keep their meshes and textures. Both dictionaries are cleared, and the
    /// next request for any name reloads it from disk.
    /// </summary>
    public void ClearAvatarABList() {
        foreach(AssetBundle assetBundle in m_avatarABList.Values) {
            if(assetBundle != null) {
                assetBundle.Unload( false );
            }          
        }

        m_avatarABList.Clear();

        foreach (AssetBundle assetBundle in m_avatarFlashTexList.Values) {
            if (assetBundle != null) {
                assetBundle.Unload(false);
            }
        }

        m_avatarFlashTexList.Clear();
    }
}
