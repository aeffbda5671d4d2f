/*
 * Runs one letter's play session: Start reads the current letter index from saved progress, spawns
 * that letter's character with its DRAW and PLAY scenario children, and rewrites the text lines of
 * several ScenarioPlayer scripts (voiceover names, waits, camera timings) before any of them is
 * enabled. It then places the plain and contour letter copies and opens the intro, the mode menu
 * or the character-drawing stage. From there, Update polls whether scenario objects have
 * deactivated to chain the stages: drawing the character or the pre-letter scenario leads to
 * drawing the letter, each stopped letter spawns a dance copy, and each finished dance replays the
 * letter. Messenger events carry button presses, letter registration and stop requests. OnStopGame
 * routes to the rate view, the next letter or the start screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    #region Public Variables
    public Transform letterPoolTr = null;
    public Transform persPoolTr = null;
    public Animation persCameraAnimation = null;
    public OpenUIView rateUIViewContainer = null;
    public GameObject mainInAppCompObj = null;
    public GameObject guiBoundsPObj = null;
    public LetterAnchor letterAnchorComp = null;
    public Transform letterPlainPTr = null;
    public Transform letterContourPTr = null;
    public Transform persContainerTr = null;
    public GameObject gameIntroScenObj = null;
    public GameObject letterScenarioObj = null;
    public GameObject chooseModeScenObj = null;
    public GameObject preLetterScenObj = null;
    public GameObject persAnimHintScenObj = null;
    public GameObject nextLetterScenObj = null;
    public GameObject hideGUIScenObj = null;

    public string letterLayerName = "Letter";
    public float letterDelayBtwShowAndDraw = 0.7f;
    public float numCamDuration = 0.9f;
    public float playCamDuration = 1f;
    #endregion

    #region Private Variables
    /// <summary>
    /// Start overwrites this from GameProgress. MoveToTheNextLetter treats any value above
    /// AlphabetsData.AlphabetLength as past the last letter.
    /// </summary>
    int _currentLetterIndex = 1;
    /// <summary>
    /// Holds the loaded prefab at first. PlaceLetters then replaces it with the instantiated copy,
    /// so LoadPlainLetter will not load again once this is set.
    /// </summary>
    GameObject _plainLetterObj = null;
    GameObject _contourLetterObj = null;
    GameObject _persObj = null;
    GameObject _drawPersScenObj = null;
    GameObject _playPersScenObj = null;
    /// <summary>
    /// A fresh copy of _playPersScenObj made on each LetterStopped message. Update destroys it once
    /// it deactivates itself.
    /// </summary>
    GameObject _playPersScenCopyObj = null;
    /// <summary>
    /// The running instance of the letterScenarioObj template. PlayLetterScen destroys it and makes
    /// a new one on each run.
    /// </summary>
    GameObject _letterScenarioObj = null;
    /// <summary>
    /// True from DrawPers until Update sees the draw scenario deactivate.
    /// </summary>
    bool _drawingPers = false;
    bool _playPers = false;
    /// <summary>
    /// Set by StartWithLetter. Update starts the letter once preLetterScenObj is no longer active.
    /// </summary>
    bool _waitToStart = false;
    bool _isOnePersScene = false;
    /// <summary>
    /// Set once by OnStopGame. After that, Update, OnStopGame and the escape handler all return at
    /// once.
    /// </summary>
    bool _stop = false;
    /// <summary>
    /// Copied each frame from ScenarioUtilsProxy.EndDrawVariableValue while the character is being
    /// drawn. Awake resets that value to false, so this stays false if the drawing stage never
    /// runs.
    /// </summary>
    bool _allowRateUIView = false;
    /// <summary>
    /// Chosen by OnStopGame before it shows the rate view. OnCloseUIView reads it to pick the start
    /// screen or the next letter.
    /// </summary>
    bool _moveToStartScreenAfterRate = false;
    bool _startFromDrawingPers = false;
    /// <summary>
    /// Set by the first RepeatLetter call. From then on, analytics calls are replaced by the two
    /// replay counters below.
    /// </summary>
    bool _startReplaying = false;
    /// <summary>
    /// Counts letter runs after replaying starts (incremented in OnLetterStopped). The count beside
    /// it counts finished dances (incremented in Update). OnStopGame compares the two.
    /// </summary>
    int _letterReplaysCounter = 0;
    int _danceReplaysCounter = 0;
    #endregion

    #region Private Methods
    /// <summary>
    /// Loads only while the field is null. Once PlaceLetters stores the instance here, later calls
    /// do nothing.
    /// </summary>
    void LoadPlainLetter()
    {
        if (_plainLetterObj == null)
        {
            _plainLetterObj = PrefabLoader.LoadPlainLetterPrefab(_currentLetterIndex, letterPoolTr);
        }
    }

    void LoadContourLetter()
    {
        if (_contourLetterObj == null)
        {
            _contourLetterObj = PrefabLoader.LoadContourLetterPrefab(_currentLetterIndex);
        }
    }

    /// <summary>
    /// Removes every clip from the given Animation so that LoadPersAndGetItsScenarios can add the
    /// character's own camera clips without old ones remaining.
    /// </summary>
    void RemoveAllAnimClipsFromPersCamera(Animation cameraAnimation)
    {
        if (cameraAnimation == null)
        {
            return;
        }

        if (cameraAnimation.GetClipCount() > 0)
        {
            // States are gathered first and removed afterwards, because calling RemoveClip inside
            // the foreach would change the collection being enumerated.
            List<AnimationState> toRemoveList = new List<AnimationState>();
            bool clipAlreadyOnList = false;

            foreach (AnimationState camAnim in cameraAnimation)
            {
                if (camAnim.clip != null)
                {
                    clipAlreadyOnList = false;
                    // Skips a state whose name is already on the list, so that each name is
                    // removed once.
                    foreach (AnimationState onList in toRemoveList)
                    {
                        if (onList.name == camAnim.name)
                        {
                            clipAlreadyOnList = true;
                            break;
                        }
                    }

                    if (!clipAlreadyOnList)
                    {
                        toRemoveList.Add(camAnim);
                    }
                }
            }

            for (int i = toRemoveList.Count - 1; i >= 0; i--)
            {
                cameraAnimation.RemoveClip(toRemoveList[i].clip.name);
            }
        }
    }

    /// <summary>
    /// Loads the character for the current letter and instantiates it under persContainerTr. It
    /// stores its DRAW and PLAY children as the draw and play scenarios, then swaps the camera's
    /// clips for those listed on its PersCameraAnimClips component. Each early return leaves the
    /// later fields unchanged. A missing DRAW or PLAY child leaves its field null, and the methods
    /// that later read that field call GetComponent on it without a null check.
    /// </summary>
    void LoadPersAndGetItsScenarios()
    {
        _persObj = PrefabLoader.LoadPers(_currentLetterIndex, persPoolTr);
        if (_persObj == null)
        {
            return;
        }

        _persObj = Instantiate(_persObj, persContainerTr);
        if (_persObj == null)
        {
            return;
        }

        // Resets the local transform so the character sits exactly at the container's origin,
        // whatever the loaded object's own transform was.
        _persObj.transform.localPosition = Vector3.zero;
        _persObj.transform.localRotation = Quaternion.identity;
        _persObj.transform.localScale = Vector3.one;

        // Transform.Find without a path searches only direct children.
        Transform child = _persObj.transform.Find("DRAW");
        if (child != null)
        {
            _drawPersScenObj = child.gameObject;
        }

        child = _persObj.transform.Find("PLAY");
        if (child != null)
        {
            _playPersScenObj = child.gameObject;
        }

        // Without this component the method returns before clearing the camera, so the camera
        // keeps whatever clips it already had.
        PersCameraAnimClips camClipsComp = _persObj.GetComponent<PersCameraAnimClips>();
        if (camClipsComp == null)
        {
            return;
        }

        RemoveAllAnimClipsFromPersCamera(persCameraAnimation);
        foreach (AnimationClip camAnimClip in camClipsComp.cameraAnimClips)
        {
            persCameraAnimation.AddClip(camAnimClip, camAnimClip.name);
        }
    }

    /// <summary>
    /// Edits the letterScenarioObj template that PlayLetterScen later copies. Each
    /// "!----INSERTION_01" marker is replaced by a wait plus a voice line. Each "!----INSERTION_02"
    /// marker is replaced by the next voice line. Numbers below 10 are padded to two digits.
    /// Example: with intro index 5, marker 1 becomes a wait based on prefix_04 and then "voice
    /// prefix_05", and marker 2 becomes "voice prefix_06".
    /// </summary>
    void AddVoiceoverToDrawLetterScenario()
    {
        string audioPrefix = Alphabets.GetPersAudioPrefix(_currentLetterIndex);
        int voiceoverNumberInIntro = Alphabets.GetLetterAudioIntroIndex(_currentLetterIndex);
        int voiceoverNumber = 0;
        string voiceoverNumberStr = string.Empty;

        ScenarioPlayer sp = letterScenarioObj.GetComponent<ScenarioPlayer>();
        string[] lines = sp.source_code.lines;
        List<string> newLines = new List<string>();
        string tabStr = string.Empty;

        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Contains("!----INSERTION_01"))
            {
                tabStr = ScenarioTools.GetLineTab(lines[i]);

                voiceoverNumber = voiceoverNumberInIntro - 1;
                voiceoverNumberStr = voiceoverNumber >= 10 ? voiceoverNumber.ToString() : "0" + voiceoverNumber.ToString();
                // The letterDelayBtwShowAndDraw delay is added to the clip length. Example: a 3.0
                // s clip plus 0.7 gives 3.7, so the wait is 3.2. A 1.0 s clip gives 1.7 and 1.2,
                // which is then raised to the 2.9 minimum.
                float voiceLength = ScenarioTools.GetVoiceoverLength(audioPrefix + "_" + voiceoverNumberStr) + letterDelayBtwShowAndDraw;

                newLines.Add(tabStr + "wait " + Mathf.Max(voiceLength - 0.5f, 2.9f));

                LetterParticleEffects lpeComp = FindObjectOfType<LetterParticleEffects>();
                if (lpeComp != null)
                {
                    // The particle effect's show duration gets the full 3.7-style value, without
                    // the 0.5 subtracted from the wait.
                    lpeComp.showLetterDuration = voiceLength;
                }

                voiceoverNumberStr = voiceoverNumberInIntro >= 10 ? voiceoverNumberInIntro.ToString() : "0" + voiceoverNumberInIntro.ToString();
                newLines.Add(tabStr + "voice " + audioPrefix + "_" + voiceoverNumberStr);
            }
            else if (lines[i].Contains("!----INSERTION_02"))
            {
                tabStr = ScenarioTools.GetLineTab(lines[i]);

                // The intro index itself is incremented, so each further INSERTION_02 marker moves
                // on by one more number.
                voiceoverNumberInIntro += 1;
                voiceoverNumberStr = voiceoverNumberInIntro >= 10 ? voiceoverNumberInIntro.ToString() : "0" + voiceoverNumberInIntro.ToString();
                newLines.Add(tabStr + "voice " + audioPrefix + "_" + voiceoverNumberStr);
            }
            else
            {
                newLines.Add(lines[i]);
            }
        }

        sp.source_code.lines = newLines.ToArray();
    }

    /// <summary>
    /// Moves the hint animation into the draw-character scenario. The first voice line ending in
    /// _02 (or _03 when the line mentions Turkey) is swapped for the hint's activation command. Two
    /// commands are inserted before the next voice line. The hint scenario's first marker then
    /// receives the removed voice line. Because this replaces a voice line,
    /// AddDelaysToDrawPersScenario, which DrawPers runs next, sees these edited lines.
    /// </summary>
    void AddHintAnimatorToDrawPersScenario()
    {
        ScenarioPlayer hintsp = persAnimHintScenObj.GetComponent<ScenarioPlayer>();
        string[] hintLines = hintsp.source_code.lines;
        List<string> newHintLines = new List<string>(hintLines);
        int hintActiveLine = 0;
        int i = 0;
        // Index of the first "setactive" line in the hint scenario. It stays 0 when none exists.
        // That line and the one after it are the commands copied below.
        for (i = 0; i < hintLines.Length; i++)
        {
            if (hintLines[i].Contains("setactive"))
            {
                hintActiveLine = i;
                break;
            }
        }

        ScenarioPlayer sp = _drawPersScenObj.GetComponent<ScenarioPlayer>();
        string[] persLines = sp.source_code.lines;
        List<string> newPersLines = new List<string>(persLines);
        string tabStr = string.Empty;
        string lastVoiceLine = string.Empty;
        bool voiceLineFound = false;
        for (i = 0; i < persLines.Length; i++)
        {
            // The && operators bind tighter than ||, so this reads as two alternatives: a
            // non-Turkey voice line with _02, or a Turkey voice line with _03.
            if (!persLines[i].Contains("Turkey") &&
                persLines[i].Contains("voice") && persLines[i].Contains("_02") ||
                persLines[i].Contains("Turkey") &&
                persLines[i].Contains("voice") && persLines[i].Contains("_03"))
            {
                lastVoiceLine = persLines[i];
                tabStr = ScenarioTools.GetLineTab(lastVoiceLine);
                // RemoveAt followed by Insert at the same index keeps the list length unchanged.
                // Later indices in newPersLines therefore still match persLines until the
                // insertions below.
                newPersLines.RemoveAt(i);

                string newLine = ScenarioTools.RemoveLineTab(hintLines[hintActiveLine + 1]);
                newLine = ScenarioTools.InvertSetactiveCommand(newLine, 1);
                newPersLines.Insert(i, tabStr + newLine);

                voiceLineFound = true;
            }
            else if (voiceLineFound && persLines[i].Contains("voice"))
            {
                // If the voice line is guarded by an "if [" line just above it, the commands go
                // above the guard so they are not made conditional.
                int id = (persLines[i - 1].Contains("if [") ? i - 1 : i);
                string newLine = ScenarioTools.RemoveLineTab(hintLines[hintActiveLine]);
                newLine = ScenarioTools.InvertSetactiveCommand(newLine, 0);
                newPersLines.Insert(id, tabStr + newLine);
                newLine = ScenarioTools.RemoveLineTab(hintLines[hintActiveLine + 1]);
                newLine = ScenarioTools.InvertSetactiveCommand(newLine, 0);
                newPersLines.Insert(id + 1, tabStr + newLine);
                break;
            }
        }
        sp.source_code.lines = newPersLines.ToArray();

        for (i = 0; i < hintLines.Length; i++)
        {
            if (hintLines[i].Contains("!----INSERTION_01"))
            {
                tabStr = ScenarioTools.GetLineTab(hintLines[i]);
                // lastVoiceLine stays empty if the draw scenario had no matching voice line. In
                // that case this writes only the tab and " sync=1".
                newHintLines[i] = tabStr + ScenarioTools.RemoveLineTab(lastVoiceLine) + " sync=1";
                // Adds a short pause after the synced voice line in the hint scenario.
                newHintLines.Insert(i + 1, tabStr + "wait 0.2");
            }
            else if (hintLines[i].Contains("!----INSERTION_02"))
            {
                // Writes a voice command for the hint's own voiceover into the list at i + 1, then
                // stops scanning.
                newHintLines[i + 1] = ScenarioTools.GetLineTab(hintLines[i]) + "voice " + Alphabets.GetHintVoiceoverName();
                break;
            }
        }
        hintsp.source_code.lines = newHintLines.ToArray();
    }

    /// <summary>
    /// Inserts waits into the draw-character scenario so the lines wait for the voiceovers and the
    /// camera move. It runs in a single pass through a chain of else-ifs. While a voice line's
    /// "nested" follow-up is still pending, the RegisterLetter and camera branches are skipped.
    /// </summary>
    void AddDelaysToDrawPersScenario()
    {
        ScenarioPlayer sp = _drawPersScenObj.GetComponent<ScenarioPlayer>();
        string[] lines = sp.source_code.lines;
        List<string> newLines = new List<string>(lines);

        string tabStr = string.Empty;
        string lastVoiceName = string.Empty;
        bool voiceLineFound = false;

        // The clip two before the intro index plays during the camera move. For example, intro
        // index 7 gives prefix_05, whose length is used below.
        int voiceoverNumber = Alphabets.GetLetterAudioIntroIndex(_currentLetterIndex) - 2;
        string voiceoverNumberStr = voiceoverNumber >= 10 ? voiceoverNumber.ToString() : "0" + voiceoverNumber.ToString();
        string loadedVoiceFile = Alphabets.GetPersAudioPrefix(_currentLetterIndex) + "_" + voiceoverNumberStr;

        float loadedVoiceLength = ScenarioTools.GetVoiceoverLength(loadedVoiceFile);

        int insertOnPersInsertFoundIndex = 0;
        bool persInsertFound = false;
        float maxDelay = 0f;
        float camTime = 0f;

        string voiceStr = "_01";
        // For the "Turkey" prefix the character's first voice line is _02 instead of _01.
        if (Alphabets.GetPersAudioPrefix(_currentLetterIndex) == "Turkey")
        {
            voiceStr = "_02";
        }

        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Contains("voice") && lines[i].Contains(voiceStr))
            {
                tabStr = ScenarioTools.GetLineTab(lines[i]);

                // Takes the space-separated token that contains the voice suffix as the clip name,
                // for example "prefix_01" from "voice prefix_01".
                string[] lineSeparated = ScenarioTools.RemoveLineTab(lines[i]).Split(' ');
                for (int j = 0; j < lineSeparated.Length; j++)
                {
                    if (lineSeparated[j].Contains(voiceStr))
                    {
                        lastVoiceName = lineSeparated[j];
                        break;
                    }
                }

                voiceLineFound = true;
            }
            else if (voiceLineFound)
            {
                if (lines[i].Contains("nested"))
                {
                    // Example: a 2.5 s clip gives a wait of 2.7. When character voiceovers are
                    // off, 0.9 more is added, giving 3.6.
                    float extraWait = ScenarioTools.GetVoiceoverLength(lastVoiceName) + 0.2f;
                    if (!PersVoiceoverState.IsEnabled)
                    {
                        extraWait += 0.9f;
                    }

                    newLines.Insert(i, tabStr + "wait " + extraWait);
                    voiceLineFound = false;
                }
            }
            else if (lines[i].Contains(ScenarioUtilsProxy.EndDrawVariableName))
            {
                tabStr = ScenarioTools.GetLineTab(lines[i]);
                // Inserted two lines below the end-of-draw variable line. It names the same
                // message that OnRegisterLetter listens for, set up in Awake.
                newLines.Insert(i + 2, tabStr + "broadcast RegisterLetter");
            }
            else if (lines[i].Contains("voice") && lines[i].Contains("_" + voiceoverNumberStr))
            {
                // Marks where the loaded clip starts. Until the next super-custom camera line,
                // sync waits and sync animations add to maxDelay, and async animations add to
                // camTime.
                insertOnPersInsertFoundIndex = i + 1;
                persInsertFound = true;
            }
            else if (persInsertFound)
            {
                if (lines[i].Contains("wait"))
                {
                    maxDelay += ScenarioTools.ParseWaitComand(lines[i], 0f);
                }
                else if (ScenarioTools.CheckIfLineIsAboutMainCamSuperCustomAnim(lines[i]))
                {
                    tabStr = ScenarioTools.GetLineTab(lines[i]);
                    if (PersVoiceoverState.IsEnabled)
                    {
                        // Pauses for 30% of the clip before the moves that follow, but only when
                        // voiceovers play. The 30% is still counted in maxDelay below in both
                        // cases.
                        newLines.Insert(insertOnPersInsertFoundIndex + 2, tabStr + "wait " + (loadedVoiceLength * 0.3f));
                    }
                    else
                    {
                        newLines.Insert(insertOnPersInsertFoundIndex + 2, tabStr + "wait 0");
                    }
                    maxDelay += (loadedVoiceLength * 0.3f);

                    if (camTime > maxDelay)
                    {
                        maxDelay = camTime;
                    }

                    int insertionIndex = i + 3;
                    // Worked example with voiceovers on: a 5 s clip, 1.0 s of waits, a 0.5 s sync
                    // animation and a 2.0 s async animation give maxDelay 1.5 + 1.5 = 3.0 and
                    // camTime 2.0, so the wait is 5 - 3 = 2. With voiceovers off, maxDelay has
                    // already been raised to at least camTime, so waitDur is never positive. A
                    // wait is inserted only when the two are equal, and it is then 0.2.
                    float waitDur = (PersVoiceoverState.IsEnabled ? loadedVoiceLength - Mathf.Max(maxDelay, camTime) : camTime - maxDelay);

                    if (waitDur >= 0f)
                    {
                        // A positive remainder of up to 0.2 s still yields a 0.2 s wait. A
                        // negative remainder inserts nothing.
                        if (waitDur <= 0.2f)
                        {
                            newLines.Insert(insertionIndex, tabStr + "wait 0.2");
                        }
                        else
                        {

                            newLines.Insert(insertionIndex, tabStr + "wait " + waitDur);
                        }

                        insertionIndex++;
                    }

                    string camAnimLine = ScenarioTools.SetTimeToMainCameraCustomAnim(lines[i], numCamDuration);
                    camAnimLine = ScenarioTools.SetAsyncToMainCameraCustomAnim(camAnimLine, true);
                    // Overwrites the entry at insertionIndex with the camera line, retimed to
                    // numCamDuration and made async. The wait after it lets the scenario go on 0.4
                    // s before the move ends (0.5 s with the default 0.9).
                    newLines[insertionIndex] = camAnimLine;
                    newLines.Insert(insertionIndex + 1, tabStr + "wait " + (numCamDuration - 0.4f));

                    persInsertFound = false;
                }
                else if (lines[i].Contains("anim"))
                {
                    if (lines[i].Contains("async"))
                    {
                        camTime += ScenarioTools.GetAnimLength(lines[i], true, false, 0f);
                    }
                    else
                    {
                        maxDelay += ScenarioTools.GetAnimLength(lines[i], false, false, 0f);
                    }
                }
            }
        }

        sp.source_code.lines = newLines.ToArray();
    }

    /// <summary>
    /// Retimes the play scenario's first main-camera custom animation to playCamDuration and makes
    /// it sync. It reverses the second such animation over the same duration, and later ones stay
    /// as they are. Start runs this once, before OnLetterStopped makes any copy of the play
    /// scenario.
    /// </summary>
    void FixCameraInPlayPersScenario()
    {
        ScenarioPlayer sp = _playPersScenObj.GetComponent<ScenarioPlayer>();
        string[] lines = sp.source_code.lines;
        bool isOneOnCam = false;

        for (int i = 0; i < lines.Length; i++)
        {
            if (ScenarioTools.CheckIfLineIsAboutMainCamCustomAnim(lines[i]))
            {
                if (!isOneOnCam)
                {
                    string newLine = ScenarioTools.SetTimeToMainCameraCustomAnim(lines[i], playCamDuration);
                    newLine = ScenarioTools.SetAsyncToMainCameraCustomAnim(newLine, false);
                    lines[i] = newLine;
                    isOneOnCam = true;
                }
                else
                {
                    lines[i] = ScenarioTools.ReverseMainCameraCustomAnim(lines[i], playCamDuration, true);
                    break;
                }
            }
        }

        sp.source_code.lines = lines;
    }

    /// <summary>
    /// Edits the next-letter scenario. The first marker becomes a wait for the clip after the intro
    /// index; for example, index 9 reads prefix_10, and a 2.3 s clip gives "wait 2.5". The second
    /// marker becomes the "next character" phrase.
    /// </summary>
    void AddVoiceoverToNextLetterScenario()
    {
        string audioPrefix = Alphabets.GetPersAudioPrefix(_currentLetterIndex);
        int voiceoverNumberInIntro = Alphabets.GetLetterAudioIntroIndex(_currentLetterIndex);
        int voiceoverNumber = 0;
        string voiceoverNumberStr = string.Empty;

        ScenarioPlayer sp = nextLetterScenObj.GetComponent<ScenarioPlayer>();
        string[] lines = sp.source_code.lines;
        List<string> newLines = new List<string>(lines);
        string tabStr = string.Empty;

        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Contains("!----INSERTION_01"))
            {
                tabStr = ScenarioTools.GetLineTab(lines[i]);

                voiceoverNumber = voiceoverNumberInIntro + 1;
                voiceoverNumberStr = voiceoverNumber >= 10 ? voiceoverNumber.ToString() : "0" + voiceoverNumber.ToString();
                float voiceLength = ScenarioTools.GetVoiceoverLength(audioPrefix + "_" + voiceoverNumberStr);
                // A missing or zero-length clip gives "wait 0" instead of a 0.2 s pause.
                if (voiceLength > 0f)
                {
                    voiceLength = voiceLength + 0.2f;
                }
                newLines[i] = tabStr + "wait " + voiceLength;
            }
            else if (lines[i].Contains("!----INSERTION_02"))
            {
                // This reads the scenario counter as it stands now. Once the inserted increment
                // has run three times, later loads skip the phrase. The phrase is also skipped for
                // the last letter; in either case the marker line stays in place.
                int nextVoiceoverCounter = ScenarioPlayer.GetIntVar("[nextVoiceoverCounter]", 0, false);
                if (nextVoiceoverCounter < 3 && _currentLetterIndex != AlphabetsData.AlphabetLength)
                {
                    tabStr = ScenarioTools.GetLineTab(lines[i]);
                    newLines[i] = tabStr + "voice " + Alphabets.CurrentLangPersWithNextPersPhrase;
                    // The counter is only incremented when voiceovers are on, so with voiceovers
                    // off the phrase is never used up.
                    if (PersVoiceoverState.IsEnabled)
                    {
                        newLines.Insert(i + 1, tabStr + "[nextVoiceoverCounter] := [nextVoiceoverCounter] + 1");
                    }
                }

                break;
            }
        }

        sp.source_code.lines = newLines.ToArray();
    }

    /// <summary>
    /// Applies the hint edits and then the delay edits, in that order, before enabling the
    /// scenario, so the player starts with the rewritten lines. Update then watches _drawingPers
    /// for the scenario's end.
    /// </summary>
    void DrawPers()
    {
        _startFromDrawingPers = true;
        GameplayAnalytics.DrawPersStages("pers_start");

        AddHintAnimatorToDrawPersScenario();
        AddDelaysToDrawPersScenario();
        if (!_persObj.activeInHierarchy)
        {
            _persObj.SetActive(true);
        }

        _drawPersScenObj.SetActive(true);
        _drawPersScenObj.GetComponent<ScenarioPlayer>().enabled = true;
        _drawingPers = true;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old and new instances both exist for
    /// the rest of this frame.
    /// </summary>
    void PlayLetterScen()
    {
        if (_letterScenarioObj != null) Destroy(_letterScenarioObj);
        _letterScenarioObj = Instantiate(letterScenarioObj);
        _letterScenarioObj.SetActive(true);
    }

    /// <summary>
    /// Replaces both letter fields with inactive instances parented under their anchors and put on
    /// the letterLayerName layer. The unit scale set first is overwritten by the language scale
    /// below. The instances are registered as the scenario variables "Contour" and "Plain".
    /// </summary>
    void PlaceLetters()
    {
        LoadPlainLetter();
        LoadContourLetter();

        _plainLetterObj = Instantiate(_plainLetterObj, letterPlainPTr);
        _plainLetterObj.SetActive(false);
        _plainLetterObj.layer = LayerMask.NameToLayer(letterLayerName);
        _plainLetterObj.transform.localPosition = Vector3.zero;
        _plainLetterObj.transform.localScale = Vector3.one;

        if (letterAnchorComp != null)
        {
            letterAnchorComp.UpdatePosition();
        }

        _contourLetterObj = Instantiate(_contourLetterObj, letterContourPTr);
        _contourLetterObj.SetActive(false);
        _contourLetterObj.layer = LayerMask.NameToLayer(letterLayerName);
        _contourLetterObj.transform.localPosition = Vector3.zero;
        _contourLetterObj.transform.localScale = Vector3.one;

        Vector3 newScale = Alphabets.GetLetterLangScale(_currentLetterIndex);
        _plainLetterObj.transform.localScale = newScale;
        _contourLetterObj.transform.localScale = newScale;

        ScenarioTools.SetGameObjectVarValue("Contour", _contourLetterObj);
        ScenarioTools.SetGameObjectVarValue("Plain", _plainLetterObj);

        GetFreeSpaceNextToLetter gfsntComp = FindObjectOfType<GetFreeSpaceNextToLetter>();
        if (gfsntComp != null)
        {
            gfsntComp.Calculate(_plainLetterObj);
        }
    }

    void DrawLetter()
    {
        PlayLetterScen();
    }

    /// <summary>
    /// Called each time a dance copy finishes. The first call starts replay mode and logs
    /// "dance_end" once.
    /// </summary>
    void RepeatLetter()
    {
        if (!_startReplaying)
        {
            _startReplaying = true;
            GameplayAnalytics.GameStages("dance_end", _startFromDrawingPers);
        }

        PlayLetterScen();
    }

    /// <summary>
    /// Prepares and starts the pre-letter scenario. The first "!----INSERTION" marker becomes the
    /// draw scenario's last main-camera animation before its first super-custom camera line, set to
    /// speed 10 and sync. That super-custom line follows it with time 0. Then comes the voice line
    /// for the clip one before the intro index. This puts the camera where the draw scenario would
    /// leave it.
    /// </summary>
    void StartWithLetter()
    {
        ScenarioPlayer preSp = preLetterScenObj.GetComponent<ScenarioPlayer>();
        string[] preLines = preSp.source_code.lines;
        List<string> newPreLines = new List<string>(preLines);

        ScenarioPlayer drawSp = _drawPersScenObj.GetComponent<ScenarioPlayer>();
        string[] drawLines = drawSp.source_code.lines;

        for (int i = 0; i < preLines.Length; i++)
        {
            if (preLines[i].Contains("!----INSERTION"))
            {
                string tabStr = ScenarioTools.GetLineTab(preLines[i]);

                string lastMainCamAnimLine = string.Empty;
                for (int j = 0; j < drawLines.Length; j++)
                {
                    if (ScenarioTools.CheckIfLineIsAboutMainCamAnim(drawLines[j]))
                    {
                        lastMainCamAnimLine = drawLines[j];
                    }
                    else if (ScenarioTools.CheckIfLineIsAboutMainCamSuperCustomAnim(drawLines[j]))
                    {
                        // If no super-custom camera line is found, the marker stays and only the
                        // voice line is inserted, two places below it.
                        newPreLines[i] = tabStr + ScenarioTools.RemoveLineTab(ScenarioTools.SetSpeedAndAsyncToMainCamAnim(lastMainCamAnimLine, 10f, false));
                        string newLine = ScenarioTools.RemoveLineTab(ScenarioTools.SetTimeToMainCameraCustomAnim(drawLines[j], 0f));
                        newLine = tabStr + ScenarioTools.SetAsyncToMainCameraCustomAnim(newLine, false);
                        newPreLines.Insert(i + 1, newLine);
                        break;
                    }
                }

                int voiceoverNumber = Alphabets.GetLetterAudioIntroIndex(_currentLetterIndex) - 1;
                string voiceoverNumberStr = voiceoverNumber >= 10 ? voiceoverNumber.ToString() : "0" + voiceoverNumber.ToString();
                newPreLines.Insert(i + 2, tabStr + "voice " + Alphabets.GetPersAudioPrefix(_currentLetterIndex) + "_" + voiceoverNumberStr);

                break;
            }
        }

        preSp.source_code.lines = newPreLines.ToArray();
        preLetterScenObj.SetActive(true);

        // Iterating a Transform enumerates only its direct children.
        foreach (Transform pt in _persObj.transform)
        {
            if (pt.name == "PRELETTER")
            {
                pt.gameObject.SetActive(true);
                break;
            }
        }

        // Update starts DrawLetter once preLetterScenObj deactivates itself.
        _waitToStart = true;
    }

    void OnDrawPersBtn()
    {
        GameplayAnalytics.GameMode("draw_pers_btn");
        DrawPers();
    }

    void OnDrawLetterBtn()
    {
        GameplayAnalytics.GameMode("draw_letter_btn");
        GameplayAnalytics.DrawLetterStages("letter_enter");

        StartWithLetter();
    }

    /// <summary>
    /// The button listeners are registered only here. OnDestroy removes them if they exist.
    /// </summary>
    void ShowChooseModeMenu()
    {
        if (chooseModeScenObj != null)
        {
            chooseModeScenObj.SetActive(true);
        }
        Messenger.AddListener("DrawPers", OnDrawPersBtn);
        Messenger.AddListener("DrawLetter", OnDrawLetterBtn);
    }

    void RunGameIntro()
    {
        if (gameIntroScenObj == null)
        {
            OnFinishedGameIntro();
            return;
        }

        gameIntroScenObj.SetActive(true);
        ScenarioPlayer sp = _drawPersScenObj.GetComponent<ScenarioPlayer>();
        string[] lines = sp.source_code.lines;
        List<string> newLines = new List<string>(lines);

        for (int i = 0; i < lines.Length; i++)
        {
            if (ScenarioTools.CheckIfLineIsAboutMainCamAnim(lines[i]))
            {
                newLines[i] = ScenarioTools.SetSpeedAndAsyncToMainCamAnim(lines[i], 100f, false);
                newLines.Insert(i, ScenarioTools.GetLineTab(newLines[i]) + "@gameIntro");
                break;
            }
        }

        newLines.Insert(0, "goto @gameIntro");
        sp.source_code.lines = newLines.ToArray();

        Messenger.AddListener("FinishedGameIntro", OnFinishedGameIntro);
    }

    /// <summary>
    /// Ends the session at the free-content limit unless all content is unlocked. Example: with 5
    /// free items, index 5 saves 5 and shows the full-version view, while index 4 saves 5 and
    /// reloads the game. Past the last letter, the index is clamped to AlphabetLength.
    /// </summary>
    void MoveToTheNextLetter()
    {
        ScreenDimmer.DisableDimming();
        EscapeBtnProcessor.Enable(false);

        IAPUILockButton iapUILB = FindObjectOfType<IAPUILockButton>() as IAPUILockButton;
        if (!AppSettings.instance.customInApp.unlockAllContent &&
            mainInAppCompObj != null && iapUILB != null &&
            _currentLetterIndex >= FreeItemsDLCControl.NumberOfFreeItems)
        {
            StartScreenController.showGetFullVersionView = true;
            GameProgress.SetCurrentLetterIndex(FreeItemsDLCControl.NumberOfFreeItems);
            GameScreensSwitcher.LoadStartScreen();
        }
        else
        {
            _currentLetterIndex++;

            if (_currentLetterIndex > AlphabetsData.AlphabetLength)
            {
                GameProgress.SetCurrentLetterIndex(AlphabetsData.AlphabetLength);
                GameScreensSwitcher.LoadStartScreen();
            }
            else
            {
                GameProgress.SetCurrentLetterIndex(_currentLetterIndex);
                GameScreensSwitcher.LoadGame();
            }
        }
    }

    /// <summary>
    /// Stops every playing legacy Animation and hides the GUI so the rate view appears over a still
    /// scene. The close listener routes through OnCloseUIView.
    /// </summary>
    void OnShowRateUIView()
    {
        rateUIViewContainer.gameObject.SetActive(true);

        Animation[] anims = FindObjectsOfType<Animation>();
        if (anims != null && anims.Length > 0)
        {
            foreach (Animation anim in anims)
            {
                if (anim.isPlaying)
                {
                    anim.Stop();
                }
            }
        }

        hideGUIScenObj.SetActive(true);

        GameObject drawZ = GameObject.Find("<DrawingZone>");
        if (drawZ != null)
        {
            letterAnchorComp.gameObject.SetActive(false);
        }

        Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", OnCloseUIView);
    }

    void OnFinishedGameIntro()
    {
        DrawPers();
    }

    void OnRegisterLetter()
    {
        GameplayAnalytics.DrawPersStages("pers_end");

        GameProgress.RegisterLetterState(_currentLetterIndex, true);
    }

    /// <summary>
    /// Logs "letter_end" only on the first pass. Later passes count replays. Each call makes a new
    /// copy of the play scenario, so every dance starts from the unmodified template.
    /// </summary>
    void OnLetterStopped()
    {
        if (!_startReplaying)
        {
            GameplayAnalytics.GameStages("letter_end", _startFromDrawingPers);
        }
        else
        {
            _letterReplaysCounter++;
        }

        _playPersScenCopyObj = Instantiate(_playPersScenObj);
        _playPersScenCopyObj.SetActive(true);
        _playPersScenCopyObj.GetComponent<ScenarioPlayer>().enabled = true;
        _playPers = true;
    }

    void OnStartDrawingLetter()
    {
        if (!_startReplaying)
        {
            GameplayAnalytics.GameStages("letter_start", _startFromDrawingPers);
        }
    }

    /// <summary>
    /// Handles "end", "next" and any other command. _stop is set before every ScenarioPlayer object
    /// is deactivated, so Update does not treat these deactivations as finished stages. A command
    /// other than "end" or "next" only stops the game, unless the last letter is complete.
    /// </summary>
    void OnStopGame(string command)
    {
        if (_stop)
        {
            return;
        }

        MgAudioHelper.Click(1f, null);

        _stop = true;

        SpriteGUIWidget[] arrayMenus = FindObjectsOfType<SpriteGUIWidget>();
        foreach (SpriteGUIWidget menu in arrayMenus)
        {
            menu.CollisionMode = SpriteGUIWidget.CollisionModes.None;
        }

        ScenarioPlayer[] scenPlayers = FindObjectsOfType<ScenarioPlayer>();
        foreach (ScenarioPlayer scenPlayer in scenPlayers)
        {
            scenPlayer.gameObject.SetActive(false);
        }

        LetterParticleEffects lpeComp = FindObjectOfType<LetterParticleEffects>();
        if (lpeComp != null)
        {
            lpeComp.StopEffects();
        }
        ScenarioUtilsProxy.FadeAllSounds(0.5f, 0f);

        // Example: 2 letter replays and 2 dance replays with "next" logs "repeat_dance_next".
        // Equal counts mean the last dance finished before the stop.
        if (_startReplaying)
        {
            if (_letterReplaysCounter == 0)
            {
                if (command == "next")
                {
                    GameplayAnalytics.GameStages("no_repeats_next", _startFromDrawingPers);
                }
            }
            else
            {
                GameplayAnalytics.LetterRepeatsCounter(_letterReplaysCounter);
                if (_danceReplaysCounter != 0)
                {
                    GameplayAnalytics.DanceRepeatsCounter(_danceReplaysCounter);
                }

                string postfix = (command == "next") ? "next" : "home";
                if (_letterReplaysCounter == _danceReplaysCounter)
                {
                    GameplayAnalytics.GameStages("repeat_dance_" + postfix, _startFromDrawingPers);
                }
                else
                {
                    GameplayAnalytics.GameStages("repeat_letter_" + postfix, _startFromDrawingPers);
                }
            }
        }

        // After the last letter is completed, the final effect takes priority over the rate view
        // and the next letter.
        if (GameProgress.CompletedLastLetter)
        {
            StartScreenController.showGameFinalEffect = true;
            GameScreensSwitcher.LoadStartScreen();
        }
        else if (command == "end")
        {
            // "end" offers the rate view only if the drawing stage reached its end-of-draw flag.
            // "next" offers it regardless.
            if (_allowRateUIView && (RateUIViewDLCControl.TryToShowRateUIView(rateUIViewContainer)))
            {
                _moveToStartScreenAfterRate = true;
                OnShowRateUIView();
            }
            else
            {
                GameScreensSwitcher.LoadStartScreen();
            }
        }
        else if (command == "next")
        {
            if (RateUIViewDLCControl.TryToShowRateUIView(rateUIViewContainer))
            {
                _moveToStartScreenAfterRate = false;
                OnShowRateUIView();
            }
            else
            {
                MoveToTheNextLetter();
            }
        }
    }

    /// <summary>
    /// Only the review view's close event leads anywhere. Other view modes are ignored.
    /// </summary>
    void OnCloseUIView(MageAppUIViewMode mode)
    {
        if (mode != MageAppUIViewMode.ReviewView)
        {
            return;
        }

        if (_moveToStartScreenAfterRate)
        {
            GameScreensSwitcher.LoadStartScreen();
        }
        else
        {
            MoveToTheNextLetter();
        }
    }

    void OnEscapeTriggeredMsg()
    {
        if (_stop)
        {
            return;
        }
        OnStopGame("end");
    }
    #endregion

    #region Unity Methods
    /// <summary>
    /// Resets scenario state and sets the language and voice volume variables before any scenario
    /// runs. The stage listeners are registered here, while the stop and escape listeners wait
    /// until the end of Start.
    /// </summary>
    void Awake()
    {
        ScenarioStages.Stage_Draw.trigger_random_color = false;
        ScenarioUtilsProxy.EndDrawVariableValue = false;
        ScenarioTools.SetStringVarValue("[mgLanguage]", AppStateProxy.CurrentLangStr);
        ScenarioTools.SetIntVarValue("[voiceVolume]", PersVoiceoverState.IsEnabled ? 1 : 0);

        Messenger.AddListener("RegisterLetter", OnRegisterLetter);
        Messenger.AddListener("StartDrawingLetter", OnStartDrawingLetter);
        Messenger.AddListener("LetterStopped", OnLetterStopped);
    }

    /// <summary>
    /// Coroutine. The scenario edits need the DRAW and PLAY fields that LoadPersAndGetItsScenarios
    /// sets, so it must run first. The letters are placed only after guiBoundsPObj is active in the
    /// hierarchy, checked once per frame.
    /// </summary>
    IEnumerator Start()
    {
        _currentLetterIndex = GameProgress.GetCurrentLetterIndex();

        LoadPersAndGetItsScenarios();
        ScenarioTools.SetGameObjectVarValue("ChosenPers", _persObj);

        AddVoiceoverToDrawLetterScenario();
        AddVoiceoverToNextLetterScenario();
        FixCameraInPlayPersScenario();

        mainInAppCompObj.SetActive(true);

        while (!guiBoundsPObj.activeInHierarchy)
        {
            yield return null;
        }

        PlaceLetters();

        // Saved progress and a completed current letter lead to the mode menu. Progress but no
        // completion leads to drawing the character. No progress at all plays the intro.
        if (!GameProgress.IsEmpty)
        {
            if (GameProgress.GetLetterProgress(_currentLetterIndex))
            {
                ShowChooseModeMenu();
            }
            else
            {
                DrawPers();
            }
        }
        else
        {
            RunGameIntro();
        }

        ScreenDimmer.EnableDimmingAfter(180f);

        EscapeBtnProcessor.Enable(true);

        GUIScreenFaderController.instance.FadeOut();

        // Registered only after the wait above, so StopGame and escape messages sent earlier reach
        // no handler here.
        Messenger.AddListener<string>("StopGame", OnStopGame);
        Messenger.AddListener(EscapeBtnProcessor.escapeTriggeredMsg, OnEscapeTriggeredMsg);
    }

    /// <summary>
    /// Polls three stage ends each frame: the pre-letter scenario, the draw-character scenario and
    /// the dance copy. Each leads to the letter scenario.
    /// </summary>
    void Update()
    {
        if (_stop)
        {
            return;
        }

        if (_waitToStart && !preLetterScenObj.activeSelf)
        {
            _waitToStart = false;
            DrawLetter();
        }

        if (_drawingPers)
        {
            _allowRateUIView = ScenarioUtilsProxy.EndDrawVariableValue;
            if (!_drawPersScenObj.activeSelf)
            {
                _drawingPers = false;
                DrawLetter();
            }
        }

        if (_playPers && !_playPersScenCopyObj.activeSelf)
        {
            _playPers = false;
            Destroy(_playPersScenCopyObj);
            _playPersScenCopyObj = null;
            // The first RepeatLetter call sets _startReplaying only after this check, so the first
            // dance is not counted.
            if (_startReplaying)
            {
                _danceReplaysCounter++;
            }
            RepeatLetter();
        }
    }

    /// <summary>
    /// Each removal is guarded by a key check on the event table, including for listeners that are
    /// added only on some paths.
    /// </summary>
    void OnDestroy()
    {
        if (Messenger.eventTable.ContainsKey("DrawPers")) Messenger.RemoveListener("DrawPers", OnDrawPersBtn);
        if (Messenger.eventTable.ContainsKey("DrawLetter")) Messenger.RemoveListener("DrawLetter", OnDrawLetterBtn);
        if (Messenger.eventTable.ContainsKey("FinishedGameIntro")) Messenger.RemoveListener("FinishedGameIntro", OnFinishedGameIntro);
        if (Messenger.eventTable.ContainsKey("RegisterLetter")) Messenger.RemoveListener("RegisterLetter", OnRegisterLetter);
        if (Messenger.eventTable.ContainsKey("StartDrawingLetter")) Messenger.RemoveListener("StartDrawingLetter", OnStartDrawingLetter);
        if (Messenger.eventTable.ContainsKey("LetterStopped")) Messenger.RemoveListener("LetterStopped", OnLetterStopped);
        if (Messenger.eventTable.ContainsKey("StopGame")) Messenger.RemoveListener<string>("StopGame", OnStopGame);
        if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.CloseUIView")) Messenger.RemoveListener<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", OnCloseUIView);
        if (Messenger.eventTable.ContainsKey(EscapeBtnProcessor.escapeTriggeredMsg)) Messenger.RemoveListener(EscapeBtnProcessor.escapeTriggeredMsg, OnEscapeTriggeredMsg);
    }
    #endregion
}
