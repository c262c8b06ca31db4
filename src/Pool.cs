using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a stack of spare T instances; Get pops one, creating a new T when the stack is empty, and
/// Add returns one unless it is already stacked.
/// </summary>
public static class Pool<T> where T : class, new ()
{
	/// <summary>
	/// Each closed Pool&lt;T&gt; has its own static dictionary, so this one only ever holds the key
	/// typeof(T).
	/// </summary>
	private static Dictionary<System.Type, Stack<object>> mPooledObjects = new Dictionary<System.Type, Stack<object>>();
	
	public static T Get()
	{
		System.Type type = typeof(T);
		if (!mPooledObjects.ContainsKey(type))
		{
			mPooledObjects.Add(type, new Stack<object>());
		}
		
		if (mPooledObjects[type].Count <= 0)
		{
			Generate(1);
		}
		
		return mPooledObjects[type].Pop() as T;
	}
	
	public static void Generate(int quantity)
	{
		System.Type type = typeof(T);
		if (!mPooledObjects.ContainsKey(type))
		{
			mPooledObjects.Add(type, new Stack<object>());
		}
		
		// A quantity of zero or less adds nothing.
		for (int i = quantity - 1; i >= 0; i--)
		{
			mPooledObjects[type].Push(new T());
		}
	}
	
	public static void Add(T obj)
	{
		System.Type type = typeof(T);
		if (!mPooledObjects.ContainsKey(type))
		{
			mPooledObjects.Add(type, new Stack<object>());
		}
		
		if (!mPooledObjects[type].Contains(obj))
		{
			mPooledObjects[type].Push(obj);
		}
	}
}
