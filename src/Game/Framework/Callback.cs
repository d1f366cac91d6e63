// 通用回调委托 (0~3 个参数), Messenger 与各窗口回调共用
public delegate void Callback();
/// <summary>
/// Overloads by argument count; Messenger matches broadcasts to these by exact delegate type.
/// </summary>
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
