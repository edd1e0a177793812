// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): inspector attributes, which only mark fields.
using System;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
