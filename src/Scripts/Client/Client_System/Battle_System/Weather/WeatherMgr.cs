/*
 * Tracks the battle's current weather as a BattleWeatherType id and applies its effects. A
 * singleton, built on first use, subscribes to the turn-start, turn-end and scene-close messages,
 * so weather damage, expiry and the reset to the default weather happen without callers driving
 * them. Battle code sets the base weather with SetDafaultWeather and switches it with
 * ChangeToWeather, optionally for a number of rounds. It asks the WeatherAffect methods to adjust
 * a KKSkillInfo before use. m_oldRound and m_durationRound are shared by TurnEnd,
 * WeatherBattleRoundHandle and RecoverWeather.
 */
using UnityEngine;
using System.Collections.Generic;


// 战斗内天气种类
public class WeatherMgr
{
	/// <summary>
	/// Battle weathers are large ids rather than 0-based indexes, and the code compares them
	/// against m_currentWeather; BWMax follows the last id, so it equals 900100009.
	/// </summary>
	public enum BattleWeatherType
	{
		BWNONE = 0,								// 无天气
		BWIntenseSunlight          = 900100001, // 碧空天气  
		BWRain                     = 900100002, // 下雨天气
		BWSandstorm                = 900100003, // 沙暴天气
		BWHail                     = 900100004, // 冰雹天气
		BWFog                      = 900100005, // 大雾天气
		BWExtremelyHarshSunlight   = 900100006, // 大日照天气
		BWHeavyRain                = 900100007, // 大雨天气
		BWStrongWinds              = 900100008, // 乱流天气
		BWMax
	};


	public enum NormalWeatherType
	{
		NWIntenseSunlight = 1, // 碧空天气  
		NWCloud           = 2, // 云
		NWRain            = 3, // 雨
		NWSandstorm       = 4, // 沙暴
		NWFog             = 5, // 大雾
		NWSnow            = 6, // 雪天
		NWDiamondDust     = 7, // 钻石尘
		NWWindSandStorm   = 8, // 大风沙暴
		Max
	};

	/// <summary>
	/// These fields hold weather ids as plain ints. m_durationRound of 0 means no round limit, and
	/// m_oldRound is the turn count when the weather was last set.
	/// </summary>
	private int m_preWeather;
	private int m_dafaultWeather;
	private int m_currentWeather;
	private int m_oldRound;
	private int m_durationRound;

	private static WeatherMgr m_instance;

	private WeatherMgr()
	{
	}

	/// <summary>
	/// Init runs only when the instance is first built, so the message listeners are registered
	/// once.
	/// </summary>
	public static WeatherMgr Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new WeatherMgr();

