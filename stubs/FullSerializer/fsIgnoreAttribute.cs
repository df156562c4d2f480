// Stand-in for FullSerializer's fsIgnoreAttribute (the FullSerializer library is not served by a registry):
// marks a field or property that the serializer skips.
using System;

namespace FullSerializer
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class fsIgnoreAttribute : Attribute
	{
	}
}
