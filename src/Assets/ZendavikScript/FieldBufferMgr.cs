/*
 * Tracks battle effects that cover a whole side, keeping them in two lists: OurFieldBuffers and
 * EnemyFieldBuffers. Each entry records its type, start round, duration, refresh count and
 * creator. A single manager is created lazily; the first time Instance is read it subscribes to
 * battle messages. At each turn end it drops entries whose start plus duration has been reached,
 * and closing the battle scene empties both lists. CreateFieldBuffer chooses the list from the
 * creator's camp and the effect type, and it refreshes an existing entry of the same type rather
 * than adding a second one.
 */
using System.Collections.Generic;
using UnityEngine;


public class KKFieldBuffer
{
    private int m_durationRound;
    private int m_startRound;
    private KKFieldBufferMgr.KKFieldBufferType m_bufferType;
    /// <summary>
    /// Starts at 0 and the constructor raises it to 1. Each ResetDuration adds 1, and nothing here
    /// lowers it.
    /// </summary>
    private int m_level;
	private KKCharacterEntity m_creater;

    public KKFieldBuffer(int duration, int startround, KKFieldBufferMgr.KKFieldBufferType type, KKCharacterEntity creater)
    {
        m_durationRound = duration;
        m_bufferType = type;
        m_startRound = startround;
		m_creater = creater;
        m_level++;
    }

    public int DurationRound
    {
        get { return m_durationRound; }
    }

    public int Level
    {
        get { return m_level; }
    }

    public KKFieldBufferMgr.KKFieldBufferType FieldBufType
    {
        get { return m_bufferType; }
    }

    /// <summary>
    /// Replaces the duration outright rather than adding to it, and bumps Level. A startround of 0
    /// keeps the old start round, so expiry is then still measured from the original placement.
    /// </summary>
    public void ResetDuration(int duration, int startround = 0)
    {
        m_durationRound = duration;
        m_level++;
        if (startround != 0)
        {
            m_startRound = startround;
        }
    }

    /// <summary>
    /// Expires once the current round reaches start plus duration. Example: started in round 3 with
    /// duration 2, it returns false for round 4 and true from round 5 on, so the TurnEnd of round 5
    /// removes it.
    /// </summary>
    public bool IsTimeOut(int curround)
    {
        if (m_startRound + m_durationRound <= curround)
        {
            return true;
        }

        return false;
    }
}

public class KKFieldBufferMgr
{
    public enum KKFieldBufferType
    {
        KKFieldBuffer_Mist = 5008,
        KKFieldBuffer_Reflect = 6001,
        KKFieldBuffer_LightScreen = 6002,
        KKFieldBuffer_Safeguard = 6003,
        KKFieldBuffer_Spikes = 6013,
    }

    private static KKFieldBufferMgr m_instance;
    public List<KKFieldBuffer> OurFieldBuffers = new List<KKFieldBuffer>();
    public List<KKFieldBuffer> EnemyFieldBuffers = new List<KKFieldBuffer>();

    private KKFieldBufferMgr()
    { 
    
    }

