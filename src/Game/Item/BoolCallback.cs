// 返回是否成功的回调
public delegate bool BoolCallback<T>(T arg);
