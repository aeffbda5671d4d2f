/*
 * Listens for the UI close message and, for the review view only, has RateUIViewDLCControl write
 * prefs to file. When the app resumes from pause after the user has been recorded as having rated,
 * it plays a click and triggers DoTouch on a CloseUIView component on the same object.
 */
using UnityEngine;

public class RateUIViewCloser : MonoBehaviour
{
    public bool log;

    void OnCloseUIView( MageAppUIViewMode mode ) {
        if( mode != MageAppUIViewMode.ReviewView ) return;

        RateUIViewDLCControl.OnCloseRateUIView();
    }

    void Awake() {
        Messenger.AddListener<MageAppUIViewMode>( "MageAppUIViewEvent.CloseUIView", OnCloseUIView );
    }

    void OnApplicationPause( bool pauseStatus ) {
        if (log && Debug.isDebugBuild) Debug.Log("Call OnApplicationPause(pauseStatus = " + pauseStatus + ") at " + Time.time);
        if (log && Debug.isDebugBuild) Debug.Log("OnApplicationPause(): RateUIViewDLCControl.UserHasRatedThisApp = " + RateUIViewDLCControl.UserHasRatedThisApp + " at " + Time.time);
        
        if (RateUIViewDLCControl.UserHasRatedThisApp) {
            
            // Only the resume side, where pauseStatus is false, acts; pausing does nothing here.
            if (!pauseStatus) {
                
                if (log && Debug.isDebugBuild) Debug.Log("OnApplicationPause(): Try to invoke touch  at " + Time.time);
                
                CloseUIView touchComp = GetComponent<CloseUIView>();
                
                if (touchComp != null) {
                    
                    if (log && Debug.isDebugBuild) Debug.Log("OnApplicationPause(): Invoke touch  at " + Time.time);
                    
                    MgAudioHelper.Click();
                    // DoTouch is reached by name through MonoBehaviour.Invoke with zero delay
                    // rather than by a direct call.
                    touchComp.Invoke("DoTouch", 0f);
                }
            }
        }
    }

    void OnDestroy() {
        // Removal is guarded by a check that the message is still registered in Messenger's table.
        if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.CloseUIView")) {
            Messenger.RemoveListener<MageAppUIViewMode>( "MageAppUIViewEvent.CloseUIView", OnCloseUIView );
        }
    }
}
