// Stand-in for the iTween animation plug-in: path moves, scale-from and camera fades that run over frames on the engine stand-in.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
    }

    private enum TweenKind
    {
        MovePath,
        Scale,
        Fade,
    }

    private static GameObject m_staCameraFade;

    private TweenKind m_kind;
    private float m_time;
    private float m_elapsed;
    private Vector3[] m_path;
    private bool m_orientToPath;
    private Vector3 m_scaleFrom;
    private Vector3 m_scaleTo;
    private float m_alphaFrom;
    private float m_alphaTo;

    // 参数表："键", 值, "键", 值 ...
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // 沿 path 各点移动（世界坐标），用时 time
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3[] path = args["path"] as Vector3[];
        if (target == null || path == null || path.Length == 0)
        {
            return;
        }
        // movetopath（默认 true）：先从当前位置移到路径起点
        bool moveToPath = !(args["movetopath"] is bool b) || b;
        Vector3[] points = path;
        if (moveToPath)
        {
            points = new Vector3[path.Length + 1];
            points[0] = target.transform.position;
            path.CopyTo(points, 1);
        }
        iTween tween = Launch(target, TweenKind.MovePath, args);
        tween.m_path = points;
        tween.m_orientToPath = args["orienttopath"] is bool o && o;
    }

    // 先设为 amount 的缩放，再在 time 内回到原缩放
    public static void ScaleFrom(GameObject target, Vector3 amount, float time)
    {
        if (target == null)
        {
            return;
        }
        iTween tween = Launch(target, TweenKind.Scale, Hash("time", time));
        tween.m_scaleFrom = amount;
        tween.m_scaleTo = target.transform.localScale;
        target.transform.localScale = amount;
    }

    public static Texture2D CameraTexture(Color color)
    {
        Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        texture.SetPixel(0, 0, color);
        texture.Apply();
        return texture;
    }

    // 全屏遮罩：一张 GUITexture，透明度 0（替身的 GUITexture 只有颜色，不存贴图）
    public static GameObject CameraFadeAdd(Texture2D texture, int depth)
    {
        if (m_staCameraFade != null)
        {
            // Returns the existing overlay; iTween returns null when a camera fade already exists.
            return m_staCameraFade;
        }
        m_staCameraFade = new GameObject("iTween Camera Fade");
        m_staCameraFade.transform.position = new Vector3(0.5f, 0.5f, depth);
        GUITexture gui = m_staCameraFade.AddComponent<GUITexture>();
        gui.color = new Color(0.5f, 0.5f, 0.5f, 0f);
        return m_staCameraFade;
    }

    public static GameObject CameraFadeAdd(Texture2D texture)
    {
        return CameraFadeAdd(texture, 999999);
    }

    // 遮罩透明度在 time 内变到 amount
    public static void CameraFadeTo(float amount, float time)
    {
        if (m_staCameraFade == null)
        {
            return;
        }
        iTween tween = Launch(m_staCameraFade, TweenKind.Fade, Hash("time", time));
        tween.m_alphaFrom = m_staCameraFade.GetComponent<GUITexture>().color.a;
        tween.m_alphaTo = amount;
    }

    private static iTween Launch(GameObject target, TweenKind kind, Hashtable args)
    {
        // Each call adds another component; iTween removes an earlier tween of the same kind on
        // that object, whereas here both keep running.
        iTween tween = target.AddComponent<iTween>();
        tween.m_kind = kind;
        // Only time is read from the table; iTween also honours delay, easetype and completion
        // callbacks, and defaults to an eased rather than linear curve.
        tween.m_time = args["time"] == null ? 1f : System.Convert.ToSingle(args["time"]);
        return tween;
    }

    void Update()
    {
        m_elapsed += Time.deltaTime;
        float t = m_time <= 0f ? 1f : Mathf.Clamp01(m_elapsed / m_time);
        Apply(t);
        if (t >= 1f)
        {
            Destroy(this);
        }
    }

    private void Apply(float t)
    {
        switch (m_kind)
        {
            case TweenKind.MovePath:
                Vector3 pos = PointOnPath(t);
                if (m_orientToPath && pos != transform.position)
                {
                    transform.LookAt(pos);
                }
                transform.position = pos;
                break;
            case TweenKind.Scale:
                transform.localScale = m_scaleFrom + (m_scaleTo - m_scaleFrom) * t;
                break;
            case TweenKind.Fade:
                GUITexture gui = GetComponent<GUITexture>();
                Color c = gui.color;
                c.a = Mathf.Lerp(m_alphaFrom, m_alphaTo, t);
                gui.color = c;
                break;
        }
    }

    // 折线上按长度比例 t 的点
    private Vector3 PointOnPath(float t)
    {
        // Walks straight segments by length; iTween's path moves follow a smooth curve through the
        // points.
        if (m_path.Length == 1)
        {
            return m_path[0];
        }
        float total = 0f;
        for (int i = 1; i < m_path.Length; i++)
        {
            total += Vector3.Distance(m_path[i - 1], m_path[i]);
        }
        float left = total * t;
        for (int i = 1; i < m_path.Length; i++)
        {
            float seg = Vector3.Distance(m_path[i - 1], m_path[i]);
            if (left <= seg && seg > 0f)
            {
                return m_path[i - 1] + (m_path[i] - m_path[i - 1]) * (left / seg);
            }
            left -= seg;
        }
        return m_path[m_path.Length - 1];
    }
}
