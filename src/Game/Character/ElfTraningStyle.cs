// 精灵中心训练/放生列表的排序方式
public enum ElfTraningStyle
{
    ELF_GO_XY,  // 稀有度
    ELF_GO_PJ,  // 品阶
    ELF_GO_DJ,  // 等级
    ELF_GO_XS,  // 星数
}
