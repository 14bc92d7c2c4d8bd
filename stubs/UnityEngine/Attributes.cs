// Stand-in for the game engine's script attributes: SerializeField (the inspector would show the
// field) and RequireComponent (AddComponent first adds the named component if missing).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}
}
