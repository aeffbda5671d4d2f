/*
 * Shows the paint volume and keeps it in PlayerPrefs under "paintVolume" with default 0.5, the
 * same key SetPaintVolume reads; nothing here applies it to any sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoosePaintVolume : MonoBehaviour
{
    public Text[] textsForVolume;
    public Slider slider;

    float _volume;

    public void UpdateVolume(float volumeValue)
    {
        _volume = volumeValue;

        if (textsForVolume != null)
        {
            foreach (var element in textsForVolume)
            {
                // "n2" gives two decimals, so 0.5 shows as 0.50.
                element.text = volumeValue.ToString("n2");
            }
        }
    }

    void Start()
    {
        var savedVolume = PlayerPrefs.GetFloat("paintVolume", 0.5f);

        if (slider != null)
        {
            slider.value = savedVolume;
        }

        UpdateVolume(savedVolume);
    }

    void OnDestroy()
    {
        PlayerPrefs.SetFloat("paintVolume", _volume);
    }
}
