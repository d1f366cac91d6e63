using UnityEngine;
using System.Collections;
using protocol;

public class FriendFightInfo : MonoBehaviour {

    private int m_timer;

    public FriendFightStatusSC friendFightStatus;
 
    public int timer
    {
        get { return m_timer; }
    }


    public void Init( FriendFightStatusSC fight )
    {
        AddOrReplaceInfo(fight);

        StartCoroutine("Countdown");
    }

    public void AddOrReplaceInfo( FriendFightStatusSC fight )
    {
        m_timer = 60;

        friendFightStatus = fight;
    }


    /// <summary>
    /// 计时器方法
    /// </summary>
    IEnumerator Countdown()
    {
        while (m_timer > 0)
        {
            m_timer--;

            yield return new WaitForSeconds(1.0f);
        }
        
         HandleTimeOver();
    }

    void HandleTimeOver()
    {
        StopCoroutine("Countdown");

        this.enabled = false;
    }
}
