// Stand-in for NGUI's UIPopupList: a drop-down's items and chosen value, with onChange callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string m_value = "";

    public string value
    {
        get { return m_value; }
        set
        {
            string v = value ?? "";
            if (m_value == v)
            {
                return;
            }
            m_value = v;
            // Callbacks are skipped while any list's onChange is running; NGUI saves and restores
            // current instead.
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }
}
