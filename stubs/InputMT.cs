// Stand-in for the InputMT multi-touch input manager: the host delivers taps itself (OnMouseDownMT), so the manager only has to exist.
using UnityEngine;

/// <summary>
/// Found or created through MonoBehaviourSingleton&lt;InputMT&gt;.Instance.
/// </summary>
public class InputMT : MonoBehaviour {
}
