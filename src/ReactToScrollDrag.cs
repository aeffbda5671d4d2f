/// <summary>
/// Set while the letter grid is being scrolled, so that a drag is not taken for a tap.
/// </summary>
public static class ReactToScrollDrag {
	public static bool NoTouch;
}
