/*
 * Button widget that sends IAP commands to the purchase screen through Messenger.
 * mg_iapUICmdCanExecute broadcasts decide whether it can be pressed. A PurchasePick button removes
 * itself once its product is unlocked, either at wake or after an idle restore. On touch it either
 * opens the full-version store page or broadcasts mg_iapUICommand, optionally behind a parental
 * gate, and the inspector attributes show only the fields that fit the chosen action.
 */
using System.Collections.Generic;
using UnityEngine;
using FullInspector;

public class IAPUICommandButton : ButtonWidget
{
	[SerializeField][InspectorHidePrimary] string _iosProductId;
	[SerializeField] [InspectorHidePrimary] string _googleProductId;
    [SerializeField] [InspectorHidePrimary] string _amazonProductId;
    [InspectorCategory("IAP"), InspectorComment(CommentType.Info, "Если true, то productId одинаковый для ВСЕХ платформ!"), InspectorShowIf("isPurchasePick"), InspectorOrder(1)]
    public bool uniProductId = true;
    [InspectorCategory("IAP"), InspectorShowIf("isProductId"), InspectorOrder(2)]
    public string productId = string.Empty;
    /// <summary>
    /// With uniProductId false, this reads and writes the Google field; otherwise it uses
    /// productId.
    /// </summary>
    [InspectorCategory("IAP"), InspectorShowIf("isSmartProductId"), InspectorOrder(2.1), ShowInInspector]
    public string smartProductId { get { return !uniProductId ? _googleProductId : productId; } set { if (!uniProductId) _googleProductId = value; else productId = value; } }

    [InspectorCategory("IAP"), InspectorOrder(0), InspectorMargin(16), InspectorHeader("Параметры IAP:")]
    public IAPAction action;

    [InspectorCategory("IAP"), InspectorShowIf("isPurchasePick"), InspectorOrder(3)]
    public bool checkIdleUnlockProduct = false;

    [InspectorCategory("IAP"), InspectorShowIf("isAllowHookEsc"), InspectorTooltip("Если true то обрабатывает Esc"), InspectorOrder(4)]
    public bool hookEsc = false;

    [InspectorCategory("IAP"), InspectorMargin(16), InspectorOrder(5), InspectorTooltip("Если false то позволяет блокировать обработку Touch через AppState.instance.lockWidgets")]
    public bool ignoreLockWidgets;
    //
    //  check for product locked or not
    //
    bool __unlockProduct;
    bool isPurchasePick { get { return action == IAPAction.PurchasePick; } }
	bool isProductId { get { return action == IAPAction.PurchasePick && uniProductId; } }
	bool isSmartProductId { get { return action == IAPAction.PurchasePick && !uniProductId; } }
    bool isAllowHookEsc { get { if (action == IAPAction.Close) return true; else return false; } }

    /// <summary>
    /// An unlocked product deactivates and destroys the button; the flag stops repeat checks once
    /// it is true.
    /// </summary>
    protected void DoCheckUnlockProduct()
    {
        if (__unlockProduct) return;
        __unlockProduct = InAppProducts.instance.GetUnlock(smartProductId);
        if (__unlockProduct && gameObject != null) { gameObject.SetActive(false); Destroy(gameObject); }
    }

    //
    //  Callback(s)
    //
    protected virtual void OnCommandCanExecute(List<IAPAction> actions, bool aCanExecute)
    {
        // Only broadcasts that list this button's action change whether it can execute.
        if (actions.Contains(action)) widgetSettings.canExecute = aCanExecute;
    }

    void OnIdleRestored(bool checkProductId, string a_productId, bool didSucceed, string error)
    {
        // Failed restores are ignored. When checkProductId is true, only a matching product id
        // triggers the recheck, and disabled or inactive buttons skip it.
        if (!didSucceed) return;
        if (checkProductId)
        {
            if (smartProductId != a_productId) return;
        }
        if (!enabled || !gameObject.activeSelf) return;
        DoCheckUnlockProduct();
    }

    //
    //  Event method(s)
    //
    protected override bool DoBreakTouch()
    {
        // A button blocks touches while it cannot execute. Buttons other than Close are also
        // blocked by AppState.lockWidgets unless ignoreLockWidgets is set, so Close stays usable
        // while widgets are locked.
        bool iBreak = !widgetSettings.canExecute;
        if (action != IAPAction.Close)
            iBreak |= (!ignoreLockWidgets && GlobalSingletonBehaviour<AppState>.instance.lockWidgets);
        return iBreak;
    }

	protected override void DoTouch()
	{        
        switch (action)
        {
            case IAPAction.Close: Messenger.Broadcast("mg_iapUICommand", action, string.Empty); break;
            // Full version: the store page opens and the screen is asked to close. With a parental
            // gate, both wait for the gate's callback.
            case IAPAction.PurchaseFull:
                if (widgetSettings.parentalGate)
                {
                    GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(p =>
                    {
                        Application.OpenURL(AppSettings.instance.appInfo.GetFullVersionUri());
                        Messenger.Broadcast("mg_iapUICommand", IAPAction.Close, string.Empty);
                    });
                }
                else
                {
                    Application.OpenURL(AppSettings.instance.appInfo.GetFullVersionUri());
                    Messenger.Broadcast("mg_iapUICommand", IAPAction.Close, string.Empty);
                }
                break;
            // All other actions send the action with smartProductId, behind the parental gate if
            // one is set.
            default:
                if (widgetSettings.parentalGate)
                {
                    GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(p =>
                    {
                        Messenger.Broadcast("mg_iapUICommand", action, smartProductId);
                    });
                }
                else Messenger.Broadcast("mg_iapUICommand", action, smartProductId);
                break;
        }
	}

	protected override void DoAwake ()
	{
		base.DoAwake ();
        // A purchase-all button is removed at wake when the bundle is not offered.
        if (action == IAPAction.PurchaseAll && !InAppProducts.instance.CanIapPurchaseAll)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        // A PurchasePick button keeps its executable state; buttons for every other action start
        // disabled until a can-execute broadcast enables them.
        if (action == IAPAction.PurchasePick)
        {
            //смотрим отмечен ли данный продукт на разблокировку
            DoCheckUnlockProduct();
            //разблокируем продукт после idleRestore
            if (checkIdleUnlockProduct) Messenger.AddListener<bool, string, bool, string>("mg_iapIdleRestored", OnIdleRestored);
        }
        else widgetSettings.canExecute = false;
        Messenger.AddListener<List<IAPAction>, bool> ("mg_iapUICmdCanExecute", OnCommandCanExecute);
	}

    protected override void DoDestroy()
    {
        if (Messenger.eventTable.ContainsKey("mg_iapUICmdCanExecute"))
            Messenger.RemoveListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
        // The idle-restore listener is removed under the same conditions it was added.
        if (action == IAPAction.PurchasePick && checkIdleUnlockProduct && Messenger.eventTable.ContainsKey("mg_iapIdleRestored"))
            Messenger.RemoveListener<bool, string, bool, string>("mg_iapIdleRestored", OnIdleRestored);
    }

    void Update()
    {
        // Only a Close button with hookEsc set reacts to Escape. ResetInputAxes consumes the key,
        // and the touch fires only if the button can execute.
        if (action != IAPAction.Close || !hookEsc) return;
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Input.ResetInputAxes();
            if (!widgetSettings.canExecute) return;
            Touch();
        }
    }
}
