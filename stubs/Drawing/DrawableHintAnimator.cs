// Stand-in for the painting engine's DrawableHintAnimator: the component that plays a drawing hint (the hand, the blue trace) by showing and hiding its object's mesh. Nothing here calls into it.
using UnityEngine;

public class DrawableHintAnimator : MonoBehaviour {
}
