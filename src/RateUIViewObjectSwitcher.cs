/*
 * Once, in Start, activates the object mapped to the current view mode and deactivates the others.
 * Null entries are skipped, and later mode changes are not followed.
 */
using System.Collections.Generic;
using UnityEngine;

public class RateUIViewObjectSwitcher : MonoBehaviour {

    [System.Serializable]
    public class ObjectPairs : FullInspector.BaseObject {
        public Dictionary<RateUIViewDLCControl.ViewMode, GameObject> dictionary;
    }

    public ObjectPairs pairs;

    void Start() {
        if (pairs.dictionary == null) {
            return;
        }
        foreach (var key in pairs.dictionary.Keys) {
            if (pairs.dictionary[key] != null) {
                pairs.dictionary[key].SetActive(key == RateUIViewDLCControl.CurrentViewMode);

            }
        }
    }
}
