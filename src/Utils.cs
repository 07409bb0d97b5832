using UnityEngine;

/// <summary>
/// Helpers of the test scene.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Screen size in NGUI units. The UI root is pixel-perfect, so one NGUI
    /// unit is one screen pixel.
    /// </summary>
    public static Rect NGUIScreenSize()
    {
        return new Rect(0, 0, Screen.width, Screen.height);
    }
}
