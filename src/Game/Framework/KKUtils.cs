/*
 * Static helpers shared across the game: hashing, lenient parsing of text into numbers, booleans
 * and vectors, null-tolerant activation and destruction of GameObjects, instantiation from
 * Resources, zip size scanning, screen-position and child lookup, shader reset for AssetBundle
 * models, and collider toggling. The Parse helpers never throw on bad text; they fall back to 0,
 * false or zero components. ParseVector2 and ParseVector3 both go through ParseFloats.
 * GetScreenPos and TransformGetChild hand off to a second overload or to GetTransform.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

// 通用工具函数
public static class KKUtils
{
    // 当前屏幕宽高比 (KKAppManager.Awake 中设置)
    public static ScreenAspect m_staScreenAspect = ScreenAspect.SCN_ASPECT_16_9;

    // 字符串的 MD5 (UTF8, 32 位小写十六进制)
    public static string GetMD5(string text)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            // Hashing the UTF-8 bytes gives the same result for non-ASCII text on every platform;
            // GetBytes throws if text is null.
            hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // The x2 format pads each byte to two lowercase hex digits, so 16 bytes give 32
            // characters; for example 0x0A becomes 0a.
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }

    // 屏幕 y 方向换算到 UI 坐标的比例 (非 16:9 时相机视口被压缩)
    public static float GetScreenAspect()
    {
        return KKAppManager.m_staScrHeightScale;
    }

    public static int ParseInt(string text)
    {
        int value;
        // The TryParse result is ignored. On null, empty, non-numeric or out-of-range text, value
        // stays 0. Invariant culture keeps the result the same whatever the device locale.
        int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static long ParseLong(string text)
    {
        long value;
        // Uses the same fallback as ParseInt: 0 when parsing fails or the value does not fit in a
        // long.
        long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static float ParseFloat(string text)
    {
        float value;
        // NumberStyles.Float with invariant culture accepts "1.5" and "1e3" but not "1,5"; a
        // failed parse gives 0.
        float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    // "true"/"1" 为真
    public static bool ParseBool(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        // Trimming lets " 1 " and "TRUE " count as true; anything else, such as "yes" or "2", is
        // false.
        text = text.Trim();
        return text == "1" || string.Equals(text, "true", System.StringComparison.OrdinalIgnoreCase);
    }

    // "x,y" 或 "x;y"
    public static Vector2 ParseVector2(string text)
    {
        // Missing components stay 0, so "3" gives (3, 0).
        float[] values = ParseFloats(text, 2);
        return new Vector2(values[0], values[1]);
    }

    // "x,y,z" 或 "x;y;z"
    public static Vector3 ParseVector3(string text)
    {
        float[] values = ParseFloats(text, 3);
        return new Vector3(values[0], values[1], values[2]);
    }

    // 配置表里以文本保存的坐标 (LocalDataProto.KKCharacterEffectPositionInfo.m_position)
    public static Vector3 PbVector3ToVector3(string text)
    {
        // Uses the same separators and fallbacks as ParseVector3.
        return ParseVector3(text);
    }

    private static float[] ParseFloats(string text, int count)
    {
        // The array always has count slots, so callers can index it without checking; slots that
        // are not parsed stay 0.
        float[] values = new float[count];
        if (string.IsNullOrEmpty(text))
        {
            return values;
        }
        // Both ',' and ';' split the text, so "1;2,3" gives three parts. Parts beyond count are
        // ignored: "1,2,3,4" read as a Vector3 drops the 4. An empty part, as in "1,,3", reads as
        // 0.
        string[] parts = text.Split(',', ';');
        for (int i = 0; i < count && i < parts.Length; i++)
        {
            values[i] = ParseFloat(parts[i].Trim());
        }
        return values;
    }

    public static void ActiveGameObject(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }

    public static void ActiveGameObjects(List<GameObject> goList, bool active)
    {
        // goList itself must not be null; null entries inside it are skipped by ActiveGameObject.
        for (int i = 0; i < goList.Count; i++)
        {
            ActiveGameObject(goList[i], active);
        }
    }

    // 从 Resources 实例化并挂到 parent 下
    public static GameObject CreateGameObject(string path, Transform parent)
    {
        GameObject go = Object.Instantiate(Resources.Load(path)) as GameObject;
        // Assigning parent keeps the world position, so the local position, scale and rotation are
        // reset afterwards to place the object exactly at the parent's origin.
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        return go;
    }

    public static void DestroyGo(GameObject go)
    {
        if (go != null)
        {
            Object.Destroy(go);
        }
    }

    // 销毁列表中的对象并清空列表
    public static void DestroyGoList(List<GameObject> goList)
    {
        for (int i = 0; i < goList.Count; i++)
        {
            DestroyGo(goList[i]);
        }
        // The list is cleared after the loop, so indices stay valid while objects are destroyed;
        // on return the list is always empty.
        goList.Clear();
    }

    // zip 内文件解压后的总大小, 同时在 directoryPath 下建好各文件所在目录
    public static long GetDecompressedFileSize(string zipPath, string directoryPath)
    {
        if (!File.Exists(zipPath))
        {
            // A missing zip reports 0 instead of throwing.
            return 0;
        }
        long size = 0;
        using (ZipFile zip = new ZipFile(zipPath))
        {
            foreach (ZipEntry entry in zip)
            {
                // The path is joined by plain concatenation, so directoryPath needs its own
                // trailing separator; for example "data/" + "a/b.txt" gives the directory
                // "data/a".
                string dir = Path.GetDirectoryName(directoryPath + entry.Name);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // Directory entries still get their folders created but add nothing to the size;
                // Size is the entry's uncompressed length.
                if (entry.IsFile)
                {
                    size += entry.Size;
                }
            }
        }
        return size;
    }

    // UI 对象的屏幕坐标 (用渲染其层的相机)
    public static Vector3 GetScreenPos(Transform trans)
    {
        return GetScreenPos(NGUITools.FindCameraForLayer(trans.gameObject.layer), trans.position);
    }

    public static Vector3 GetScreenPos(Camera camera, Vector3 worldPos)
    {
        if (camera == null)
        {
            // With no camera for the layer, the result is the origin instead of an exception.
            return Vector3.zero;
        }
        return camera.WorldToScreenPoint(worldPos);
    }

    // 按名字递归查找子节点, 找不到返回 null
    public static Transform GetTransform(Transform root, string name)
    {
        // Searches depth-first, checking root before its children in index order, so the first
        // match is returned even when several nodes share the name.
        if (root.name == name)
        {
            return root;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform found = GetTransform(root.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // 挂点查找, 找不到时挂在 root 自身
    public static Transform TransformGetChild(Transform root, string name)
    {
        Transform found = GetTransform(root, name);
        // Because of this fallback, a missing attach point attaches silently to root.
        return found != null ? found : root;
    }

    public static AssetBundle LoadAssetBundle(string path)
    {
        return AssetBundle.LoadFromFile(path);
    }

    // AssetBundle 中的模型重新按名字查找 shader
    public static void MeshRendererResetMaterials(GameObject go)
    {
        ResetMaterials(go.GetComponent<MeshRenderer>());
    }

    public static void MeshRendererResetMaterialsInChrildren(GameObject go)
    {
        MeshRenderer[] renderers = go.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            ResetMaterials(renderers[i]);
        }
    }

    private static void ResetMaterials(MeshRenderer renderer)
    {
        if (renderer == null)
        {
            return;
        }
        // Reading renderer.materials gives this renderer its own material instances, so changing
        // their shaders leaves shared materials untouched.
        Material[] materials = renderer.materials;
        for (int i = 0; i < materials.Length; i++)
        {
            // Looks up a shader by the material's current shader name and assigns the result.
            materials[i].shader = Shader.Find(materials[i].shader.name);
        }
    }

    // 播放对象上的动画, 返回该 Animation (没有时为 null)
    public static Animation PlayAnimation(GameObject go, string name, bool loop)
    {
        if (go == null)
        {
            return null;
        }
        Animation anim = go.GetComponent<Animation>();
        // Plays from time 0; anim is passed on even when the object has no Animation.
        KKGameEntityUtils.PlayAnimation(anim, name, 0.0f, loop);
        return anim;
    }

    public static void SetBoxColliderUsable(Transform trans, bool usable)
    {
        BoxCollider box = trans.GetComponent<BoxCollider>();
        if (box != null)
        {
            box.enabled = usable;
        }
    }

    public static void SetBoxCollidersUsableInChildren(Transform trans, bool usable)
    {
        // GetComponentsInChildren includes trans itself and, by default, only active objects.
        BoxCollider[] boxes = trans.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].enabled = usable;
        }
    }
}
