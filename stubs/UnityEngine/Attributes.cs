// Stand-in for the Unity engine: the attributes the scripts use (SerializeField, HideInInspector).
using System;

namespace UnityEngine
{
    // 私有字段也参与序列化（占位对象的字段连线据此判断）
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    // 不在检视面板显示；占位对象的字段连线跳过这些字段
    public sealed class HideInInspector : Attribute
    {
    }
}
