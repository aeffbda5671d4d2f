/*
 * Triggers a purchase by itself once the purchase screen says its commands can run. If the product
 * is still locked, it sends its action once when allowed and asks the screen to close one second
 * after a matching completion. An already unlocked product gets a close request after three
 * seconds instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPUIAutoPurchase : MonoBehaviour
{
    public IAPAction action = IAPAction.Purchase;
    public string productId = string.Empty;
    bool __doPurchase = false;
    bool _doClose = false;
    bool _productLocked = true;
    /// <summary>
    /// Once GetUnlock reports true the cached value becomes false, and InAppProducts is not asked
    /// again.
    /// </summary>
    protected bool productLocked { get { if (_productLocked) _productLocked = !InAppProducts.instance.GetUnlock(productId); return _productLocked; } }
    protected void OnCommandCanExecute(List<IAPAction> actions, bool aCanExecute)
    {
        // Both flags make the component one-shot: one command sent, one close requested.
        if (__doPurchase || _doClose) return;
        if (aCanExecute && actions.Contains(action))
        {
            __doPurchase = true;
            Messenger.Broadcast("mg_iapUICommand", action, productId);
        }
    }

    void OnPurchaseComplete(string a_productId, bool success)
    {
        if (_doClose) return;
        // The close is requested after success and failure alike, but only for this component's
        // own product.
        if (productId != a_productId) return;
        _doClose = true;
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(1f, () => { Messenger.Broadcast("mg_iapUICommand", IAPAction.Close, string.Empty); }));
    }
    void Awake()
    {
        // Any other action is replaced: PurchaseAll when productId is empty, otherwise Purchase.
        if (action != IAPAction.Purchase && action != IAPAction.PurchaseAll) action = string.IsNullOrEmpty(productId) ? IAPAction.PurchaseAll : IAPAction.Purchase;
        if (productLocked)
        {
            Messenger.AddListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
            Messenger.AddListener<string, bool>("mg_iapUIPurchaseComplete", OnPurchaseComplete);
        }
        else
        {
            _doClose = true;
            StartCoroutine(MgCoroutineHelper.WaitThenCallback(3f, () => { Messenger.Broadcast("mg_iapUICommand", IAPAction.Close, string.Empty); }));
        }
    }
    void OnDestroy()
    {
        // Each listener is removed only when its table entry exists and is non-null.
        if (Messenger.eventTable.ContainsKey("mg_iapUICmdCanExecute") && Messenger.eventTable["mg_iapUICmdCanExecute"] != null)
            Messenger.RemoveListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
        if (Messenger.eventTable.ContainsKey("mg_iapUIPurchaseComplete") && Messenger.eventTable["mg_iapUIPurchaseComplete"] != null)
            Messenger.RemoveListener<string, bool>("mg_iapUIPurchaseComplete", OnPurchaseComplete);
    }
}
