// 迷人（着迷之吻等）造成的着迷，效果同 KKInfatuatedBuffer
public class KKAttractBuffer : KKInfatuatedBuffer
{
}
