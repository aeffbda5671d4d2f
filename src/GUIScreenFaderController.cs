/*
 * Gives global access to one GUIScreenFader, either reused from the scene or created from a
 * Resources prefab. It drives the fader from direct calls and from "in"/"out" messages on the
 * message channel. When runAtSceneStart is set at awake, it also fades out on every scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class GUIScreenFaderController : GlobalSingletonBehaviour<GUIScreenFaderController>
{
    public static string message = "Fade";
    public static bool runAtSceneStart = false;

    GUIScreenFader _faderCompContainer;

    GUIScreenFader _FaderComp
    {
        get
        {
            if (_faderCompContainer == null)
            {
                // The created copy gets this name so that a later lookup finds it instead of
                // instantiating another.
                var objName = "_auto_GUIScreenFader";
                var go = GameObject.Find(objName);
                if (go == null)
                {
                    go = Resources.Load<GameObject>("UI/GUIScreenFader");
                    if (go != null)
                    {
                        go = Instantiate(go);

                        if (go != null)
                            go.name = objName;
                    }
                }

                if (go != null)
                    _faderCompContainer = go.GetComponentInChildren<GUIScreenFader>();
            }
            return _faderCompContainer;
        }
    }

    public void FadeIn()
    {
        Fade("in");
    }

    public void FadeInImmediately()
    {
        if (_FaderComp != null)
        {
            _FaderComp.FadeIn(-1);
        }
    }

    public void FadeOut()
    {
        Fade("out");
    }

    void Fade(string command)
    {
        if (_FaderComp == null)
            return;

        if (command == "in")
        {
            _FaderComp.FadeIn();
        }
        else if (command == "out")
        {
            // "out" always starts from fully covered: alpha is set to 1 at once, then faded to 0.
            FadeInImmediately();
            _FaderComp.FadeOut();
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (_FaderComp == null)
            return;
        
        Fade("out");
    }

    void OnMessage(string command)
    {
        // The flag is set for any command, even one that Fade ignores.
        GameScreensSwitcher.noReaction = true;

        Fade(command);
    }

    protected override void DoAwake()
    {
        if (runAtSceneStart)
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        Messenger.AddListener<string>(message, OnMessage);
    }

    protected override void DoDestroy()
    {
        if (runAtSceneStart)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        // Guarded by ContainsKey, so RemoveListener isn't called once the channel's entry is gone.
        if (Messenger.eventTable.ContainsKey(message))
            Messenger.RemoveListener<string>(message, OnMessage);
    }
}
