// Stand-in for the game engine (UnityEngine): attributes scripts carry for the editor and the engine.
using System;

namespace UnityEngine
{
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	/// <summary>AddComponent adds the required components first.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert
	{
		/// <summary>
		/// Only logs and returns, while Unity throws AssertionException when Assert.raiseExceptions
		/// is true.
		/// </summary>
		public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed. Value was False"); }
	}
}
