/*
 * On start, loads a texture from the Resources folder path Texture/FunctionOpen by the
 * inspector-set icon name, makes it pixel perfect and shows the set text.
 */
using UnityEngine;

public class KKUpgradedFuncOpenItem : MonoBehaviour 
{
	public UITexture m_buildingIcon;
	public UILabel m_buildingDescribeLabel;
	public string m_iconName;
	public string m_context;

	void Start () 
	{
		m_buildingIcon.mainTexture = Resources.Load(string.Format("Texture/FunctionOpen/{0}", m_iconName)) as Texture;
		m_buildingIcon.MakePixelPerfect();
		m_buildingDescribeLabel.text = m_context;
	}
}
