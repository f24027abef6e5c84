/// <summary>
/// Two scene effect targets: the main scene and the world map.
/// </summary>
public enum SceneEffectType
{

	MAIN_SCENE_EFFECT = 0,
	WORLD_MAP_SCENE_EFFECT = 1,

}
