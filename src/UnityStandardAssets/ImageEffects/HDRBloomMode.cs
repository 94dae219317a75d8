/*
 * Whether HDR bloom is forced on, forced off, or automatic.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum HDRBloomMode
    {
        Auto,
        On,
        Off,
    }
}
