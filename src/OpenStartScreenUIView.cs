using FullInspector;
using UnityEngine;
public class OpenStartScreenUIView : OpenUIView {

    #region Properties

    [InspectorCategory("Action")]
    public bool listenToLockTouch = true;

    #endregion

    #region Implementation

    /// <summary>
    /// Touches are ignored while the base view blocks them, the start screen locks touch (when
    /// listenToLockTouch is set), or a scroll drag is in progress.
    /// </summary>
    protected override bool DoBreakTouch()
    {
        return base.DoBreakTouch() || (listenToLockTouch && StartScreenController.lockTouch) || ReactToScrollDrag.NoTouch;
    }

    #endregion
}
