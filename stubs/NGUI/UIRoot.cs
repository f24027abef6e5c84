// Stand-in for NGUI's UIRoot: the top of a UI hierarchy, which says how many UI units high the
// screen is (activeHeight): the screen's own height within limits (Flexible), or a fixed design
// height (Constrained, optionally fitting the design width). This is a desktop player, so
// ConstrainedOnMobiles acts as Flexible.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
		ConstrainedOnMobiles,
	}

	public Scaling scalingStyle = Scaling.Flexible;

	/// <summary>
	/// The design width, which Constrained keeps on screen when fitWidth is set.
	/// </summary>
	public int manualWidth = 1280;

	/// <summary>
	/// The design height, which Constrained keeps on screen.
	/// </summary>
	public int manualHeight = 720;

	public int minimumHeight = 320;

	public int maximumHeight = 1536;

	public bool fitWidth = false;

	public bool fitHeight = true;

	/// <summary>
	/// The screen height in UI units.
	/// </summary>
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.Constrained)
			{
				float screen_aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
				float design_aspect = manualHeight > 0 ? (float)manualWidth / manualHeight : 1f;
				if (fitWidth && fitHeight)
				{
					return screen_aspect < design_aspect ? Mathf.RoundToInt(manualWidth / screen_aspect) : manualHeight;
				}
				if (fitWidth)
				{
					return Mathf.RoundToInt(manualWidth / screen_aspect);
				}
				return manualHeight;
			}

			int height = Screen.height;
			if (height < minimumHeight)
			{
				return minimumHeight;
			}
			if (height > maximumHeight)
			{
				return maximumHeight;
			}
			return height;
		}
	}

	/// <summary>
	/// UI units per screen pixel.
	/// </summary>
	public float pixelSizeAdjustment
	{
		get
		{
			int height = Screen.height;
			return height > 0 ? (float)activeHeight / height : 1f;
		}
	}
}
