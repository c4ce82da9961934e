/*
 * Publishes the most recently awakened instance and its sound and music sources.
 */
using UnityEngine;

public class AudioRoot : MonoBehaviour
{
    public static AudioRoot instance;
    public AudioSource sfxSource;
    public AudioSource musicSource;
    void Awake()
    {
        instance = this;
    }
}
