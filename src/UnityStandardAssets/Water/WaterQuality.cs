/*
 * Serializable water quality levels, from Low at 0 to High at 2.
 */
namespace UnityStandardAssets.Water
{
    [System.Serializable]
    public enum WaterQuality
    {
        High = 2,
        Medium = 1,
        Low = 0
    }
}
