/*
 * A touch on a letter, unless a lock blocks it, locks the start screen, stores letterIndex and
 * turns off voice prompts. WaitForPers then waits for the letter's ACT_ object to end before
 * loading the game.
 */
using System.Collections;
using UnityEngine;
using Beldero.Moonga;


public class TouchOnLetter : ButtonWidget
{
	public int letterIndex;

	protected override bool DoBreakTouch()
	{
		return ReactToScrollDrag.NoTouch || StartScreenController.lockTouch
			|| LA_UIEventProxyState.AnyOfAllLocks;
	}

	private IEnumerator WaitForPers()
	{
        var scen = GameObject.Find("ACT_" + letterIndex);
        
        if (scen == null)
        {
            ScenarioUtilsProxy.FadeAllSounds(0.2f, 0);
      		var persPrefabInGrid = gameObject.GetComponentInChildren<PersParamsInGrid>(true);
        
		    if (persPrefabInGrid != null)
			{
				scen = Instantiate(persPrefabInGrid.gameObject);
				scen.SetActive(true);
			}

        }
        
		// Polls every 0.1 s until the object is destroyed or inactive; if none was found or made,
		// the game loads at once.
		while (scen && scen.activeInHierarchy)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		GameplayAnalytics.TouchOnLetter(letterIndex, false);
		
		GameScreensSwitcher.LoadGame();
	}

	protected override void DoTouch()
	{
		StartScreenController.LockStartScreen(true);
		GameProgress.SetCurrentLetterIndex(letterIndex);
		MainVoiceController.Instance.Enable(false);

		ScreenDimmer.DisableDimming();
		EscapeBtnProcessor.Enable(false);

		StartCoroutine("WaitForPers");
	}
}
