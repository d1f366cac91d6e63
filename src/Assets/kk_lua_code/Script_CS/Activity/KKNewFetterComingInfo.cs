/*
 * Groups one combined skill record with the first and second character records.
 */
using UnityEngine;
using LocalDataProto;

public class KKNewFetterComingInfo
{
	public KKLocalCombineSkillInfo m_skillInfo;
	public KKLocalCharacterInfo m_firstCharacter;
	public KKLocalCharacterInfo m_secondCharacter;
}
