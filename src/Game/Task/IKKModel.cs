// 按序号从本地表载入的模型
public interface IKKModel
{
    /// <summary>
    /// Implementers take a table index and report the result as a bool.
    /// </summary>
    bool Load(int index);

    int GetId();
}
