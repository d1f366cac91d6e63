/*
 * CreateWindow instantiates the window prefab inactive and adds the component if the prefab lacks
 * it. SetAllData stores the response, Show activates the window and binds the close button, and
 * closing destroys the whole object.
 */
using UnityEngine;
using protocol;

// 限时神兽活动窗口（主城神兽按钮，7130 回包后打开）
public class KKMythicalAnimalsWindow : MonoBehaviour
{
    private CrInfoSC m_data;        //活动数据（回包里暂无客户端读取的字段）

    public static KKMythicalAnimalsWindow CreateWindow()
    {
        GameObject go = Instantiate(Resources.Load("Windows/MythicalAnimalsWindow_UI Root")) as GameObject;
        // Kept inactive until Show, so data can be set before anything is visible.
        go.SetActive(false);
        KKMythicalAnimalsWindow window = go.GetComponent<KKMythicalAnimalsWindow>();
        if (window == null)
        {
            window = go.AddComponent<KKMythicalAnimalsWindow>();
        }
        return window;
    }

    public void SetAllData(CrInfoSC data)
    {
        m_data = data;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Bound in Show, so the close button only responds after Show has run.
        UIEventListener.Get(transform.Find("Body/CloseButton").gameObject).onClick = OnClickClose;
    }

    private void OnClickClose(GameObject go)
    {
        Destroy(gameObject);
    }
}
