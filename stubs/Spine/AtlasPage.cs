// Stand-in for the Spine runtime's AtlasPage (namespace Spine): one texture page of a Spine atlas,
// which a TextureLoader loads (setting rendererObject, width and height) and unloads.
namespace Spine
{
	public class AtlasPage
	{
		public string name;
		public TextureWrap uWrap = TextureWrap.ClampToEdge;
		public TextureWrap vWrap = TextureWrap.ClampToEdge;

		/// <summary>
		/// The texture the loader made for this page.
		/// </summary>
		public object rendererObject;

		public int width;
		public int height;
	}
}
