using UnityEngine;

/// <summary>
/// One cell of the placement grid under a building being moved on the city map: the grid is
/// tinted green where the building can stand and red where it cannot.
/// </summary>
public class ObjBlockControl : FreeCellControl
{
	public void SetColor(Color color)
	{
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].color = color;
		}
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; i++)
		{
			widgets[i].color = color;
		}
	}
}
