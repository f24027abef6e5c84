// Stand-in for Unity's engine API (UnityEngine): the attributes that scripts carry. SerializeField
// decides which fields Instantiate copies; RequireComponent makes AddComponent add the required
// components first; the rest are markers that the editor reads and the player ignores.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type required_component) { m_Type0 = required_component; }
		public RequireComponent(Type required_component, Type required_component2) { m_Type0 = required_component; m_Type1 = required_component2; }
		public RequireComponent(Type required_component, Type required_component2, Type required_component3) { m_Type0 = required_component; m_Type1 = required_component2; m_Type2 = required_component3; }
	}
}
