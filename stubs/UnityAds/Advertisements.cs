// Stand-in for Unity Ads (UnityEngine.Advertisements): the game only imports the namespace and
// shows no ads, so the namespace holds nothing the game can call.
namespace UnityEngine.Advertisements
{
	internal static class Advertisement { }
}
