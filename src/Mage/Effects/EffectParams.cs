namespace Mage.Effects {
	/// <summary>
	/// Default parameters of the screen fading effect (AppSettings.effect.fading).
	/// </summary>
	[System.Serializable]
	public class FadingParams {
	}

	/// <summary>
	/// Default parameters of a dimmed back screen (parental gate, cross-promotion banner).
	/// </summary>
	[System.Serializable]
	public class BackScreenParams {
	}
}
