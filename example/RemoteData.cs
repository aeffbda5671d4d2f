// Scene 1's remote data and cross-promotion objects as a Unity scene would hold them: objects and field wiring only.
using RENNOVIA.Services.CrossPromotion;
using RENNOVIA.Services.DynamicLinks;
using UnityEngine;

public static class RemoteData {
	const int GridColumns = 8;
	const int GridPositions = 40;

	/// <summary>
	/// The app data loader, the sister-app links, the cross-promo state and manager, and the start
	/// screen's promo slots: one per grid position, laid out row by row over the grid.
	/// </summary>
	public static void Build(StartScreenController startScreen, Transform grid) {
		new GameObject("AppDataLoader", typeof(RunAppDataLoader));
		new GameObject("AppLinks", typeof(AppsIdentifiersContoller));
		new GameObject("CrossPromoState", typeof(CrossPromoStateController));
		new GameObject("CrossPromo", typeof(CrossManager));

		var slots = new GameObject("PromoSlots").transform;
		slots.SetParent(grid, false);
		startScreen.promoSlots = new Transform[GridPositions];
		for (int i = 0; i < GridPositions; i++) {
			var slot = new GameObject("PromoSlot" + (i + 1)).transform;
			slot.SetParent(slots, false);
			slot.localPosition = new Vector3(-4.9f + 1.4f * (i % GridColumns), 3.2f - 1.4f * (i / GridColumns), -0.5f);
			startScreen.promoSlots[i] = slot;
		}
	}
}
