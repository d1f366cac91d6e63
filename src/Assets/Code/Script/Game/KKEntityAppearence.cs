/*
 * Builds a character model out of parts: each part is created through KKAvatarMgr, tracked per
 * EquipMentPart, and attached to a bone found by name or to the model root. CreateAppearence loads
 * the base model and adds this component, whose Awake caches the bones before any part is
 * attached. Player models then get their Body and Eye parts through UpdatePart. A part that
 * carries SmrBoneInfo has its skinned mesh re-pointed at this model's bones, so it deforms with
 * this model's animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Record of one attached part; PartGo is filled only after the model object has been created.
/// </summary>
public class AppearencePartInfo
{
    public EquipMentPart Part;
    public string BindingPoint;
    public GameObject PartGo;
    public string ModleName;
    public int m_isFlash;

    public AppearencePartInfo(EquipMentPart part, string modle, string binding, int isFlash)
    {
        Part = part;
        BindingPoint = binding;
        ModleName = modle;
        m_isFlash = isFlash;
    }
}

public class KKEntityAppearence : MonoBehaviour
{
    /// <summary>
    /// Holds one entry per part, and Dictionary.Add throws on a duplicate key, which is why
    /// UpdatePart removes an old entry before adding a new one.
    /// </summary>
    private Dictionary<EquipMentPart, AppearencePartInfo> m_allPartsInfo = new Dictionary<EquipMentPart, AppearencePartInfo>();
    /// <summary>
    /// For players this is replaced by the text after the last underscore of the model name;
    /// AddFishModle appends it to the fish model name.
    /// </summary>
    private string m_heroMainName = "Calem";
    /// <summary>
    /// Snapshot taken once in Awake, so parts attached later are never searched as bones by
    /// UpdatePart, MoveToBindingPoint or MergerMesh.
    /// </summary>
    private Transform[] m_allBones;
    private Transform m_appearenceOwner;
    private Transform m_appearenceTrans;
    private Animation m_playerAnimation;
    #region public
    public Transform AppearenceOwner
    {
        set
        {
            // Only the root's layer changes here; parts created before this call keep the layer
            // they copied earlier.
            m_appearenceOwner = value;
            //handle hide mouse-event
            gameObject.layer = m_appearenceOwner.gameObject.layer;
        }
    }

    private void Awake()
    {
        //创建外观时所有骨骼均已存在，避免在moveto是重复查找
        m_allBones = GetComponentsInChildren<Transform>();
        m_appearenceTrans = transform;
        m_playerAnimation = GetComponent<Animation>();
        // Keeps bones updating while off screen, so attached parts follow the animation.
        m_playerAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
    }

    public Animation PlayerAnimation
    {
        get { return m_playerAnimation; }
    }


    /// <summary>
    /// Example: name "Hero_Calem" as a player loads "Hero_Calem_Bones", adds parts "Hero_Calem" and
    /// "Hero_Calem_Eye", and sets the main name to "Calem". With no underscore, LastIndexOf gives
    /// -1 and the whole name is kept.
    /// </summary>
    public static KKEntityAppearence CreateAppearence(string name, int isFlash, bool isPlayer = false)
    {
        string modleName = name;
        if (isPlayer)
        {
            modleName += "_Bones";
        }
        GameObject appearenceGo = KKAvatarMgr.SharedInstance().CreateAvatarWithEffects(modleName, isFlash);

        KKEntityAppearence appearence = null;
        if (appearenceGo != null)
        {
            // On an active object Awake runs inside AddComponent, so m_allBones is ready before
            // UpdatePart below.
            appearence = appearenceGo.AddComponent<KKEntityAppearence>();

            //非玩家只记录 Body部位
            if (isPlayer == false)
            {
                //记录生成的所有部位
                var partInfo = new AppearencePartInfo(EquipMentPart.EquipMent_Body, name, string.Empty, isFlash);
                // A non-player's Body part is the root object itself, so removing that part
                // destroys the whole model.
                partInfo.PartGo = appearenceGo;
                appearence.m_allPartsInfo.Add(EquipMentPart.EquipMent_Body, partInfo);
            }
        }

        if (isPlayer)
        {
            //身体部位
            appearence.UpdatePart(EquipMentPart.EquipMent_Body, name);

            //眼睛部分
            appearence.UpdatePart(EquipMentPart.EquipMent_Eye, name + "_Eye");

            int index = name.LastIndexOf("_");
            appearence.m_heroMainName = name.Substring(index + 1);
        }

        return appearence;
    }

    /// <summary>
    /// Always builds a player model with flash value 0.
    /// </summary>
    public static KKEntityAppearence CreateAppearence(string modlename)
    {
        return CreateAppearence(modlename, 0, true);
    }

    public void ClearAll()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// use in sceneroleinfo appearence change.
    /// </summary>
    /// <param name="partname"></param>
    /// <param name="modlename"></param>
    /// <param name="bindingpoint"></param>
    public void UpdatePart(EquipMentPart partname, string modlename, string bindingpoint = "")
    {
        // If the model name is unchanged, only the binding may move; otherwise the old part is
        // destroyed before a new one is built.
        AppearencePartInfo partinfo;
        string binding = bindingpoint;
        if (m_allPartsInfo.TryGetValue(partname, out partinfo))
        {
            if (modlename == partinfo.ModleName)
            {
                if (binding != partinfo.BindingPoint)
                {
                    MoveToBindingPoint(binding, partinfo.PartGo);
                    partinfo.BindingPoint = binding;
                }
                //部位不变绑定点不变
                return;
            }
            else
            {
                RemovePart(partname);
            }
        }

        //创建部位
        partinfo = new AppearencePartInfo(partname, modlename, binding, 0);
        // The entry is added before the model is loaded, so a failed load leaves it with a null
        // PartGo. A later call with the same name then takes the early-return path.
        m_allPartsInfo.Add(partname, partinfo);

        GameObject part = GetModle(partinfo);
        if (part == null)
        {
            return;
        }
        partinfo.PartGo = part;

        bool moveToBinding = false;
        // A binding that matches no cached bone, including the default empty one, falls through to
        // parenting on the root.
        for (int i = 0; i < m_allBones.Length; ++i)
        {
            Transform bone = m_allBones[i];
            if (bone.name == binding)
            {
                moveToBinding = true;
                part.transform.parent = bone;
                break;
            }
        }

        if (!moveToBinding)
        {
            part.transform.SetParent(transform);
        }

        // Assigning parent keeps the world pose, so position and scale are reset here; local
        // rotation is not reset.
        part.transform.localPosition = Vector3.zero;
        part.transform.localScale = Vector3.one;
        //不确定身体Mesh是否需要分离，先加上原本的Layer值
        part.layer = gameObject.layer;

        //进入RPG游戏需要开启写入SmrBoneInfo的SceneCreate生成py脚本.

        //为了减少DrawCall而进行的蒙皮合并。
        SmrBoneInfo mergeMesh = part.GetComponent<SmrBoneInfo>();
        // The part's mesh now follows this model's bones, not its own.
        if (mergeMesh != null)
        {
            MergerMesh(mergeMesh);
        }
    }

    /// <summary>
    /// An unknown part is ignored; Destroy removes the object at the end of the frame.
    /// </summary>
    public void RemovePart(EquipMentPart partname)
    {
        AppearencePartInfo partinfo;
        if (m_allPartsInfo.TryGetValue(partname, out partinfo))
        {
            PartDestroy(partinfo);
            m_allPartsInfo.Remove(partinfo.Part);
        }
    }

    public void RemovePart(AppearencePartInfo part)
    {
        PartDestroy(part);
        m_allPartsInfo.Remove(part.Part);
    } 

    #endregion



    #region private

    private Transform GetBindingPoint(string binding)
    {
        for (int i = 0; i < m_allBones.Length; ++i)
        {
            Transform bone = m_allBones[i];
            if (bone.name == binding)
            {
                return bone;
            }
        }
        return null;
    }

    /// <summary>
    /// SetParent with false keeps the part's local offsets, unlike the reset done in UpdatePart; an
    /// unknown bone falls back to the root.
    /// </summary>
    private void MoveToBindingPoint(string binding, GameObject go)
    {
        Transform bone = GetBindingPoint(binding);
        if (bone == null)
        {
            bone = transform;
        }
        go.transform.SetParent(bone, false);
    }

    private GameObject GetModle(AppearencePartInfo part)
    {
        string modleName = part.ModleName;
        GameObject modleGo = KKAvatarMgr.SharedInstance().CreateAvatarWithEffects(modleName, part.m_isFlash);
        return modleGo;
    }

    private void PartDestroy(AppearencePartInfo part)
    {
        if (part != null)
        {
            GameObject.Destroy(part.PartGo);
        }
    }

    /// <summary>
    /// Searches the parent's current hierarchy, attached parts included, and takes the first name
    /// match. If no match is found, the child keeps its old parent but still receives the given
    /// local values.
    /// </summary>
    public void SetChildParent(Transform child, Transform parent, Vector3 position,
        Vector3 scale, Vector3 rotation, string bindpoint = "")
    {
        if (string.IsNullOrEmpty(bindpoint))
        {
            child.transform.SetParent(parent.transform);
        }
        else
        {
            foreach(Transform tr in parent.GetComponentsInChildren<Transform>())
            {
                if(tr.name == bindpoint)
                {
                    child.transform.parent = tr;
                    break;
                }
            }
        }
        child.localPosition = position;
        child.localScale = scale;
        child.localEulerAngles = rotation;
    }

    public void MovePartTo(EquipMentPart part, string point)
    {
        AppearencePartInfo partInfo = null;
        if (m_allPartsInfo.TryGetValue(part, out partInfo))
        {
            if (partInfo.PartGo != null)
            {
                // The new point is stored even if no bone matches and the part ends up on the
                // root.
                if (partInfo.BindingPoint != point)
                {
                    partInfo.BindingPoint = point;
                    MoveToBindingPoint(point, partInfo.PartGo);
                }
            }
        }
    }

    private void MergerMesh(SmrBoneInfo smrBone)
    {
        // Bone order must follow BoneInfo, because the mesh's bone indices refer to it. Names with
        // no match are skipped, and for duplicate names the first cached bone wins.
        string[] mergBones = smrBone.BoneInfo;
        List<Transform> allBone = new List<Transform>();
        for (int i = 0, count = mergBones.Length; i < count; ++i)
        {
            for (int j = 0, lenght = m_allBones.Length; j < lenght; ++j)
            {
                Transform boneObj = m_allBones[j];
                if (boneObj.name == mergBones[i])
                {
                    allBone.Add(boneObj);
                    break;
                }
            }
        }
        SkinnedMeshRenderer meshRenderer = smrBone.GetComponent<SkinnedMeshRenderer>();
        meshRenderer.bones = allBone.ToArray();
    }

    //以局部坐标加入子节点
    public void AddChildAtPoint(Transform child, Vector3 pos, Vector3 scale, Vector3 rotation, string point)
    {
        // Because SetChildParent searches freshly, the point can be inside a part attached after
        // Awake.
        SetChildParent(child, transform, pos, scale, rotation, point);
    }

    //要放錶放在了鱼的模型下  
    public void AddFishModle()
    {
        // For example, with main name "Calem" this loads "PM_Other_Fishing_1_Calem". No binding is
        // passed, so the fish is attached to the root.
        string modleName = "PM_Other_Fishing_1_" + m_heroMainName;
        UpdatePart(EquipMentPart.EquipMent_Fish, modleName);
    }

    public void RemoveFishModle()
    {
        // Does nothing if no fish part is present.
        RemovePart(EquipMentPart.EquipMent_Fish);
    }

    #endregion
}
