/// <summary>
/// A void delegate taking one argument of caller-chosen type T.
/// </summary>
public delegate void CallbackDelegate<T>(T arg);