    private void Init()
    {
        Messenger.AddListener<int>(KKMacro.CST_BATTLE_TURN_START, TurnStart);
        Messenger.AddListener<int>(KKMacro.CST_BATTLE_TURN_END, TurnEnd);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, BattleEndFieldBufferClose);
    }

    /// <summary>
    /// Init runs only on the first read, so the turn and scene listeners exist only after something
    /// has touched Instance.
    /// </summary>
    public static KKFieldBufferMgr Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new KKFieldBufferMgr();
                m_instance.Init();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Runs on the battle scene close message, so no entry carries over into the next battle.
    /// </summary>
    private void BattleEndFieldBufferClose()
    {
        OurFieldBuffers.Clear();
        EnemyFieldBuffers.Clear();
    }

    private void TurnStart(int curround)
    { 
    
    }

    /// <summary>
    /// Expiry is checked only here, after the turn, so an entry stays listed for the whole of the
    /// round in which it times out.
    /// </summary>
    private void TurnEnd(int curround)
    {
        OurFieldBuffers.RemoveAll(p => p.IsTimeOut(curround));
        EnemyFieldBuffers.RemoveAll(p => p.IsTimeOut(curround));
    }

	/// <summary>
	/// Returns the new or refreshed entry, or null for a type not in the switch. Any camp other
	/// than E_PLAYER takes the mirrored branch. Reflect, LightScreen, Safeguard and Mist go to the
	/// creator's own list, while Spikes goes to the opposing list. A refreshed entry gets the new
	/// duration and current round but keeps its first creator, so each list holds at most one entry
	/// per type made here.
	/// </summary>
	public KKFieldBuffer CreateFieldBuffer(KKCharacterEntity.CampType creatercamp, int fieldbuffertype, int duration, int curround, KKCharacterEntity creater)
    {
        KKFieldBuffer buff = null;
		if (creatercamp == KKCharacterEntity.CampType.E_PLAYER) {
			// 创建我方浮空buffer table standbyzonebuff
			switch(fieldbuffertype)
			{
			case (int)KKFieldBufferType.KKFieldBuffer_Reflect:
			case (int)KKFieldBufferType.KKFieldBuffer_LightScreen:
			case (int)KKFieldBufferType.KKFieldBuffer_Safeguard:
			case (int)KKFieldBufferType.KKFieldBuffer_Mist:
				buff = OurFieldBuffers.Find(p => (int)(p.FieldBufType) == fieldbuffertype);
				if (buff != null)
				{
					buff.ResetDuration(duration, curround);
				}
				else
				{
					buff = new KKFieldBuffer(duration, curround, (KKFieldBufferType)fieldbuffertype, creater);
					OurFieldBuffers.Add(buff);
				}
				break;
			// 创建敌方浮空buffer
			case (int)KKFieldBufferType.KKFieldBuffer_Spikes:
				buff = EnemyFieldBuffers.Find(p => (int)(p.FieldBufType) == fieldbuffertype);
				if (buff != null)
				{
					buff.ResetDuration(duration, curround);
				}
				else
				{
					buff = new KKFieldBuffer(duration, curround, (KKFieldBufferType)fieldbuffertype, creater);
					EnemyFieldBuffers.Add(buff);
				}
				break;
			default:break;
			}
		} else {
			// 创建敌方浮空buffer table standbyzonebuff
			switch(fieldbuffertype)
			{
			case (int)KKFieldBufferType.KKFieldBuffer_Reflect:
			case (int)KKFieldBufferType.KKFieldBuffer_LightScreen:
			case (int)KKFieldBufferType.KKFieldBuffer_Safeguard:
			case (int)KKFieldBufferType.KKFieldBuffer_Mist:
				buff = EnemyFieldBuffers.Find(p => (int)(p.FieldBufType) == fieldbuffertype);
				if (buff != null)
				{
					buff.ResetDuration(duration, curround);
				}
				else
				{
					buff = new KKFieldBuffer(duration, curround, (KKFieldBufferType)fieldbuffertype, creater);
					EnemyFieldBuffers.Add(buff);
				}
				break;
			// 创建我方浮空buffer
			case (int)KKFieldBufferType.KKFieldBuffer_Spikes:
				buff = OurFieldBuffers.Find(p => (int)(p.FieldBufType) == fieldbuffertype);
				if (buff != null)
				{
					buff.ResetDuration(duration, curround);
				}
				else
				{
					buff = new KKFieldBuffer(duration, curround, (KKFieldBufferType)fieldbuffertype, creater);
					OurFieldBuffers.Add(buff);
				}
				break;
			default:break;
			}
		}
        return buff;
    }

    public bool IsFindBufferInOur(int bufftype)
    {
        if (OurFieldBuffers.Find(p => (int)(p.FieldBufType) == bufftype) != null)
        {
            return true;
        }

        return false;
    }

    public bool IsFindBufferInEnemy(int bufftype)
    {
        if (EnemyFieldBuffers.Find(p => (int)(p.FieldBufType) == bufftype) != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A camp of 1 selects our list and 2 the enemy list; any other value returns null.
    /// </summary>
    public KKFieldBuffer GetFieldBufferByType(int bufftype, int camp)
    {
        KKFieldBuffer buff = null;
        if (camp == 1)
        {
            buff = OurFieldBuffers.Find(p => (int)(p.FieldBufType) == bufftype);
        }
        else if (camp == 2)
        {
            buff = EnemyFieldBuffers.Find(p => (int)(p.FieldBufType) == bufftype);
        }
        return buff;
    }

    /// <summary>
    /// Removes only the first entry of the type, which is the only one CreateFieldBuffer would have
    /// added. An unknown camp or an absent type changes nothing.
    /// </summary>
    public void RemoveFieldBuffer(int bufftype, int camp)
    {
        KKFieldBuffer buff = null;
        if (camp == 1)
        {
            buff = OurFieldBuffers.Find(p => (int)(p.FieldBufType) == bufftype);
            if (buff != null)
            {
                OurFieldBuffers.Remove(buff);
            }
        }
        else if (camp == 2)
        {
            buff = EnemyFieldBuffers.Find(p => (int)(p.FieldBufType) == bufftype);
            if (buff != null)
            {
                EnemyFieldBuffers.Remove(buff);
            }
        }
    }
}
