using UnityEngine;

/// <summary>
/// 主城对话框文字上的打字效果, 代替场景文件里设好的状态: 平时关着 (对话开始时才打开),
/// onFinished 事件交给 KKTopDialog.FinishEff (打完一句)
/// </summary>
public class TopDialogEvents : MonoBehaviour
{
    void Awake()
    {
        TypewriterEffect typewriter = GetComponent<TypewriterEffect>();
        typewriter.enabled = false;
        EventDelegate.Add(typewriter.onFinished, GetComponentInParent<KKTopDialog>().FinishEff);
    }
}
