// Stand-in for the TBXML XML reader library: the document's elements read with System.Xml (root, named child, next sibling, text, attribute).
using System.Xml;

public class TBXML
{
    // 一个元素
    public class TBXMLElement
    {
        internal readonly XmlElement m_element;

        internal TBXMLElement(XmlElement element)
        {
            m_element = element;
        }

        // 下一个同级元素，没有时为 null
        public TBXMLElement nextSibling
        {
            get
            {
                for (XmlNode node = m_element.NextSibling; node != null; node = node.NextSibling)
                {
                    if (node is XmlElement e)
                    {
                        return new TBXMLElement(e);
                    }
                }
                return null;
            }
        }
    }

    private readonly TBXMLElement m_root;

    // 解析 XML 文本；文本为空或不是 XML 时没有根元素
    public TBXML(string xml)
    {
        if (string.IsNullOrEmpty(xml))
        {
            return;
        }
        XmlDocument doc = new XmlDocument();
        try
        {
            doc.LoadXml(xml);
        }
        catch (XmlException)
        {
            return;
        }
        if (doc.DocumentElement != null)
        {
            m_root = new TBXMLElement(doc.DocumentElement);
        }
    }

    public TBXMLElement GetRootXMLElement()
    {
        return m_root;
    }

    // parent 下第一个名为 name 的子元素，没有时为 null
    public TBXMLElement childElement(string name, TBXMLElement parent)
    {
        if (parent == null)
        {
            return null;
        }
        for (XmlNode node = parent.m_element.FirstChild; node != null; node = node.NextSibling)
        {
            if (node is XmlElement e && e.Name == name)
            {
                return new TBXMLElement(e);
            }
        }
        return null;
    }

    public string textForElement(TBXMLElement element)
    {
        return element == null ? "" : element.m_element.InnerText;
    }

    // 属性值，没有该属性时为 null
    public string valueOfAttributeForElement(string name, TBXMLElement element)
    {
        if (element == null || !element.m_element.HasAttribute(name))
        {
            return null;
        }
        return element.m_element.GetAttribute(name);
    }
}
