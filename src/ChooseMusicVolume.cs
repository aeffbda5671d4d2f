/*
 * Shows and applies the background music volume. Start loads the saved value (0.6 by default),
 * pushes it into the slider and calls UpdateVolume, which sets the found AudioSource and the
 * texts; OnDestroy saves the last value under the same key.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseMusicVolume : MonoBehaviour
{
    public string audioPrefabName;
    public TextMesh[] textsForVolume;
    public Slider slider;
    float _volume;

    AudioSource _audio;
    AudioSource _Audio
    {
        get
        {
            // Looks first for the object with the "_fvtAuto_" prefix, then for the plain name;
            // while nothing is found, the search runs again on each access.
            if (_audio == null)
            {
                GameObject g = GameObject.Find("_fvtAuto_" + audioPrefabName);
                if (g == null)
                    g = GameObject.Find(audioPrefabName);
                Debug.Log(g != null);
                if (g != null)
                    _audio = g.GetComponent<AudioSource>();
            }
            return _audio;
        }
    }

    public void UpdateVolume(float volumeValue)
    {
        Debug.Log("volumeValue = " + volumeValue);
        _volume = volumeValue;
        
        if (_Audio)
        {
            _Audio.volume = volumeValue;
        }

        if (textsForVolume != null)
        {
            foreach (var element in textsForVolume)
            {
                element.text = volumeValue.ToString("n2");
            }
        }
    }

    void Start()
    {
        var savedVolume = PlayerPrefs.GetFloat("bckgMusicVolume", 0.6f);

        if (slider != null)
        {
            slider.value = savedVolume;
        }

        UpdateVolume(savedVolume);
    }

    void OnDestroy()
    {
        PlayerPrefs.SetFloat("bckgMusicVolume", _volume);
    }

}
