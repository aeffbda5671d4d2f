// Scene 1's remote data and cross-promotion objects as a Unity scene would hold them: objects and field wiring only.
using RENNOVIA.Services.CrossPromotion;
using RENNOVIA.Services.DynamicLinks;
using UnityEngine;

public static class RemoteData {
	const int GridColumns = 8;
	const int GridPositions = 40;

	/// <summary>
	/// The services that follow the remote settings: the sister-app links, the cross-promo state and
	/// manager. Each scene holds them, so that they listen from the first scene on; they are kept
	/// across loads, and a later scene's copies give way to them.
	/// </summary>
	public static void Services() {
		new GameObject("AppLinks", typeof(AppsIdentifiersContoller));
		new GameObject("CrossPromoState", typeof(CrossPromoStateController));
		new GameObject("CrossPromo", typeof(CrossManager));
	}

	/// <summary>
	/// The app data loader, the services, and the start screen's promo slots: one per grid position,
	/// over the grid's cells.
	/// </summary>
	public static void Build(StartScreenController startScreen, Transform parent) {
		new GameObject("AppDataLoader", typeof(RunAppDataLoader));
		Services();

		var slots = new GameObject("PromoSlots").transform;
		slots.SetParent(parent, false);
		startScreen.promoSlots = new Transform[GridPositions];
		for (int i = 0; i < GridPositions; i++) {
			var slot = new GameObject("PromoSlot" + (i + 1)).transform;
			slot.SetParent(slots, false);
			slot.localPosition = GridPosition(i) + new Vector3(0, 0, -0.5f);
			startScreen.promoSlots[i] = slot;
		}
	}

	/// <summary>The grid's positions row by row: index 0 is position 1.</summary>
	public static Vector3 GridPosition(int index) {
		return new Vector3(-4.9f + 1.4f * (index % GridColumns), 3.2f - 1.4f * (index / GridColumns), 0);
	}
}
