// Plain stand-in for NGUI's UISlider: a progress bar the player can drag (the value and onChange
// come from UIProgressBar).
public class UISlider : UIProgressBar
{
}
