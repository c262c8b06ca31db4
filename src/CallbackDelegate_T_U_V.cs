/// <summary>
/// A void delegate taking three arguments of independently chosen types T, U and V.
/// </summary>
public delegate void CallbackDelegate<T, U, V>(T arg1, U arg2, V arg3);
