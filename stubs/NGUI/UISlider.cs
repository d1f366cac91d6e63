// Stand-in for NGUI's UISlider: a progress bar the player can drag (sliderValue is the old name of value).
public class UISlider : UIProgressBar
{
    public float sliderValue
    {
        get { return value; }
        set { this.value = value; }
    }
}
