/*
 * Calculate finds the free rectangle, in the GUI camera's world space, between a letter seen by
 * letterCamera and the pencils board. The left and top edges come from the letter's upper-right
 * corner and the bottom from its lowest point, each widened by the expand values. The right edge
 * comes from the board's left edge.
 */
using UnityEngine;


public class GetFreeSpaceNextToLetter : MonoBehaviour 
{
	public Camera letterCamera;
	public float expandToTheLeft;
	public float expandToTheRight;
	public float expandToTheTop;
	public float expandToTheBottom;
	public Camera guiCamera;
	public Renderer guiPensilsBoardRend;

	Rect _areaRectContainer;

	public Rect AreaRect
	{
		get
		{
			return _areaRectContainer;
		}
	}

	public void Calculate(GameObject letterObj)
	{
		float rightLocalPosOfGUIBoard = guiPensilsBoardRend.bounds.min.x + 
			expandToTheRight * guiPensilsBoardRend.transform.localScale.x;

		var letterBoundsInLetterCam = SafeCompHandler.GetRendBounds(letterObj);

		var expandedMaxVert = letterBoundsInLetterCam.max;
		expandedMaxVert.x -= expandToTheLeft;
		expandedMaxVert.y += expandToTheTop;
		// Points pass between cameras by screen share: the letter camera's viewport position is
		// read back as a GUI-camera world point.
		var expandedMaxVertInGuiCam = guiCamera.ViewportToWorldPoint(
			letterCamera.WorldToViewportPoint(expandedMaxVert));

		var minVert = letterBoundsInLetterCam.min;
		minVert.y -= expandToTheBottom;
		var minVertInGuiCam = guiCamera.ViewportToWorldPoint(
			letterCamera.WorldToViewportPoint(minVert));

		var x1 = expandedMaxVertInGuiCam.x;
		var y1 = expandedMaxVertInGuiCam.y;
		var y2 = minVertInGuiCam.y;

		_areaRectContainer = new Rect(x1, y2, rightLocalPosOfGUIBoard - x1, y1 - y2);
	}
}
