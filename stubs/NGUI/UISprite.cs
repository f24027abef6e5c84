// Stand-in for NGUI's UISprite: a widget that shows the sprite named spriteName from its atlas.
// Nothing is drawn; the host's screen listing reads spriteName.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				MarkAsChanged();
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// The atlas entry of spriteName, or null when there is no atlas or no such sprite.
	/// </summary>
	public UISpriteData GetAtlasSprite()
	{
		if (mAtlas == null)
		{
			return null;
		}
		return mAtlas.GetSprite(mSpriteName);
	}

	/// <summary>
	/// A simple or filled sprite takes the size of its atlas entry.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType != Type.Simple && mType != Type.Filled)
		{
			return;
		}
		UISpriteData sprite = GetAtlasSprite();
		if (sprite != null && sprite.width > 0 && sprite.height > 0)
		{
			width = sprite.width;
			height = sprite.height;
		}
	}
}
