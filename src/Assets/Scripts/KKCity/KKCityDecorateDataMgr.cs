/*
 * Loads and caches the holiday decoration layout for the city scene, using the current theme to
 * choose an XML resource file. SetCurrTheme must be called with a theme other than E_NONE before
 * LoadData returns anything. The first successful LoadData parses the floor texture, the effect
 * name and every decorate entry into a KKCityDecorateDataInfo. Later calls return that same cached
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One decoration entry from the file; a tag that is absent leaves its field at the default (null,
/// zero vector or 0).
/// </summary>
public class KKCityDecoratePart
{
    public int m_layerId;
    public string m_texName;
    public Vector2 m_position;
    public int m_depth;
}
/// <summary>
/// Parsed result for one theme; parts are listed in the order their elements appear in the file.
/// </summary>
public class KKCityDecorateDataInfo
{
    public List<KKCityDecoratePart> m_decoratePartList = new List<KKCityDecoratePart>();
    public string m_floorTexName;
    public string m_effectName;
}

public class KKCityDecorateDataMgr 
{
    /// <summary>
    /// Lazily created shared instance; Release clears it.
    /// </summary>
    private static KKCityDecorateDataMgr m_self;
    /// <summary>
    /// Once set, LoadData returns this object without reading the theme again, so a theme change
    /// has no effect until the instance is replaced.
    /// </summary>
    private KKCityDecorateDataInfo m_currDataInfo;

    private CityTheme m_currTheme;

    public static KKCityDecorateDataMgr SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKCityDecorateDataMgr();
        }

        return m_self;
    }

    /// <summary>
    /// Only the static reference is dropped, so the next SharedInstance call builds a fresh
    /// instance with no cached data and no theme set.
    /// </summary>
    public void Release()
    {
        m_self = null;
    }

    /// <summary>
    /// The int is cast with no range check; a value with no matching case reaches the default
    /// branch in LoadData.
    /// </summary>
    public void SetCurrTheme(int theme)
    {
        m_currTheme = (CityTheme)theme;
    }

    public KKCityDecorateDataInfo LoadData(string fileName)
    {
        // With no theme chosen nothing is parsed or cached, so a later call can still load once a
        // theme is set.
        if (m_currTheme == CityTheme.E_NONE)
        {
            return null;
        }

        if (m_currDataInfo != null)
        {
            return m_currDataInfo;
        }

        // This initial path is kept when the switch falls to default, so an unknown theme logs an
        // error but still loads the Xmes layout.
        string xmlPath = "/Xml/RC2/cityDecorate_Xmes.rc2";

        switch (m_currTheme)
        {
            case CityTheme.E_XMES:
                {
                    xmlPath = "/Xml/RC2/cityDecorate_Xmes.rc2";
                    break;
                }
            case CityTheme.E_INTERNATIONAL_NEW_YEAR:
                {
                    xmlPath = "/Xml/RC2/cityDecorate_NewYear.rc2";
                    break;
                }
            case CityTheme.E_CHINA_NEW_YEAR:
                {
                    xmlPath = "/Xml/RC2/cityDecorate_ChinaNewYear.rc2";
                    break;
                }
            case CityTheme.E_SAINT_VALENTINE_DAY:
                {
                    xmlPath = "/Xml/RC2/cityDecorate_ValentinesDay.rc2";
                    break;
                }
            default:
                Debug.LogError("Wrong theme...theme = " + m_currTheme);
                break;
        }

        string xmlData = KKFileUtils.ReadXmlFile(xmlPath);
        m_currDataInfo = new KKCityDecorateDataInfo();

        TBXML tbXmlReader = new TBXML(xmlData);
        TBXML.TBXMLElement rootElm = tbXmlReader.GetRootXMLElement();

        // floor
        TBXML.TBXMLElement floorElm = tbXmlReader.childElement("floor", rootElm);
        TBXML.TBXMLElement tempElement = tbXmlReader.childElement("texture", floorElm);
        // Floor and effect are single values taken from the first matching child.
        if (tempElement != null)
        {
            m_currDataInfo.m_floorTexName = tbXmlReader.textForElement(tempElement);
        }

        // effect
        TBXML.TBXMLElement effectElm = tbXmlReader.childElement("effect", rootElm);
        tempElement = tbXmlReader.childElement("name", effectElm);
        if (tempElement != null)
        {
            m_currDataInfo.m_effectName = tbXmlReader.textForElement(tempElement);
        }

        // decorate
        TBXML.TBXMLElement decorateElm = tbXmlReader.childElement("decorate", rootElm);
        // The body runs for the first decorate element and then for each following sibling until
        // nextSibling is null, adding one part per element.
        do
        {
            KKCityDecoratePart decoratePart = new KKCityDecoratePart();
            tempElement = tbXmlReader.childElement("texture", decorateElm);
            if (tempElement != null)
            {
                decoratePart.m_texName = tbXmlReader.textForElement(tempElement);
            }

            tempElement = tbXmlReader.childElement("position", decorateElm);
            if (tempElement != null)
            {
                decoratePart.m_position = KKUtils.ParseVector2(tbXmlReader.textForElement(tempElement));
            }

            tempElement = tbXmlReader.childElement("layer", decorateElm);
            if (tempElement != null)
            {
                decoratePart.m_layerId = KKUtils.ParseInt(tbXmlReader.textForElement(tempElement));
            }

            tempElement = tbXmlReader.childElement("depth", decorateElm);
            if (tempElement != null)
            {
                decoratePart.m_depth = KKUtils.ParseInt(tbXmlReader.textForElement(tempElement));
            }

            m_currDataInfo.m_decoratePartList.Add(decoratePart);

            TBXML.TBXMLElement tempDecorateElm = decorateElm.nextSibling;
            decorateElm = tempDecorateElm;
        } while (decorateElm != null);
        
        return m_currDataInfo;
    }
}
