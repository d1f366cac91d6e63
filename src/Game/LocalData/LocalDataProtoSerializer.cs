/*
 * Wraps protobuf-net's non-generic API so table types can be picked at run time.
 */
using System;
using System.IO;
using ProtoBuf;

// 本地配置表(.pb)的序列化器：按 protobuf-net 的契约读写表对象
public class LocalDataProtoSerializer
{
    // 从流中读出数据，合并到已有的 instance 上（instance 为空时新建一个 type）
    public object Deserialize(Stream source, object instance, Type type)
    {
        if (instance == null)
        {
            return Serializer.NonGeneric.Deserialize(type, source);
        }

        // Merge appends repeated fields: a 2-row stream merged into an instance holding 3 rows
        // leaves 5.
        return Serializer.NonGeneric.Merge(source, instance);
    }

    public void Serialize(Stream dest, object obj)
    {
        Serializer.NonGeneric.Serialize(dest, obj);
    }
}
