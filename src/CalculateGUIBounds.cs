/*
 * Fits background boards to menu content each time the component is enabled. Each board is centred
 * on the rendered bounds of its menu object, either the whole group minus the ignored objects or
 * the single renderer, and scaled to cover those bounds plus padding. After each board entry, the
 * optional bottom board is stretched across the camera's unsafe bottom zone when IPhoneXExtension
 * reports that device. It is destroyed otherwise, or when no GUI camera is set. With no board
 * entries, the bottom board is never touched.
 */
using UnityEngine;


public class CalculateGUIBounds : MonoBehaviour
{
    [SerializeField]
    public BoardData[] boards;
    public GameObject iPhoneXBoard;
    public Camera guiCamera;

    [System.Serializable]
    public class BoardData
    {
        public GameObject board;
        public GameObject menuPObj;
        public GameObject[] menuObjsToIgnore;
        public Vector2 extraSize;
		public bool includeChildren = true;
    }

    void SetPositionAndScale(BoardData boardData)
    {
        if (boardData.board != null && boardData.menuPObj != null)
        {
            Bounds bounds;
			if (boardData.includeChildren) {
				bounds = SafeCompHandler.GetBoundsOfObjectGroupInWorldSpace (boardData.menuPObj, boardData.menuObjsToIgnore);
			} else {
				bounds = SafeCompHandler.GetRendBounds (boardData.menuPObj);
			}

            var boardPosition = boardData.board.transform.position;
            // Only x and y move to the bounds centre, and z is kept; bounds from -2 to 4 on x give
            // x = 1.
            boardPosition.x = (bounds.min.x + bounds.max.x) * 0.5f;
            boardPosition.y = (bounds.min.y + bounds.max.y) * 0.5f;
            boardData.board.transform.position = boardPosition;


            var extraSize = Vector2.zero;
            // The padding is given in the menu object's local units, so it is multiplied by that
            // object's own localScale, not by its world scale.
            extraSize.x = boardData.extraSize.x * boardData.menuPObj.transform.localScale.x; 
            extraSize.y = boardData.extraSize.y * boardData.menuPObj.transform.localScale.y;

            var boardScale = boardData.board.transform.localScale;
            var boardSize = SafeCompHandler.GetRendSize(boardData.board);
            // The new scale is the target size divided by the board's current rendered size;
            // bounds 4 wide plus padding 1 on a board 2 wide gives scale x 2.5.
            boardScale.x = (bounds.size.x + extraSize.x) / boardSize.x;
            boardScale.y = (bounds.size.y + extraSize.y) / boardSize.y;
            boardData.board.transform.localScale = boardScale;
        }
        // This block runs on every call, even when the board entry above was skipped for a missing
        // board or menu object.
        if (!iPhoneXBoard)
            return;

        if (!guiCamera)
        {
            Destroy(iPhoneXBoard);
            return;
        }

        if (IPhoneXExtension.isPhoneX)
        {
            var pos = iPhoneXBoard.transform.position;
            pos.x = guiCamera.transform.position.x;
            // The camera's bottom edge is camera y minus orthographicSize, and half the zone
            // height is added so the board sits centred in the zone; camera y 0, size 5 and zone 1
            // give y = -4.5.
            pos.y = guiCamera.transform.position.y - guiCamera.orthographicSize + 0.5f * IPhoneXExtension.GetUnsafeBottomZoneHeight(guiCamera.orthographicSize);
            iPhoneXBoard.transform.position = pos;

            var newScale = iPhoneXBoard.transform.localScale;
            var boardSize = SafeCompHandler.GetRendSize(iPhoneXBoard);
            // The full view width is 2 × orthographicSize × aspect; size 5 and aspect 0.5 make the
            // board 5 units wide.
            newScale.x = 2f * guiCamera.orthographicSize * guiCamera.aspect / boardSize.x;
            newScale.y = IPhoneXExtension.GetUnsafeBottomZoneHeight(guiCamera.orthographicSize) / boardSize.y;
            iPhoneXBoard.transform.localScale = newScale;
        }
        else
        {
            Destroy(iPhoneXBoard);
        }
    }

    void UpdateBounds()
    {
        if (boards != null && boards.Length > 0)
        {
            foreach (var boardData in boards)
            {
                SetPositionAndScale(boardData);
            }
        }
    }

    void OnEnable()
    {
        UpdateBounds();
    }
}
