using System;

/// <summary>
/// Event arguments carrying one value.
/// </summary>
public class ScriptEventArgs<T> : EventArgs
{
	public T value;

	public ScriptEventArgs(T value)
	{
		this.value = value;
	}
}
