/*
 * On Start, schedules this object's destruction after lifeTime seconds and, given an AudioSource
 * and clips, plays one random clip once at a random pitch within pitchRange.
 */
using UnityEngine;

public class ParticleItem : MonoBehaviour
{
    public float lifeTime = 4;
    public AudioClip[] audioFx;
    public Vector2 pitchRange = new Vector2(1, 1);
    AudioSource audioSource;

    
    void Start()
    {
        audioSource = this.GetComponent<AudioSource>();
        Destroy(this.gameObject, lifeTime);

        if(audioSource && audioFx.Length > 0)
        {
            audioSource.pitch = Random.Range(pitchRange.x, pitchRange.y);
            audioSource.PlayOneShot(audioFx[Random.Range(0, audioFx.Length)]);
        }
    }

}
