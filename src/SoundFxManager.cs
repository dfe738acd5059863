/*
 * Play clones the musicTemp template under the registered manager, plays the clip at the given
 * pitch, and destroys the clone 0.4 seconds after the clip's length; null clips are ignored.
 */
using UnityEngine;


public class SoundFxManager : MonoBehaviour
{
    public GameObject musicTemp;
    static SoundFxManager p;

    void Awake()
    {
        p = this;    
    }

    public static void Play(AudioClip clip, float pitch = 1)
    {
        if (clip != null)
        {
            var go = Instantiate(p.musicTemp, p.transform);
            var _ac = go.GetComponent<AudioSource>();
            go.SetActive(true);
            Destroy(go, clip.length + 0.4f);

            _ac.clip = clip;
            _ac.pitch = pitch;
            _ac.Play();
        }


    }
}
