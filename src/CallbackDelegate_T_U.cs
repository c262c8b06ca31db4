/// <summary>
/// A void delegate taking two arguments whose types T and U are chosen independently.
/// </summary>
public delegate void CallbackDelegate<T, U>(T arg1, U arg2);
