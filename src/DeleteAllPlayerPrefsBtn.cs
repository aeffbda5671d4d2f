/*
 * Draws an IMGUI button, a sixth of the screen width by a fifth of its height, that erases all
 * PlayerPrefs.
 */
using UnityEngine;

public class DeleteAllPlayerPrefsBtn : MonoBehaviour
{

    private void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width / 6f, Screen.height / 5f, Screen.width / 6f, Screen.height / 5f), "DELETE ALL PREFS"))
            PlayerPrefs.DeleteAll();
    }
}
