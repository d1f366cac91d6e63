// Stand-in for the Unity engine: Resources and AssetBundle (no prefabs or art exist: loads give blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> m_staCache = new Dictionary<string, Object>();

        // 预制体不存在：给出以路径末段命名的空白占位对象（类似预制体的资源，不在场景中；带上 EngineHost.RegisterPrefab 登记的组件）
        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // TextAsset 读 data/Resources/<path>.txt|.bytes|.xml；其他类型给空白实例
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object asset;
            if (m_staCache.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
            {
                asset = EngineHost.CreatePrefab(path);
            }
            else if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                asset = EngineHost.CreatePrefab(path).GetComponent(systemTypeInstance);
            }
            else if (systemTypeInstance == typeof(TextAsset))
            {
                asset = LoadText(path);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            }
            if (asset != null)
            {
                asset.name = name;
                m_staCache[key] = asset;
            }
            return asset;
        }

        private static TextAsset LoadText(string path)
        {
            foreach (string ext in new[] { ".txt", ".bytes", ".xml" })
            {
                string file = Path.Combine(EngineHost.DataPath, "Resources", path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllBytes(file));
                }
            }
            // A missing text file gives an empty TextAsset here, where Unity's Load returns null.
            return new TextAsset(new byte[0]);
        }

        // 没有可卸载的资源
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { m_progress = 1f };
        }
    }

    public class AssetBundle : Object
    {
        private Object m_mainAsset;

        // 给 KKUtils.LoadAssetBundle 用：资源包不存在，主资源是以文件名命名的空白占位对象
        public static AssetBundle LoadFromFile(string path)
        {
            // The file at path is never opened; Unity's LoadFromFile returns null when the file is
            // missing or not a bundle.
            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileNameWithoutExtension(path);
            bundle.m_mainAsset = EngineHost.CreatePlaceholder(bundle.name);
            return bundle;
        }

        public Object mainAsset
        {
            get { return m_mainAsset; }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && m_mainAsset != null)
            {
                EngineHost.DestroyNow(m_mainAsset);
            }
            m_destroyed = true;
        }
    }
}
