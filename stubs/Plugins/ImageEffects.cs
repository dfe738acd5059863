// Stand-in for the Unity Standard Assets image effects (UnityStandardAssets.ImageEffects) and the game's ScreenBlood
// effect, plain: components that keep their settings and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
        public float threshold = 0.25f;
        public float intensity = 0.75f;
        public float blurSize = 1f;
    }

    public class NoiseAndGrain : MonoBehaviour { }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
        public float m_Radius = 0.4f;
        public float m_OcclusionIntensity = 1.5f;
    }

    public class ScreenBlood : MonoBehaviour
    {
        public float value;
        public float additive;
    }
}
