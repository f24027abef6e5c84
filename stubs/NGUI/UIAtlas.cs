// Stand-in for NGUI's UIAtlas: the list of sprites (UISpriteData) that UISprites pick by name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value ?? new List<UISpriteData>(); }
	}

	/// <summary>
	/// The sprite of that name, or null.
	/// </summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		for (int i = 0; i < mSprites.Count; ++i)
		{
			UISpriteData sprite = mSprites[i];
			if (sprite != null && sprite.name == name)
			{
				return sprite;
			}
		}
		return null;
	}

	/// <summary>
	/// The names of all sprites, in atlas order.
	/// </summary>
	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		for (int i = 0; i < mSprites.Count; ++i)
		{
			UISpriteData sprite = mSprites[i];
			if (sprite != null && !string.IsNullOrEmpty(sprite.name))
			{
				list.Add(sprite.name);
			}
		}
		return list;
	}
}
