// Stand-in for NGUI's UISlider: a progress bar that the player drags; sliderValue is its older
// name for value.
public class UISlider : UIProgressBar
{
	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}
