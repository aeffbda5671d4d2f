/*
 * Fits the main orthographic camera so that the rectangle RectSize around CamPos fills the screen
 * area left free by up to four board objects. Each enabled LateUpdate, CalcBoardSize measures what
 * share of each edge of the GUI camera's view the boards' renderer bounds cover. CalcCamSize then
 * sizes the camera for the free area and shifts it toward that area's centre.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Caltavel_SuperCamera : MonoBehaviour
{
	public Vector2 RectSize;
	public Vector3 CamPos;
	public Camera GUICamera;

	public GameObject _UpBoard;
	public GameObject _DownBoard;
	public GameObject _RightBoard;
	public GameObject _LeftBoard;

	public bool enable;

	private Camera mc;
	private float aspectKey;
	private float aspectCam;
	private float aspectCamBoard;

	private Vector2 CenterLuft;
	private Vector2 BoardSum;
	private float UpBoard;
	private float DownBoard;
	private float RightBoard;
	private float LeftBoard;

	private Vector3 gui1;
	private Vector3 gui2;
	private Vector3 gui3;
	private Vector3 gui4;

	void Start()
	{
		mc = Camera.main;
	}
	
	void LateUpdate( )
    {
		if (!enable) return;
		CalcBoardSize();
		// The camera is reset to CamPos before CalcCamSize because that method subtracts the
		// centring offset from the current position; without the reset the shift would pile up
		// every frame.
		mc.transform.position = CamPos;
		CalcCamSize( );
		OnGUI();
	}

	void OnGUI()
    {
		Debug.DrawLine(gui1, gui2, Color.red);
		Debug.DrawLine(gui2, gui3, Color.red);
		Debug.DrawLine(gui3, gui4, Color.red);
		Debug.DrawLine(gui4, gui1, Color.red);
	}

	void CalcBoardSize()
	{
		if (GUICamera == null) return;

		Vector3 pos = GUICamera.transform.position;
		float asp = GUICamera.aspect;
		float ortsize = GUICamera.orthographicSize;
		float h2w = ortsize * asp;

		if (_UpBoard != null)
		{
			var bounds = getBounds(_UpBoard.transform);
			// Share of the view height covered from the top: with ortsize 5, camera y 0 and the
			// board's lowest point at 3, the value is (5 - 3) / 5 / 2 = 0.2. Zero-size bounds (no
			// renderers) or a board lying above the view give 0.
			if (bounds.size != Vector3.zero && bounds.min.y <= pos.y + ortsize)
				UpBoard = (pos.y + ortsize - bounds.min.y) / ortsize / 2;
			else UpBoard = 0;
		}
		if (_DownBoard != null)
		{
			var bounds = getBounds(_DownBoard.transform);
			if (bounds.size != Vector3.zero && bounds.max.y >= pos.y - ortsize)
				DownBoard = (bounds.max.y - pos.y + ortsize) / ortsize / 2;
			else DownBoard = 0;
		}
		if (_RightBoard != null)
		{
			var bounds = getBounds(_RightBoard.transform);
			if (bounds.size != Vector3.zero && bounds.min.x <= pos.x + h2w)
				RightBoard = (pos.x + h2w - bounds.min.x) / h2w / 2;
			else RightBoard = 0;
		}
		if (_LeftBoard != null)
		{
			var bounds = getBounds(_LeftBoard.transform);
			if (bounds.size != Vector3.zero && bounds.max.x >= pos.x - h2w)
				LeftBoard = (bounds.max.x - pos.x + h2w) / h2w / 2;
			else LeftBoard = 0;
		}

		CenterLuft = Vector2.left*(RightBoard - LeftBoard)/2
			+ Vector2.down*(UpBoard - DownBoard)/2;

		BoardSum =  Vector2.right*(RightBoard + LeftBoard)
				  	+ Vector2.up*(UpBoard + DownBoard);
	}

	void CalcCamSize( )
    {
		if (RectSize.x <= 0 || RectSize.y <= 0) return;
		
		aspectCam = mc.aspect;
		aspectKey = RectSize.x / RectSize.y;

		if (BoardSum.x >= 0 && BoardSum.x <= 1 && BoardSum.y >= 0 && BoardSum.y <= 1)
		{
			aspectCamBoard = aspectCam * (1 - BoardSum.x) / (1 - BoardSum.y);
		}
		else aspectCamBoard = aspectCam;

		// A rectangle narrower than the free area is fitted by height, any other by width. E.g.
		// RectSize (10, 5), aspect 2 and no boards: 2 is not below 2, so size = 10 / 2 / 2 = 2.5,
		// which shows exactly 10 by 5 units.
		if (aspectKey < aspectCamBoard)
        {
			mc.orthographicSize = RectSize.y / 2 / (1 - BoardSum.y);
		}
		else
        {
			mc.orthographicSize = RectSize.x / aspectCam / 2 / (1 - BoardSum.x);
		}

		// The camera moves by the offset times the full view size. With CenterLuft.x of -0.1 on a
		// view 10 wide, it moves 1 unit right, which puts the rectangle in the middle of the free
		// area.
		mc.transform.position -= new Vector3(
			CenterLuft.x*mc.orthographicSize*mc.aspect,
			CenterLuft.y*mc.orthographicSize,0)*2;

		gui1 = CamPos + (Vector3)RectSize / 2;
		gui2 = CamPos - (Vector3.up * RectSize.y) / 2 + (Vector3.right * RectSize.x) / 2;
		gui3 = CamPos - (Vector3)RectSize / 2;
		gui4 = CamPos + (Vector3.up * RectSize.y) / 2 - (Vector3.right * RectSize.x) / 2;
	}

	public static Bounds getBounds(Transform t)
	{
		Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
		Bounds bounds = renderers.Length > 0 ? renderers[0].bounds : new Bounds(t.position, Vector3.zero);
		if (renderers.Length < 1) return bounds;
		foreach (Renderer r in renderers) bounds = add(bounds, r.bounds);
		return bounds;
	}
	
	public static Bounds add(Bounds b1, Bounds b2)
	{
		Vector3 min = new Vector3(Mathf.Min(b1.min.x, b2.min.x), Mathf.Min(b1.min.y, b2.min.y), Mathf.Min(b1.min.z, b2.min.z));
		Vector3 max = new Vector3(Mathf.Max(b1.max.x, b2.max.x), Mathf.Max(b1.max.y, b2.max.y), Mathf.Max(b1.max.z, b2.max.z));
		return new Bounds((max + min) / 2, max - min);
	}
}
