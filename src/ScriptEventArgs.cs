/*
 * Event arguments that carry one value of any type in a public field.
 */
using System;

public class ScriptEventArgs<T> : EventArgs
{
	public T value;

	public ScriptEventArgs(T value)
	{
		this.value = value;
	}
}
