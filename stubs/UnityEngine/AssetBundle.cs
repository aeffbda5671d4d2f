// Stand-in for the Unity engine's AssetBundle: a downloaded bundle of assets.
namespace UnityEngine {
	public class AssetBundle : Object {
	}
}
