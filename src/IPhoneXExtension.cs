using UnityEngine;

/// <summary>
/// The iPhone X family: screens of 19.5:9 whose bottom edge holds the home indicator, a strip the
/// game keeps free of controls. The device is recognised by its screen's aspect.
/// </summary>
public static class IPhoneXExtension {
	// The iPhone X screen in points, landscape: 812 x 375; the home indicator takes 21 points at
	// the bottom (Apple's safe area insets).
	const float _SCREEN_LONG_SIDE = 812f;
	const float _SCREEN_SHORT_SIDE = 375f;
	const float _BOTTOM_INSET = 21f;
	// Pixel sizes round the aspect a little (2436 x 1125, 1792 x 828, 2688 x 1242).
	const float _ASPECT_TOLERANCE = 0.01f;

	/// <summary>
	/// True when the screen's long side over its short side is the iPhone X aspect, in either
	/// orientation.
	/// </summary>
	public static bool isPhoneX {
		get {
			float longSide = Mathf.Max(Screen.width, Screen.height);
			float shortSide = Mathf.Min(Screen.width, Screen.height);
			if (shortSide <= 0) {
				return false;
			}
			return Mathf.Abs(longSide / shortSide - _SCREEN_LONG_SIDE / _SCREEN_SHORT_SIDE) < _ASPECT_TOLERANCE;
		}
	}

	/// <summary>
	/// Height, in world units of an orthographic camera of this size, of the bottom strip the home
	/// indicator covers in landscape; 0 on other devices. The view is 2 × orthographicSize high.
	/// </summary>
	public static float GetUnsafeBottomZoneHeight(float orthographicSize) {
		if (!isPhoneX) {
			return 0f;
		}
		return 2f * orthographicSize * _BOTTOM_INSET / _SCREEN_SHORT_SIDE;
	}
}
