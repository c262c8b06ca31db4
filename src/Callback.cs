/// <summary>
/// A parameterless void delegate, distinct from CallbackDelegate despite the identical signature.
/// </summary>
public delegate void Callback();
