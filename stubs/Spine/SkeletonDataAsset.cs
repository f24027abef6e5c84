// Stand-in for spine-unity's SkeletonDataAsset (namespace Spine.Unity): the asset that holds a
// skeleton's exported data, kept as plain state (the scale it is imported at and the default mix
// time between animations).
namespace Spine.Unity
{
	public class SkeletonDataAsset : UnityEngine.Object
	{
		public float scale = 0.01f;
		public float defaultMix = 0.2f;
	}
}
