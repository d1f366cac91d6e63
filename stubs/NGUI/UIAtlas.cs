// Stand-in for NGUI's UIAtlas: the list of sprites an atlas holds.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string spriteName)
    {
        foreach (UISpriteData data in spriteList)
        {
            if (data.name == spriteName)
            {
                return data;
            }
        }
        return null;
    }
}
