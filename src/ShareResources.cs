/*
 * Holds shared Inspector-configured assets and exposes them through a static instance. The static
 * lookups take a surface tag and find the first entry whose tag matches. They return a random
 * prefab or clip from that entry, or null when nothing matches. Awake registers the instance, and
 * the nested serializable classes pair tags with prefab lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UI = UnityEngine.UI;

[System.Serializable]
public class AI_VOCAL_ITEM_CLASS
{
    public string tag;
    public AudioClip[] clip;
}

[System.Serializable]
public class AI_VOCAL_CLASS
{
    public string name;
    public List<AI_VOCAL_ITEM_CLASS> items;
}

[System.Serializable]
public class TagAudioClipFx
{
    public string tag;
    public List<AudioClip> clips;
}

public class ShareResources : MonoBehaviour
{
    public List<AI_VOCAL_CLASS> ai_vocals = new List<AI_VOCAL_CLASS>();
    public List<TagAudioClipFx> footStep = new List<TagAudioClipFx>();
    private static ShareResources _instacnce;
    public List<HitParticleClass> bullet_hitParticles;
    public List<DecalClass> decals;
    public GameObject fireLinePerfab;
    public GameObject footStepParticleSource;
    public GameObject sfxSourcePerfab;
    public GameObject xpSourcePerfab;
    public GameObject sfxVocalSourcePerfab;
    public GameObject camLinkSourcePerfab;


    public GameObject hudTalkingPerfab;
    public GameObject characterShadow;
    public RuntimeAnimatorController baseChracterAnimContorl;

    public AudioClip headShotAudioFx;
    public AudioClip swipeAudioFx;

    public UnityEngine.Audio.AudioMixer mainMixer;

    public LayerMask carGroundLayerMask;
    public AnimationCurve waveToDifficulty;
    public AnimationCurve speedToSteerCar;
    public AnimationCurve zoomNumberToFov;
    public AnimationCurve fovToNumberZoom;

    /// <summary>
    /// Returns the registered instance, falling back to a scene search when Awake has not run yet;
    /// the search result is cached.
    /// </summary>
    public static ShareResources instacnce
    {
        get {
            if(_instacnce == null)
            {
                _instacnce = FindObjectOfType<ShareResources>();
            }
            return _instacnce;
        }
    }


    void Awake()
    {
        _instacnce = this;
    }


    static public GameObject GetHitParticlePerfab(string tag)
    {

        // Entries are checked in list order and each tag field is split on commas, so an entry
        // tagged "Metal,Steel" matches "Steel"; matching is exact and case-sensitive, and an entry
        // with no prefabs is passed over so a later entry can still match.
        foreach (HitParticleClass _c in instacnce.bullet_hitParticles)
        {
            string[] tags = _c.tag.Split(',');
            foreach(string _tag in tags)
            {
                if (_tag.Equals(tag) && _c.particlePerfabs.Count > 0)
                {
                    // Random.Range with int bounds excludes the maximum, so any index from 0 to
                    // Count-1 can be picked.
                    return _c.particlePerfabs[Random.Range(0, _c.particlePerfabs.Count)];
                }
            }
        }

        return null;
    }

    static public GameObject GetDecalPerfab(string tag)
    {
        foreach (DecalClass _c in instacnce.decals)
        {
            string[] tags = _c.tag.Split(',');
            foreach(string _tag in tags)
            {
                if (_tag.Equals(tag) && _c.decalPerfabs.Count > 0)
                {

                    return _c.decalPerfabs[Random.Range(0, _c.decalPerfabs.Count)];
                }
            }
  
        }

        return null;
    }

    public static AudioClip TagToFootStepAudioFx(string tag)
    {
        // Unlike the hit and decal lookups, the footstep tag is compared whole, without comma
        // splitting.
        TagAudioClipFx _set = instacnce.footStep.Find(i => i.tag.Equals(tag));
        if(_set != null)
        {
           AudioClip _clip =  _set.clips[Random.Range(0, _set.clips.Count)];

            return _set.clips[Random.Range(0,_set.clips.Count)];
        }

        return null;
    }

    [System.Serializable] public class HitParticleClass
    {
        public string tag;
        public List<GameObject> particlePerfabs;
    }

    [System.Serializable] public class DecalClass
    {
        public string tag;
        public List<GameObject> decalPerfabs;
    }

}
