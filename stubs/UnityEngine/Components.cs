// Stand-in for the Unity engine: built-in components that hold their state (Camera, renderers, colliders, AudioSource, ParticleSystem, GUITexture, CharacterController).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_aspect = -1f;

        public int cullingMask = -1;

        public bool orthographic;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        internal float m_fieldOfView = 60f;
        internal float m_nearClipPlane = 0.3f;

        // 第一个激活的、标签为 MainCamera 的相机
        public static Camera main
        {
            get
            {
                foreach (GameObject root in EngineHost.RootObjects())
                {
                    foreach (Component c in root.FindComponents(typeof(Camera), true, false))
                    {
                        if (((Camera)c).enabled && c.gameObject.tag == "MainCamera")
                        {
                            return (Camera)c;
                        }
                    }
                }
                return null;
            }
        }

        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : Screen.width * rect.width / Math.Max(1f, Screen.height * rect.height); }
            set { m_aspect = value; }
        }

        public void ResetAspect()
        {
            m_aspect = -1f;
        }

        // 视口坐标（0..1，z 为到相机的距离）转世界坐标
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfH * aspect, (position.y - 0.5f) * 2f * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeight(local.z);
            if (halfH == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (2f * halfH * aspect) + 0.5f, local.y / (2f * halfH) + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float vx = position.x / Math.Max(1f, Screen.width * rect.width);
            float vy = position.y / Math.Max(1f, Screen.height * rect.height);
            if (orthographic)
            {
                return new Ray(ViewportToWorldPoint(new Vector3(vx, vy, m_nearClipPlane)), transform.forward);
            }
            return new Ray(transform.position, ViewportToWorldPoint(new Vector3(vx, vy, 1f)) - transform.position);
        }

        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * (float)Math.Tan(m_fieldOfView * Mathf.Deg2Rad * 0.5f);
        }
    }

    public class Renderer : Component
    {
        private Material[] m_materials;

        public bool enabled = true;

        // 没有美术资源：第一次取时给一个空白材质
        public Material material
        {
            // Returns the stored material itself, where Unity's material getter gives this
            // renderer its own copy of the shared material on first use.
            get { return materials.Length > 0 ? m_materials[0] : null; }
            set { materials = new[] { value }; }
        }

        // 没有共用的材质资源：与 material 相同
        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Material[] materials
        {
            get { return m_materials ?? (m_materials = new[] { new Material() }); }
            set { m_materials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collider2D : Behaviour
    {
    }

    // 没有声卡：只记下状态
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float pitch = 1f;
        public float volume = 1f;

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    // 没有物理碰撞：处处是平地，竖直方向的移动被地面挡住
    public class CharacterController : Collider
    {
        public bool isGrounded
        {
            get { return true; }
        }

        /// <summary>
        /// Returns nothing, where Unity's Move returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += new Vector3(motion.x, 0f, motion.z);
        }

        /// <summary>
        /// Unity ignores speed.y and adds gravity; here the motion is speed times deltaTime with
        /// the vertical part dropped by Move, so the object never falls.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            Move(speed * Time.deltaTime);
            return true;
        }
    }
}
