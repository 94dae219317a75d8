using UnityEngine;

/// <summary>
/// Marker attribute for fields shown but not editable in the Inspector.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
    // usage code would simply be:
    // [ReadOnly]
    // public int variableName


}
