// A stand-in for Unity's Standard Assets image effects, not the effect: the night-vision overlay is only switched on and off.
namespace UnityStandardAssets.ImageEffects
{
    public class ScreenOverlay : UnityEngine.Behaviour
    {
    }
}
