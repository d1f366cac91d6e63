/*
 * Splits m_text into plain runs and face tokens, where the face names are the localized FACE_0 to
 * FACE_31 strings, then lays each run out left to right as a cloned label or sprite. Setting text
 * rebuilds the row at once. Start fills the header labels only once from the public fields, so
 * those fields must be set before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

// 聊天里的一条消息：头像、名字、等级、时间；正文按表情拆成文字段和表情精灵排成一行
public class KKChatTextItem : MonoBehaviour
{
    private const int CST_FACE_COUNT = 32;      //表情数量（与聊天面板的表情列表一致）

    public int m_id;
    public System.DateTime m_time;
    public string m_heroname;
    public string m_chatText;
    public int m_heroLv;
    public string m_heroPortrait;
    public List<GameObject> m_chatLabelList = new List<GameObject>();

    private string m_text = string.Empty;

    // 气泡背景
    public UISprite back
    {
        get { return transform.Find("Back").GetComponent<UISprite>(); }
    }

    public string text
    {
        get { return m_text; }
        set
        {
            // Null becomes empty, so the Length and Substring calls in BuildContent always have a
            // string.
            m_text = value ?? string.Empty;
            BuildContent();
        }
    }

    void Start()
    {
        transform.Find("NameLabel").GetComponent<UILabel>().text = m_heroname;
        // A level of zero or below leaves the label blank; a level of 7 shows Lv.7.
        transform.Find("LvLabel").GetComponent<UILabel>().text = m_heroLv > 0 ? "Lv." + m_heroLv : string.Empty;
        transform.Find("TimeLabel").GetComponent<UILabel>().text = m_time.ToString("MM-dd HH:mm");
        transform.Find("Portrait").GetComponent<UISprite>().spriteName = m_heroPortrait;
    }

    // 以 ContextLabel / FaceSprite 为模板，逐段生成文字和表情
    private void BuildContent()
    {
        // Removes the segments from the previous build, so setting text again replaces the row
        // instead of stacking it.
        for (int i = 0; i < m_chatLabelList.Count; i++)
        {
            Destroy(m_chatLabelList[i]);
        }
        m_chatLabelList.Clear();

        GameObject labelTemplate = transform.Find("ContextLabel").gameObject;
        GameObject faceTemplate = transform.Find("FaceSprite").gameObject;
        labelTemplate.SetActive(false);
        faceTemplate.SetActive(false);

        List<string> faceNames = new List<string>();
        for (int i = 0; i < CST_FACE_COUNT; i++)
        {
            faceNames.Add(Localization.Get("FACE_" + i));
        }

        int x = 0;
        int start = 0;
        int index = 0;
        while (index < m_text.Length)
        {
            // Uses the first face name, in FACE_ order, that matches at index. Empty names are
            // skipped, and a name that would run past the end of the text doesn't match.
            string face = faceNames.Find(p => !string.IsNullOrEmpty(p) && string.CompareOrdinal(m_text, index, p, 0, p.Length) == 0);
            if (face == null)
            {
                index++;
                continue;
            }
            // Flushes the text before the face. With a face "#1", the text "ok#1!" gives the label
            // "ok", a face sprite, then the label "!".
            x = AddLabel(labelTemplate, m_text.Substring(start, index - start), x);
            GameObject faceGo = AddSegment(faceTemplate, ref x);
            // The matched localized string itself becomes the sprite name.
            faceGo.GetComponent<UISprite>().spriteName = face;
            index += face.Length;
            start = index;
        }
        AddLabel(labelTemplate, m_text.Substring(start), x);
    }

    private int AddLabel(GameObject template, string content, int x)
    {
        // Empty runs, such as a face at the very start or two faces in a row, add nothing and keep
        // x unchanged.
        if (content.Length == 0)
        {
            return x;
        }
        GameObject go = NGUITools.AddChild(template.transform.parent.gameObject, template);
        go.GetComponent<UILabel>().text = content;
        return PlaceSegment(go, template, x);
    }

    private GameObject AddSegment(GameObject template, ref int x)
    {
        GameObject go = NGUITools.AddChild(template.transform.parent.gameObject, template);
        x = PlaceSegment(go, template, x);
        return go;
    }

    private int PlaceSegment(GameObject go, GameObject template, int x)
    {
        // Clones of the hidden template start inactive, so each one has to be switched on.
        go.SetActive(true);
        go.transform.localPosition = template.transform.localPosition + new Vector3(x, 0f, 0f);
        m_chatLabelList.Add(go);
        // Each segment starts where the previous one ended: widths of 40 and 24 put the third
        // segment at x 64.
        return x + go.GetComponent<UIWidget>().width;
    }
}
