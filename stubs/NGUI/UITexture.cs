// Stand-in for NGUI's UITexture: a widget that shows a whole texture (mainTexture), or the part of it
// that uvRect selects.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture; }
		set
		{
			if (mTexture != value)
			{
				mTexture = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// The part of the texture shown, in 0..1 texture coordinates.
	/// </summary>
	public Rect uvRect
	{
		get { return mRect; }
		set
		{
			if (mRect != value)
			{
				mRect = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// A simple or filled texture takes the size of the part of the texture it shows.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType != Type.Simple && mType != Type.Filled)
		{
			return;
		}
		if (mTexture != null)
		{
			int w = Mathf.RoundToInt(mTexture.width * mRect.width);
			int h = Mathf.RoundToInt(mTexture.height * mRect.height);
			if (w > 0 && h > 0)
			{
				width = w;
				height = h;
			}
		}
	}
}
