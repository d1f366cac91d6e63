// 从 xml 节点载入的模型
public interface IKKModelXml
{
    void Load(TBXML xml, TBXML.TBXMLElement element);

    int GetId();
}
