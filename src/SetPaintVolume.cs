/*
 * At Start, copies the saved paint volume (key "paintVolume", default 0.5) into PaintSoundDecay.
 */
using UnityEngine;
using UnityEngine.UI;
using Beldero.Utils;


public class SetPaintVolume : MonoBehaviour
{
    void Start()
    {
        MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance.PaintSoundDecay = 
            PlayerPrefs.GetFloat("paintVolume", 0.5f);
    }
}
