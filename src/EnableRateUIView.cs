/*
 * A static flag set by EnableEffect and shown on the toggle at Start; it lasts only for the
 * running session.
 */
using UnityEngine;
using UnityEngine.UI;


public class EnableRateUIView : MonoBehaviour
{
    public Toggle toggleComp;

    public static bool showRateUIView;

    public void EnableEffect(bool inputValue)
    {
        showRateUIView = inputValue;
    }

    void Start()
    {
        if (toggleComp != null)
        {
            toggleComp.isOn = showRateUIView;
        }
    }

}