				m_instance.Init();
			}

			return m_instance;
		}
	}

	void Init()
	{
		Messenger.AddListener<int>(KKMacro.CST_BATTLE_TURN_START, TurnStart);

		Messenger.AddListener<int>(KKMacro.CST_BATTLE_TURN_END, TurnEnd);

		Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, BattleEndToDefatultWeather);
	}

	/// <summary>
	/// On scene close, the default weather is restored and the round limit is cleared, so a limit
	/// cannot carry into the next battle.
	/// </summary>
	void BattleEndToDefatultWeather()
	{
		m_preWeather = m_currentWeather;
		m_currentWeather = m_dafaultWeather;
		m_durationRound = 0;
	}

	/// <summary>
	/// Only sandstorm acts here. Each fighting entity loses GetDefaultHp()/16 with integer
	/// division, e.g. 100 loses 6, unless it is Ground, Rock or Steel type or has a Dig or Dive
	/// buff. An entity at 0 HP or below is switched to the dead state.
	/// </summary>
	void TurnStart(int curround)
	{
		List<KKCharacterEntity> fightingEntities = KKBattleEntityManager.GetFightingEntityList();
		if(fightingEntities != null && fightingEntities.Count > 0)
		{
			switch (m_currentWeather)
			{
				case (int)BattleWeatherType.BWSandstorm:

			        for(int i = 0; i < fightingEntities.Count; i++)
			        {
			            KKCharacterEntity e = fightingEntities[i];

						int damage = 0;

                        if(e.IsGroundType() ||  e.IsRockType() || e.IsSteelType())
						{
							continue;
						}
						else if(e.IsExistBuffer(KKCharacterBuffer.BuffType.Dig) || e.IsExistBuffer(KKCharacterBuffer.BuffType.Dive))
						{
							continue;
						}
						else
						{
							damage = (int)e.GetDefaultHp() / 16;
						}
			            

			            e.AddCurrHp(-damage);

			            if(e.GetCurrHp() <= 0)
			            {
			                e.ChangeToDeadState();

			            }
			        }
					break;
			}
		}
	}

	/// <summary>
	/// Timed weather reverts once the round reaches start plus duration, e.g. weather set on round
	/// 3 for 5 rounds reverts at the end of round 8.
	/// </summary>
	void TurnEnd(int curround)
	{
		if( m_currentWeather != m_dafaultWeather && 
		    m_durationRound != 0 &&
		    m_oldRound + m_durationRound <= curround )
		{
			RecoverWeather(true);
		}
	}

	public BattleWeatherType CurBattleWeather
	{
		get
		{
			return (BattleWeatherType)m_currentWeather;
		}
	}

	public void SetDafaultWeather(int weathertype)
	{
		m_dafaultWeather = weathertype;
		m_currentWeather = m_dafaultWeather;
	}

	/// <summary>
	/// A durationRurn of 0 keeps the previously stored limit instead of clearing it. The start
	/// round is re-read even when the weather is unchanged, so repeating a weather restarts its
	/// countdown. Only rain and sandstorm show a tip. The method always returns true.
	/// </summary>
	public bool ChangeToWeather(int weathertype, bool showtip, int durationRurn = 0)
	{
		if(durationRurn != 0)
		{
			m_durationRound = durationRurn;
		}

		if(weathertype != m_currentWeather)
		{
			m_preWeather = m_currentWeather;
			m_currentWeather = weathertype;
		}

		m_oldRound = KKBattleTurnMgr.m_staTurnCount;

		if(showtip)
		{
			switch (m_currentWeather)
			{
			case (int)BattleWeatherType.BWRain:
				Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("WEATHER_MSG_TIPS2"));
				break;
			case (int)BattleWeatherType.BWSandstorm:
				KKGameUtils.ShowBattleTips(Localization.Get("WEATHER_MSG_TIPS3"));
				break;
			case (int)BattleWeatherType.BWHail:
				break;
			case (int)BattleWeatherType.BWFog:
				break;
			case (int)BattleWeatherType.BWExtremelyHarshSunlight:
				break;
			case (int)BattleWeatherType.BWHeavyRain:
				break;
			case (int)BattleWeatherType.BWStrongWinds:
				break;
			default:
				break;
			}
		}

		return true;
	}

	/// <summary>
	/// The tip is chosen from the weather that is ending, so it has to be shown before the reset
	/// below.
	/// </summary>
	public bool RecoverWeather(bool showtip = true)
	{
		if(showtip)
		{
			switch (m_currentWeather)
			{
			case (int)BattleWeatherType.BWRain:
				Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("WEATHER_MSG_TIPS1"));
				break;
			case (int)BattleWeatherType.BWSandstorm:
				KKGameUtils.ShowBattleTips(Localization.Get("WEATHER_MSG_TIPS4"));
				break;
			case (int)BattleWeatherType.BWHail:
				break;
			case (int)BattleWeatherType.BWFog:
				break;
			case (int)BattleWeatherType.BWExtremelyHarshSunlight:
				break;
			case (int)BattleWeatherType.BWHeavyRain:
				break;
			case (int)BattleWeatherType.BWStrongWinds:
				break;
			default:
				break;
			}
		}

		m_preWeather = m_currentWeather;
		m_currentWeather = m_dafaultWeather;
		m_durationRound = 0;
		
		return true;
	}

	public void WeatherActionToEntity( KKCharacterEntity player )
	{
	}

	/// <summary>
	/// This is the same test as TurnEnd but with a strict comparison, so weather set on round 3 for
	/// 5 rounds reverts here at round 9.
	/// </summary>
	public void WeatherBattleRoundHandle(int round)
	{

		if(m_currentWeather != m_dafaultWeather && m_durationRound > 0)
		{
			if(round > m_oldRound + m_durationRound)
			{
				RecoverWeather(true);
			}
		}
	}
	
	/// <summary>
	/// Changes the skill in place, so applying this twice compounds the factors, e.g. an element 9
	/// skill with power 80 under intense sunlight becomes 120, then 180. Hit rate is overwritten,
	/// not scaled.
	/// </summary>
	public void WeatherAffectToAttackSkill( KKSkillInfo skill )
	{

		switch(m_currentWeather)
		{
			case (int)BattleWeatherType.BWNONE:
				break;
			case (int)BattleWeatherType.BWIntenseSunlight:
				if(skill.m_elementType == 9) // 火系招式属性加成
				{
					skill.m_skillPower *= 1.5f;
				}
				else if(skill.m_elementType == 10) // 水系招式减弱
				{
					skill.m_skillPower *= 0.5f;
				}
				if(skill.m_id == 400100012) // 冰冻之风不稳定
				{
					skill.m_hitRate = 0.5f;
				}
				break;
			case (int)BattleWeatherType.BWRain:
				if(skill.m_elementType == 9 || skill.m_id == 400100042) // 火系招式属性减弱  日光束减弱
				{
					skill.m_skillPower *= 0.5f;
				}
				else if(skill.m_elementType == 10) // 水系招式加成
				{
					skill.m_skillPower *= 1.5f;
				}
				if(skill.m_id == 400100012) // 冰冻之风变正常
				{ 
                    skill.m_hitRate = 1.0f;
				}
				break;
			case (int)BattleWeatherType.BWSandstorm:
				if(skill.m_id == 400100042) // 日光束减弱
				{
					skill.m_skillPower *= 0.5f;
				}
                break;
			case (int)BattleWeatherType.BWHail:
				if(skill.m_id == 400100042) // 日光束减弱
				{
					skill.m_skillPower *= 0.5f;
				}
				break;
			case (int)BattleWeatherType.BWFog:
				break;
			case (int)BattleWeatherType.BWExtremelyHarshSunlight:
				if(skill.m_elementType == 9) // 火系招式属性加成
				{
					skill.m_skillPower *= 1.5f;
				}
				else if(skill.m_elementType == 10) // 水系招式不可用
				{
					skill.m_hitRate = 0;
				}
				// This check follows the element branch, so for skill 400100012 its 0.5 replaces a
				// hit rate set above.
				if(skill.m_id == 400100012) // 冰冻之风不稳定
				{
					skill.m_hitRate = 0.5f;
				}

				break;
			case (int)BattleWeatherType.BWHeavyRain:
				if(skill.m_elementType == 10) // 水系招式属性加成
				{
					skill.m_skillPower *= 1.5f;
				}
				else if(skill.m_elementType == 9) // 火系招式不可用
				{
					skill.m_hitRate = 0;
				}
				else if(skill.m_id == 400100042) // 日光束减弱
				{
					skill.m_skillPower *= 0.5f;
				}
				if(skill.m_id == 400100012) // 冰冻之风变正常
				{
                    skill.m_hitRate = 1.0f;
				}

				break;
			case (int)BattleWeatherType.BWStrongWinds:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Under either sun weather, doubles the first two buff values of skill 400100040 in place.
	/// That skill needs at least two buff entries, or the indexing throws.
	/// </summary>
	public void WeatherAffectToSelfBuffer(KKSkillInfo skill)
	{
		switch(m_currentWeather)
		{
		case (int)BattleWeatherType.BWIntenseSunlight:
			if(skill.m_id == 400100040)
			{
				skill.m_buffInfoList[0].m_buffValue *= 2.0f;
				skill.m_buffInfoList[1].m_buffValue *= 2.0f;
            }
			break;
		case (int)BattleWeatherType.BWRain:
			break;
		case (int)BattleWeatherType.BWSandstorm:
			break;
		case (int)BattleWeatherType.BWHail:
			break;
		case (int)BattleWeatherType.BWFog:
			break;
		case (int)BattleWeatherType.BWExtremelyHarshSunlight:
			if(skill.m_id == 400100040)
			{
				skill.m_buffInfoList[0].m_buffValue *= 2.0f;
				skill.m_buffInfoList[1].m_buffValue *= 2.0f;
            }
			break;
		case (int)BattleWeatherType.BWHeavyRain:
			break;
		case (int)BattleWeatherType.BWStrongWinds:
			break;
		}
	}

	/// <summary>
	/// Returns true only for skill 400100042 under BWIntenseSunlight.
	/// </summary>
	public bool WeatherAffectFocusEnegrySkill(KKSkillInfo skill)
	{
		switch(m_currentWeather)
		{
			case (int)BattleWeatherType.BWIntenseSunlight:
				if(skill.m_id == 400100042)
				{
					return true;
				}
				break;
		    case (int)BattleWeatherType.BWRain:
				break;
		    case (int)BattleWeatherType.BWSandstorm:
				break;
		    case (int)BattleWeatherType.BWHail:
				break;
		    case (int)BattleWeatherType.BWFog:
				break;
		    case (int)BattleWeatherType.BWExtremelyHarshSunlight:
				break;
		    case (int)BattleWeatherType.BWHeavyRain:
				break;
		    case (int)BattleWeatherType.BWStrongWinds:
				break;
		}

		return false;
	}

}
