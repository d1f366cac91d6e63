// Stand-in for NGUI's UIInput: a text field's value, selection and change/submit callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public bool isSelected;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string m_value = "";

    public string value
    {
        get { return m_value; }
        // Unlike NGUI's UIInput, which also refreshes its attached label when the value changes,
        // this setter only stores the text and fires onChange.
        set
        {
            string v = value ?? "";
            if (m_value == v)
            {
                return;
            }
            m_value = v;
            Notify(onChange);
        }
    }

    // 提交（回车）
    internal void Submit()
    {
        Notify(onSubmit);
    }

    private void Notify(List<EventDelegate> list)
    {
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(list);
            current = null;
        }
    }
}
