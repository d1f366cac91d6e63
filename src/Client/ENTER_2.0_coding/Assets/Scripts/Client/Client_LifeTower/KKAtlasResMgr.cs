/*
 * Loads UIAtlas objects from asset bundles once and hands them out through a single shared
 * instance. LoadAllAtlasRes must run before the getters for the item and portrait atlases return
 * anything. It reads the item atlas, three character portrait atlases and the flash portrait
 * atlas. Gray atlases are registered from outside and looked up by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KKAtlasResMgr
{
    private static KKAtlasResMgr m_self;

    // item atlas
    UIAtlas m_itemAtlas;

    // equipment atlas
    UIAtlas m_equipmentAtlas;

    // character portrait atlas
    List<UIAtlas> m_characterPortraitAtlasList = new List<UIAtlas>();

    // character flash portrait atlas
    UIAtlas m_characterFlashPortraitAtlas;
    
    // gray atlas
    List<UIAtlas> m_grayAtlasList = new List<UIAtlas>();

    // 是否初始化过
    bool m_haveInit = false;

    public KKAtlasResMgr()
    {

    }
    
    /// <summary>
    /// Created on the first call and reused afterwards.
    /// </summary>
    public static KKAtlasResMgr SharedInstance()
    {
        if (null == m_self)
        {
            m_self = new KKAtlasResMgr();
        }

        return m_self;
    }


    public UIAtlas GetCharacterPortraitAtlas(int isFlash, int handbookIndex)
    {
        if (1 == isFlash)
            return m_characterFlashPortraitAtlas;

        // With three atlases loaded the limit is 330, so index 400 returns null before the chain
        // below is reached.
        if (handbookIndex > 110 * m_characterPortraitAtlasList.Count)
            return null;

        // Each atlas covers 110 handbook indices: index 250 is above 220 and at most 330, so it
        // maps to list entry 2.
        if (handbookIndex <= 110)
            return m_characterPortraitAtlasList[0];
        else if (handbookIndex <= 220)
            return m_characterPortraitAtlasList[1];
        else if (handbookIndex <= 330)
            return m_characterPortraitAtlasList[2];
        else if (handbookIndex <= 440)
            return m_characterPortraitAtlasList[3];
        else if (handbookIndex <= 550)
            return m_characterPortraitAtlasList[4];
        else if (handbookIndex <= 660)
            return m_characterPortraitAtlasList[5];
        else if (handbookIndex <= 770)
            return m_characterPortraitAtlasList[6];
        else if (handbookIndex <= 880)
            return m_characterPortraitAtlasList[7];
        else if (handbookIndex <= 990)
            return m_characterPortraitAtlasList[8];

        return null;
    }
    
    public void LoadAllAtlasRes()
    {
        string path = string.Empty;

        // The guard keeps repeated calls from adding the portrait atlases to the list a second
        // time.
        if (m_haveInit)
            return;

        m_haveInit = true;

        path = KKFileUtils.GetFilePath("/AssetBundles/Atlases/Item.assetbundle");
        AssetBundle ab = KKUtils.LoadAssetBundle(path);
        GameObject asset = ab.mainAsset as GameObject;
        m_itemAtlas = asset.GetComponent<UIAtlas>();
        // Unload(false) frees the bundle but keeps its loaded assets, so the stored component
        // stays usable.
        ab.Unload(false);

        for (int i = 1; i <= 3; i++)
        {
            // The d2 format pads to two digits, so i = 1 gives CharacterPortrait_01_Atlas.
            path = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Atlases/CharacterPortrait_{0:d2}_Atlas.assetbundle", i));
            ab = KKUtils.LoadAssetBundle(path);
            asset = ab.mainAsset as GameObject;
            m_characterPortraitAtlasList.Add(asset.GetComponent<UIAtlas>());
            ab.Unload(false);
        }

        path = KKFileUtils.GetFilePath("/AssetBundles/Atlases/CharacterFlashPortraitAtlas.assetbundle");
        ab = KKUtils.LoadAssetBundle(path);
        asset = ab.mainAsset as GameObject;
        m_characterFlashPortraitAtlas = asset.GetComponent<UIAtlas>();
        ab.Unload(false);
    }

    /// <summary>
    /// The id is ignored, so both overloads return the same atlas.
    /// </summary>
    public UIAtlas GetItemAtlas(int id)
    {
        return m_itemAtlas;
    }

    public UIAtlas GetItemAtlas()
    {
        return m_itemAtlas;
    }

    public void AddGrayAtlas(UIAtlas atlas)
    {
        m_grayAtlasList.Add(atlas);
    }

    // 获取置灰的Atlas
    public UIAtlas GetGrayAtlas(string name)
    {
        // The first atlas whose name matches wins, so a later one with the same name is never
        // returned.
        for (int i = 0; i < m_grayAtlasList.Count; i++)
        {
            if (m_grayAtlasList[i].name.Equals(name))
                return m_grayAtlasList[i];
        }

        return null;
    }
}
