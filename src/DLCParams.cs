using System.Collections.Generic;
using UnityEngine;

//this component is used to store params on gameobject to pass them to DLCLoader secondary field
public class DLCParams : MonoBehaviour
{
    //time to wait between thw requests
    public float waitBetweenRequest = 0.0f;

    /// <summary>
    /// A Dictionary is not serialized by Unity, so it can only be filled in from code, as RunLoader
    /// does. The dictionary's order decides the order of the requests.
    /// </summary>
    public Dictionary<string, string> loaderParams = new Dictionary<string, string>();

    ////  events waiting
    /// <summary>
    ///  set any required waiting times
    ///  set parameters to 0 to avoid waiting
    /// </summary>

    //time to wait before completing process . was requiered by logo animation. to let the logo animation to start playing
    public float waitBeforeComplete = 0.0f;

    //how long to wait after loader loaded everything
    //if less or equal to zero = wait till next update and destroy gameobject
    //time waiting is required for video playback
    public float waitAfterComplete = 0.0f;

    //len of the delay after WWW error occured and try to repeat request
    public float waitAfterWWWerror = 5.0f;

    //how many times loading should be retried if something goes wrong on load
    public int maxRetryLoadCount = 5;
}
