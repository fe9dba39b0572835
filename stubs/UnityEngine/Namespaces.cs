// Part of the stand-in for the Unity engine: namespaces the scripts import without using anything from them.
namespace UnityEngine.Rendering
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.EventSystems
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.Assertions.Must
{
	internal static class NamespaceMarker
	{
	}
}
