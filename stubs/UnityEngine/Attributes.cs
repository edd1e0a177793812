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

	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute (string header) { this.header = header; }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;

		public RangeAttribute (float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute (string tooltip) { this.tooltip = tooltip; }
	}
}
