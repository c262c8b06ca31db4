/// <summary>
/// A parameterless void delegate; it does not convert implicitly to Callback.
/// </summary>
public delegate void CallbackDelegate();
