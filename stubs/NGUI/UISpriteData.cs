// Stand-in for NGUI's UISpriteData: one named sprite of an atlas with its rectangle in the atlas
// texture.
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
}
