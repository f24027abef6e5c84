/// <summary>
/// Prefab names for a scene effect and a camera effect, with a float duration.
/// </summary>
public struct SceneEffectParam
{

	public string scene_effect_prefab;
	public string camera_effect_prefab;
	public float duration;

}
