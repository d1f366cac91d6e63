/*
 * Turns clicks and presses on a background collider into touch-screen broadcasts carrying the last
 * mouse position whose camera ray hit a collider. A click broadcasts once; a held press repeats
 * every frame after a short delay. Battle open and close messages toggle the child camera, which
 * gates new presses, clicks and position tracking.
 */
using UnityEngine;
using System.Collections;

public class KKPlayerTouchScreen : MonoBehaviour
{
    private Vector3 m_touchPos = Vector3.zero;

    public GameObject m_bgCollider;
    Camera m_camera;

    private int m_ClickTime = 0;


    private void Awake()
    {
        UIEventListener.Get(m_bgCollider).onClick = DoOnClickEvent;
        UIEventListener.Get(m_bgCollider).onPress = DoOnPressEvent;
        // Persists across scene loads, so listeners added here stay until OnDestroy.
        GameObject.DontDestroyOnLoad(gameObject);

        m_camera = GetComponentInChildren<Camera>();

        Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, OpenBattleSceneProc);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, CloseBattleSceneProc);
        Messenger.AddListener(KKMacro.CST_UIWINDOW_CREATE, UiWindowCreate);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, OpenBattleSceneProc);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, CloseBattleSceneProc);
        Messenger.RemoveListener(KKMacro.CST_UIWINDOW_CREATE, UiWindowCreate);
    }

    void UiWindowCreate()
    {
        // Creating a UI window stops any long-press repeat still running.
        StopCoroutine("DoLongPressEvent");
    }

    void OpenBattleSceneProc()
    {
        m_camera.enabled = false;
    }

    void CloseBattleSceneProc()
    {
        m_camera.enabled = true;
    }

    void DoOnClickEvent(GameObject go)
    {
        if (m_camera.enabled)
        {
            Messenger.Broadcast<Vector3, bool>(KKMacro.CST_PLAYER_ON_TOUCH_SCREEN, m_touchPos, false);
        }
    }

    private void DoOnPressEvent(GameObject go, bool isPressDown)
    {
        // Presses that begin while the camera is off are ignored, yet releases still reset the
        // counter and stop the repeat.
        if (isPressDown && !m_camera.enabled)
        {
            return;
        }

        if (isPressDown)
        {
            StartCoroutine("DoLongPressEvent");
        }
        else
        {
            m_ClickTime = 0;
            StopCoroutine("DoLongPressEvent");
        }
    }

    private IEnumerator DoLongPressEvent()
    {
        for (; ; )
        {
            // First pass sets m_ClickTime to 1, waits 0.1 s and makes it 2; every later frame
            // broadcasts with true.
            if (m_ClickTime == 0)
            {
                m_ClickTime += 1;
            }
            else
            {
                Messenger.Broadcast<Vector3, bool>(KKMacro.CST_PLAYER_ON_TOUCH_SCREEN, m_touchPos, true);
            }

            if (m_ClickTime == 1)
            {
                yield return new WaitForSeconds(0.1f);
                m_ClickTime += 1;
            }
            else
            {
                yield return null;
            }
        }
    }

    private void Update()
    {
        if (!m_camera.enabled)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Position updates only when the ray hits some collider, so m_touchPos otherwise keeps
            // the last hit.
            if (Physics.Raycast(ray, out hit))
            {
                m_touchPos = Input.mousePosition;
            }
        }
    }
}
