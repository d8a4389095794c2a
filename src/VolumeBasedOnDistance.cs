/*
 * Fades this object's audio in as the object tagged Player comes closer and mutes it beyond
 * maxDist.
 */
using UnityEngine;

public class VolumeBasedOnDistance : MonoBehaviour
{
    Transform target;
    AudioSource audioSource;
    public float maxDist = 50, maxVolume = 0.1f;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.volume = 0;
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }
    void Update()
    {
        UpdateVolume();
    }
    void UpdateVolume()
    {
        float distance = (target.position - transform.position).magnitude;
        // Linear falloff: with maxVolume 0.1 and maxDist 50, a distance of 25 gives 0.1 - 25*0.002
        // = 0.05, dropping to 0 at maxDist.
        if (distance <= maxDist) {
            audioSource.volume = maxVolume - (distance * (maxVolume/maxDist));
        }
        else
            audioSource.volume = 0;
    }
}
