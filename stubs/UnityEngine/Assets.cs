// Stand-in for the Unity engine: assets without content (Texture, Texture2D, RenderTexture, Material, Shader, AudioClip, TextAsset).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_width = 8;
        internal int m_height = 8;

        public int width
        {
            get { return m_width; }
        }

        public int height
        {
            get { return m_height; }
        }
    }

    public class Texture2D : Texture
    {
        private Color[] m_pixels;

        internal Texture2D()
        {
        }

        /// <summary>
        /// Format and mipmap are ignored; Unity uses them to choose the pixel format and the mip
        /// chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width;
            m_height = height;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height)
            {
                return;
            }
            m_pixels = m_pixels ?? new Color[m_width * m_height];
            m_pixels[y * m_width + x] = color;
        }

        // 没有显卡，上传不做事
        public void Apply()
        {
        }

        // 读出 PNG/JPEG 的宽高；图像内容不解码
        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            if (data != null && data.Length > 24 && data[0] == 0x89 && data[1] == (byte)'P')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
            }
            if (w <= 0 || h <= 0)
            {
                m_width = m_height = 8;
                return false;
            }
            m_width = w;
            m_height = h;
            m_pixels = null;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth, and in the other overloads format and readWrite, are ignored and only the size is
        /// kept, whereas Unity uses them all.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            m_width = width;
            m_height = height;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth)
        {
        }

        // 没有显存：无资源可释放
        public void Release()
        {
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public enum RenderTextureReadWrite
    {
        Default = 0
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> m_staShaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader, made once and cached so the same name returns the same object;
        /// Unity returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!m_staShaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                m_staShaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        private readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

        // 没有美术资源：每个材质都有一个空白 shader
        public Shader shader = Shader.Find(string.Empty);
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;

        public Vector2 mainTextureOffset
        {
            get { return m_offsets.TryGetValue("_MainTex", out Vector2 v) ? v : Vector2.zero; }
            set { m_offsets["_MainTex"] = value; }
        }

        public void SetFloat(string propertyName, float value)
        {
            m_floats[propertyName] = value;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_offsets[propertyName] = offset;
        }
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }
    }
}
