/*
 * Closes a UI view by calling DoTouch on a CloseUIView on the same object after a click sound.
 * With autoInvokeAfterPG set, it also does this by itself when the "mg_pgSuccess" or "mg_pgReject"
 * message arrives. Awake, the handler and OnDestroy all read the flag, so it must keep its value
 * from Awake on for the listeners to be removed.
 */
using UnityEngine;

public class InvokeCloseUIView : MonoBehaviour {
    public bool autoInvokeAfterPG;

	/// <summary>
	/// Does nothing without a CloseUIView; Invoke finds DoTouch by name, so that method need not be
	/// public.
	/// </summary>
	public void Run() {
		CloseUIView closeView = GetComponent<CloseUIView>();
		if (closeView != null) {
			MgAudioHelper.Click(1f, null);
			closeView.Invoke("DoTouch", 0f);
		}
	}

    void OnPgSuccessOrReject()
    {
        if (!autoInvokeAfterPG)
        {
            return;
        }

        Run();
    }

    void Awake()
    {
        if (!autoInvokeAfterPG)
        {
            return;
        }

        Messenger.AddListener("mg_pgSuccess", OnPgSuccessOrReject);
        Messenger.AddListener("mg_pgReject", OnPgSuccessOrReject);
    }

    void OnDestroy()
    {
        if (!autoInvokeAfterPG)
        {
            return;
        }

        // Removal is tried only while Messenger's event table still holds each key.
        if (Messenger.eventTable.ContainsKey("mg_pgSuccess"))
			Messenger.RemoveListener("mg_pgSuccess", OnPgSuccessOrReject);

        if (Messenger.eventTable.ContainsKey("mg_pgReject"))
			Messenger.RemoveListener("mg_pgReject", OnPgSuccessOrReject);
    }
}
