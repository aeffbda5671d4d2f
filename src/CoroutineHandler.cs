/*
 * Builds Unity coroutines that delay or repeat a callback: waiting a number of frames, a span of
 * scaled time, until end of frame, or until Resources.UnloadUnusedAssets finishes. The caller
 * passes the returned IEnumerator to StartCoroutine. Each coroutine runs synchronously up to its
 * first yield, so a zero or negative count or time runs the final action on the starting call.
 * Overloads that take a WaitController read its flags at every step, so the caller can pause or
 * cancel from outside by keeping a reference to the same instance.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineHandler {
    /// <summary>
    /// The caller and the coroutine share this by reference. Pause freezes the countdown, but the
    /// coroutine keeps yielding each step. Cancel ends the coroutine without running the final
    /// action.
    /// </summary>
    public class WaitController
    {
        public bool cancel = false;
        public bool pause = false;
    }

    // Wait For A Number Of Frames
    public static IEnumerator WaitForANumberOfFrames(int numberOfFrames, System.Action thingToDo, WaitController controller)
    {
        // Example: with 2 frames, the count drops on the starting call and again on the next
        // frame, and the action runs on the frame after that. Cancel is checked after the
        // decrement, so it is only seen while the loop is still running.
        while (numberOfFrames > 0)
        {
            if (!controller.pause) numberOfFrames--;
            if (controller.cancel) yield break;
            yield return null;
        }
        thingToDo();
    }

        // Wait For A Number Of Frames
        public static IEnumerator WaitForANumberOfFrames(int numberOfFrames, System.Action thingToDo)
        {
            while (numberOfFrames > 0)
            {
                numberOfFrames--;
                yield return null;
            }
            thingToDo();
        }

    // Wait For A Period Of Time
    public static IEnumerator WaitForAPeriodOfTime(float timeToWait, System.Action thingToDo, WaitController controller)
    {
        while (timeToWait > 0)
        {
            if (!controller.pause) timeToWait -= Time.deltaTime;
            if (controller.cancel) yield break;
            yield return null;
        }
        thingToDo();
    }

        // Wait For A Period Of Time
        public static IEnumerator WaitForAPeriodOfTime(float timeToWait, System.Action thingToDo)
        {
            while (timeToWait > 0)
            {
                timeToWait -= Time.deltaTime;
                yield return null;
            }
            thingToDo();
        }


	// Wait For The End Of The Frame & Do Something
	public static IEnumerator WaitForTheEndOfFrame(System.Action thingToDo)
	{
		yield return new WaitForEndOfFrame();
		thingToDo();
	}


	// Do Smth Every FIXED Frame
	public static IEnumerator DoSmthEveryFixedFrame(float timeToWait, System.Action thingToDoWhile, System.Action thingToDoAfter, WaitController controller)
	{
		while (timeToWait > 0)
		{
			if (!controller.pause) 
			{
				// Paused steps still wait for each physics step, but they neither count down nor
				// call thingToDoWhile.
				timeToWait -= Time.fixedDeltaTime;
				thingToDoWhile();
			}
			if (controller.cancel) yield break;
			yield return new WaitForFixedUpdate();
		}
		thingToDoAfter();
	}

	// Do Smth Every Frame
	public static IEnumerator DoSmthEveryFrame(float timeToWait, System.Action thingToDoWhile)
	{
		while (timeToWait > 0)
		{
			timeToWait -= Time.deltaTime;
			thingToDoWhile();
			yield return null;
		}
	}

		// Do Smth Every Frame
		public static IEnumerator DoSmthEveryFrame(float timeToWait, System.Action thingToDoWhile, System.Action thingToDoAfter)
		{
			while (timeToWait > 0)
			{
				timeToWait -= Time.deltaTime;
				thingToDoWhile();
				yield return null;
			}
			thingToDoAfter();
		}

	// Unused Assets Unloader
	public static IEnumerator UnusedAssetsUnloader (System.Action thingToDoAfter)
	{
		AsyncOperation unloadAsyncOperation = Resources.UnloadUnusedAssets();
		while (!unloadAsyncOperation.isDone)
		{
			yield return null;
		}
		thingToDoAfter();
	}

		// Unused Assets Unloader
		public static IEnumerator UnusedAssetsUnloader (int numberOfFrames, System.Action thingToDoAfter)
		{
			while (numberOfFrames > 0)
			{
				numberOfFrames--;
				yield return null;
			}
			AsyncOperation unloadAsyncOperation = Resources.UnloadUnusedAssets();
			while (!unloadAsyncOperation.isDone)
			{
				yield return null;
			}
			thingToDoAfter();
		}

}
