// 精灵家园列表的排序方式
public enum ElfHomeStyle
{
    ELF_GO_XY,  // 稀有度
    ELF_GO_PJ,  // 品阶
    ELF_GO_DJ,  // 等级
    ELF_GO_XS,  // 星数
}
