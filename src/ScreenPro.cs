using UnityEngine;

/// <summary>
/// Lowers the render resolution to a target DPI, never above the screen's own resolution.
/// </summary>
public static class ScreenPro
{
    private static int nativeWidth, nativeHeight;
    private static float nativeDpi;

    public static void ChangeDPI(int dpi)
    {
        if (nativeWidth == 0)
        {
            nativeWidth = Screen.width;
            nativeHeight = Screen.height;
            nativeDpi = Screen.dpi;
        }
        // A screen that reports no DPI keeps its resolution.
        float scale = nativeDpi > 0 ? Mathf.Min(1f, dpi / nativeDpi) : 1f;
        Screen.SetResolution((int)(nativeWidth * scale), (int)(nativeHeight * scale), true);
    }
}
