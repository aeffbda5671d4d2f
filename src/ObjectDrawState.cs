/*
 * Tells whether any ContourDrawable found by WalkHierarchy under parentObj has a user painting.
 * Each drawable can first be made to load its painting.
 */
using Beldero.Utils;
using UnityEngine;

public static class ObjectDrawState {

	public static bool UserPaintingExists(GameObject parentObj, bool forcePaintingLoad = false ) {
		if (parentObj == null) return false;
		int loaded_count = 0;

		// The walk visits every drawable with no early exit, so a forced load reaches all of them.
		parentObj.transform.WalkHierarchy<ContourDrawable>((drawable)=> {
			if (forcePaintingLoad) drawable.ForceLoadUserPainting();

			if (drawable.UserPaintingExists) {
				++loaded_count;
			}
		});
		return !(loaded_count == 0);
	}
}
