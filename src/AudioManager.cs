/*
 * Applies one stored master volume to a music source and to a list of registered sources. The
 * volume is kept in PlayerPrefs under MasterVolume. Registered sources get twice the music volume.
 * RefreshSources rereads the stored value, reapplies it to every source and drops sources whose
 * objects are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    [SerializeField] private AudioSource MusicSource;
    private float MasterVolume;
    private float MusicVolume;
    private float EffectsVolume;
    [SerializeField] private Slider AudioSlider;

    [SerializeField] private List<AudioSource> sources = new List<AudioSource>();

    // Start is called before the first frame update
    void Start()
    {
        AudioSlider.value = PlayerPrefs.GetFloat("MasterVolume", 0.5f);
        RefreshSources();
    }

    public void AddSource(AudioSource AS)
    {
        // Example: a stored volume of 0.5 gives music 0.5 and this source 1.0.
        AS.volume = MusicSource.volume * 2;
        sources.Add(AS);
    }

    public void RemoveSource(AudioSource AS)
    {
        sources.Remove(AS);
    }

    public void SetVolume(float vol)
    {
        PlayerPrefs.SetFloat("MasterVolume", vol);
        RefreshSources();
    }

    public void RefreshSources()
    {
        MusicSource.volume = PlayerPrefs.GetFloat("MasterVolume", 0.5f);
        // The loop runs over a ToList copy so destroyed sources can be removed from the original
        // list. A destroyed Unity object tests false in if(AS).
        foreach (AudioSource AS in sources.ToList())
        {
            if(AS)
                AS.volume = MusicSource.volume * 2;
            else
                sources.Remove(AS);
        }
    }
}
