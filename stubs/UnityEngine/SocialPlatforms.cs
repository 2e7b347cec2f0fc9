// Stand-in for the Unity engine's UnityEngine.SocialPlatforms namespace, which src only imports; a namespace exists in
// a referenced assembly only through a type, so it holds one plain enum.
namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }
}
