// 精灵中心当前页签（电脑、放生、家园、训练，对应界面上的四个页签）
public enum ElfState
{
    /// <summary>
    /// Implicit values 0 to 3, in declaration order.
    /// </summary>
    ELF_GO_MyComputer,
    ELF_GO_Recovery,
    ELF_GO_Home,
    ELF_GO_Training,
}
