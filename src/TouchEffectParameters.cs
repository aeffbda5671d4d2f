/// <summary>
/// Parameters of the effect a button plays when touched.
/// </summary>
[System.Serializable]
public class TouchEffectParameters {
}
