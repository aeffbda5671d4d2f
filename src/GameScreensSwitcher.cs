/*
 * Switches between the start screen and the drawing screen by reloading the same scene.
 * LoadStartScreen or LoadGame records which screen to show in a static flag and starts a fade-in.
 * When the fader reports that the "in" fade ended, the scene at _sceneIndex is loaded again. On
 * load, Awake saves local prefs and activates startScreenObj or drawScreenObj according to
 * loadStartScreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameScreensSwitcher : MonoBehaviour
{
    #region Properties

    // использую статическое значение, поскольку по идее в приложении должен быть только один этот компонент
    public static bool loadStartScreen = true;

    private static bool _firstRun = true;
    /// <summary>
    /// Overwritten with the active scene's build index by the first Awake.
    /// </summary>
    private static int _sceneIndex = 2;

    public static System.Action beforeSceneChangesEvent = null;

    public GameObject startScreenObj;
    public GameObject drawScreenObj;

    /// <summary>
    /// While true, finished fades do not reload the scene. Each new fade-in clears it.
    /// </summary>
    public static bool noReaction;

    #endregion

    #region Listeners

    static void OnFadeEnded(string command)
    {
        if (noReaction) { return; }

        if (command == "in")
        {
            if (beforeSceneChangesEvent != null)
                beforeSceneChangesEvent();
            SceneManager.LoadScene(_sceneIndex);
        }
    }

    #endregion

    #region Implementation

    private static void FadeInAndReloadScene()
    {
        if (_firstRun)
        {
            // Subscribed only on the first switch. Clearing _firstRun also stops later Awake calls
            // from re-running the scene index and fader setup.
            GUIScreenFader.fadeEnded += OnFadeEnded;
            _firstRun = false;
        }
        noReaction = false;
        GlobalSingletonBehaviour<GUIScreenFaderController>.instance.FadeIn();
    }
    #endregion

    #region External API

    // Переключить игровые / стартовы е экраны.
    public static void LoadStartScreen()
    {
        ScreenDimmer.DisableDimming();
        EscapeBtnProcessor.Enable(false);

        loadStartScreen = true;

        FadeInAndReloadScene();
    }

    public static void LoadGame()
    {
        loadStartScreen = false;
        FadeInAndReloadScene();
    }

    #endregion

    #region Unity Lifecycle

    void Awake()
    {
        // сохранить всякие state параметры при каждой смене окна
        MgLocalPrefsWrapper.TriggerSaveToFile();

        if (_firstRun)
        {
            _sceneIndex = SceneManager.GetActiveScene().buildIndex;
            GlobalSingletonBehaviour<GUIScreenFaderController>.Run(false);
            GlobalSingletonBehaviour<GUIScreenFaderController>.instance.FadeInImmediately();
        }

        // включить стартовый или игровой экран
        if (loadStartScreen)
        {
            startScreenObj.SetActive(true);
        }
        else
        {
            drawScreenObj.SetActive(true);
        }
    }

    #endregion
}
