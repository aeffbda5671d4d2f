using UnityEngine;

namespace Beldero.Moonga {
	/// <summary>
	/// Marks a grid cell's copy of its character, which plays before the game loads.
	/// </summary>
	public class PersParamsInGrid : MonoBehaviour {
	}
}
