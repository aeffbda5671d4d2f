/*
 * Holds a static flag, set through EnableEffect, that lasts for the running session; Start makes
 * the toggle show its current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableFinalEffect : MonoBehaviour
{
    public Toggle toggleComp;

    public static bool finalEffect;

    public void EnableEffect(bool inputValue)
    {
        finalEffect = inputValue;
    }

    void Start()
    {
        if (toggleComp != null)
        {
            toggleComp.isOn = finalEffect;
        }
    }

}
