// Stand-in only (not part of NGUI): how the host program and the tests click, type into and read the UI.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class NGUIHost
{
    // 点击：对象须激活、按钮可用、碰撞体开着；向对象的各组件发 OnClick（UIEventListener、UIToggle 与游戏脚本都由此收到）
    public static void Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        UIButton button = NGUITools.FindComponent<UIButton>(go);
        if (button != null && !button.isEnabled)
        {
            return;
        }
        Collider col = NGUITools.FindComponent<Collider>(go);
        if (col != null && !col.enabled)
        {
            return;
        }
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    // 输入：设 UIInput.value（触发 onChange），再提交（触发 onSubmit）
    public static void Type(GameObject go, string text)
    {
        UIInput input = go != null ? go.GetComponent<UIInput>() : null;
        if (input != null)
        {
            input.value = text;
            input.Submit();
        }
    }

    // 一行：对象上各小部件的种类与状态，没有时为 ""
    public static string Describe(GameObject go)
    {
        List<string> parts = new List<string>();
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            if (mb is UILabel label)
            {
                parts.Add("label \"" + label.text.Replace("\n", "\\n") + "\"");
            }
            else if (mb is UISprite sprite)
            {
                parts.Add("sprite " + sprite.spriteName + (sprite.m_isGray ? " (gray)" : ""));
            }
            else if (mb is UITexture texture)
            {
                parts.Add("texture " + (texture.mainTexture != null ? texture.mainTexture.name : "-"));
            }
            else if (mb is UIToggle toggle)
            {
                parts.Add("toggle " + (toggle.value ? "on" : "off"));
            }
            else if (mb is UIProgressBar bar)
            {
                parts.Add((bar is UISlider ? "slider " : "progress ") + bar.value.ToString("0.##", CultureInfo.InvariantCulture));
            }
            else if (mb is UIInput input)
            {
                parts.Add("input \"" + input.value + "\"");
            }
            else if (mb is UIPopupList popup)
            {
                parts.Add("popup \"" + popup.value + "\"");
            }
            else if (mb is UIButton button)
            {
                parts.Add(button.isEnabled ? "button" : "button (disabled)");
            }
        }
        return string.Join(" ", parts);
    }
}
