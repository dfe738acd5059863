/*
 * Groups the settings for five screen effects into one serializable profile, each a plain data
 * object with an enabled flag from Effect plus its own tuning fields; the code here only holds
 * values and applies none of them.
 */
using UnityEngine;

[System.Serializable]
public class CameraEffectProfile{
    public Bloom bloom = new Bloom();
    public MotionBlur motionBlur = new MotionBlur();
    public AmbientOcclusion ambientOcclusion = new AmbientOcclusion();
    public ScreenColor screenColor = new ScreenColor();
    public Fog fog = new Fog();
}
[System.Serializable]
public class Effect{
    public bool enabled = false;
}
[System.Serializable]
public class Bloom : Effect{
    /// <summary>
    /// Range limits the inspector slider to 0 to 1; values assigned from code are not clamped.
    /// </summary>
    [Range(0,1)]
    public float intensity = 0;
    public float threshold = 0.25f;
    public float blurSize = 1;
}
[System.Serializable]
public class MotionBlur : Effect{
    [Range(0,1)]
    public float intensity = 0;
}
[System.Serializable]
public class AmbientOcclusion : Effect{
    [Range(0,1)]
    public float intensity = 0;
    [Range(0,2)]
    public float radius=0.5f;
}
[System.Serializable]
public class ScreenColor : Effect{
    public Color upColor = Color.black;
    public Color midColor = Color.black;
    public Color downColor = Color.black;
}
[System.Serializable]
public class Fog : Effect{
    [Range(0,1)]
    public float intensity=0;
    public Color color;
}
