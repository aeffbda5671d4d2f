/*
 * Connects Unity Purchasing to the rest of the app through the Messenger event bus and owns the
 * in-app purchase screen. Start registers every id from InAppProducts as a non-consumable product.
 * When OnInitialized arrives, the store controller is stored, each product carrying a receipt is
 * marked bought in InAppProducts, and readiness is broadcast. Screens and buttons reach this class
 * only through message names: requests for product data, opening and closing the purchase view,
 * and actions that route to restore or purchase. Remote settings can replace the product id used
 * for the purchase-all bundle.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;

public class IAPProxyController : GlobalSingletonBehaviour<IAPProxyController>, IStoreListener
{
    /// <summary>
    /// Static, so every instance sees the same store; both are filled together in OnInitialized,
    /// and IsInitialized needs both to be non-null.
    /// </summary>
    static IStoreController m_StoreController;          // The Unity Purchasing system.
    static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Set once a store purchase has started; while true, PurchaseNCP returns without doing
    /// anything. ProcessPurchase, OnPurchaseFailed and ResetState clear it.
    /// </summary>
    bool __purchaseInProcess;
    /// <summary>
    /// Starts true so the first successful initialization copies existing receipts into
    /// InAppProducts; it becomes false only after that copy gets a product list.
    /// </summary>
    bool __requestUpdatePurchase = true;
    /// <summary>
    /// Product the open purchase view belongs to; IAPAction.Purchase uses it in place of the id
    /// sent with the action.
    /// </summary>
    string __activeProductId = string.Empty;
    RemoteSettings.UpdatedEventHandler remoteUpdateHandler;

    static void SetProductBought(string productId) { InAppProducts.instance.UpdateBoughtProduct(productId); }

    //
    //  Get current product collection
    //
    public bool IsInitialized { get { return m_StoreController != null && m_StoreExtensionProvider != null; } }

    /// <summary>
    /// Returns null rather than an empty collection until the store has initialized.
    /// </summary>
    ProductCollection GetAllInitilizedProducts()
    {
        if (!IsInitialized) return null;
        return m_StoreController.products;
    }

    /// <summary>
    /// Collects storeSpecificId values, not the general ids. With onlyBoughtProducts, only products
    /// whose receipt is non-empty are kept: for three products where only one has a receipt, the
    /// list holds one id. It returns null before initialization, so callers must tell null apart
    /// from an empty list.
    /// </summary>
    public List<string> GetAllInitilizedProducts(bool onlyBoughtProducts)
    {
        if (!IsInitialized) return null;
        List<string> result = new List<string>(m_StoreController.products.all.Length);
        foreach (Product p in m_StoreController.products.all)
        {
            if (onlyBoughtProducts)
            {
                if (!string.IsNullOrEmpty(p.receipt))
                    result.Add(p.definition.storeSpecificId);
            }
            else
                result.Add(p.definition.storeSpecificId);
        }
        return result;
    }

    //
    //  Setup InApp purchasing.
    //
    public void Initialize(List<string> purchase, string store_name = null)
    {
        // If we have already connected to Purchasing, ignore the call.
        if (IsInitialized) return;
        
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        if (string.IsNullOrEmpty(store_name))
        {
            // Blank entries are skipped, and each remaining id is registered under its own name
            // only.
            foreach (string p in purchase)
            {
                if (!string.IsNullOrEmpty(p))
                    builder.AddProduct(p, ProductType.NonConsumable);
            }
        }
        else
        {
            // With a store name, each id is also given as that store's own id through IDs.
            foreach (string p in purchase)
            {
                if (!string.IsNullOrEmpty(p))
                    builder.AddProduct(p, ProductType.NonConsumable, new IDs { { p, store_name } });
            }
        }

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    //
    //  IStoreListener implementation
    //
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // After the first receipt sync the flag stays false, so a later OnInitialized does not
        // mark products again.
        if (__requestUpdatePurchase)
        {
            List<string> bought = GetAllInitilizedProducts(true);
            if (bought != null)
            {
                __requestUpdatePurchase = false;
                foreach (string p in bought)
                    SetProductBought(p);
            }
            // The first argument false means "no product filter", so
            // IAPUICommandButton.OnIdleRestored rechecks every subscribed button instead of
            // matching one id.
            if (Messenger.eventTable.ContainsKey("mg_iapIdleRestored"))
                Messenger.Broadcast("mg_iapIdleRestored", false, string.Empty, true, string.Empty);
        }
        // The readiness result goes out here only when a listener entry exists for the message.
        if (Messenger.eventTable.ContainsKey("mg_iapReqProductComplete"))
            Messenger.Broadcast("mg_iapReqProductComplete", IsInitialized);

        Messenger.Broadcast<bool>("mg_iapReqProductComplete", true);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // IsInitialized is still false here unless an earlier initialization had succeeded.
        if (Messenger.eventTable.ContainsKey("mg_iapReqProductComplete")) Messenger.Broadcast("mg_iapReqProductComplete", IsInitialized);
    }

    public void RestoreProducts()
    {
        if (!IsInitialized) return;
        // Restore goes through the Apple extension when one is available. Otherwise the finish
        // handler gets false and returns at once.
        var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
        if (apple != null) apple.RestoreTransactions(OnRestoreProductsFinished);
        else OnRestoreProductsFinished(false);
        // This completion message is sent as soon as the restore request has been issued, before
        // OnRestoreProductsFinished has a result.
        if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
            Messenger.Broadcast("mg_iapActionComplete", IAPAction.Restore, string.Empty, true, "forceFlag");
    }

    void OnRestoreProductsFinished(bool result)
    {
		// A failed restore changes nothing; on success the receipt-bearing products decide what is
		// marked.
		if (!result) return;
        List<string> bought = GetAllInitilizedProducts(true);
        if (bought == null) return;

        //
        //  Есть покупки бандла. Считываем бандл.
        //
        InAppProducts ainp = InAppProducts.instance;
        // When the bundle is offered, the first bundle id found among the bought ids is the only
        // one marked and announced. Example: bought {a, B} with bundle list {B} marks B and
        // returns without marking a.
        if (ainp.CanIapPurchaseAll)
        {
            List<string> pkBundle = ainp.ProductIdsPurchaseAllBySegment;
            foreach (string pk in pkBundle)
            {
                if (bought.Contains(pk))
                {
                    SetProductBought(pk);
                    if (Messenger.eventTable.ContainsKey("mg_iapIdleRestored"))
                        Messenger.Broadcast("mg_iapIdleRestored", true, pk, true, string.Empty);
                    return;
                }
            }
        }
        // Without a bundle match, each bought id is marked and announced on its own.
        foreach (string p in bought)
        {
            SetProductBought(p);
            if (Messenger.eventTable.ContainsKey("mg_iapIdleRestored"))
                Messenger.Broadcast("mg_iapIdleRestored", true, p, true, string.Empty);
        }
    }

    public void PurchaseNCP(string productId)
    {
        // Before initialization, or while another purchase runs, the call returns without sending
        // any message.
        if (!IsInitialized) return;
        if (__purchaseInProcess) return;
        string emsg = string.Empty;
        if (IsInitialized)
        {
            try
            {
                Product product = m_StoreController.products.WithID(productId);
                // The purchase starts only for a product that is found and available. The flag is
                // set after InitiatePurchase returns, so an exception thrown there leaves it
                // unset.
                if (product != null && product.availableToPurchase)
                {
                    m_StoreController.InitiatePurchase(product);
                    __purchaseInProcess = true;
                }
                else emsg = "PurchaseFailureReason: Can not purchase product, either is not found or is not available for purchase.";
            }
            catch (System.Exception e) { emsg = "Exception during purchase:" + e.Message; }
        }
        else emsg = "InApp is not initialized.";

        //
        //  ЕслиException, то надо обработать тож.
        //
        if (!string.IsNullOrEmpty(emsg))
        {
            // Any lookup, availability or exception problem ends here as a failed Purchase message
            // carrying the text, and the flag is cleared.
            if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
                Messenger.Broadcast("mg_iapActionComplete", IAPAction.Purchase, productId, false, emsg);
            __purchaseInProcess = false;
        }
    }

    /// <summary>
    /// Store callback for a successful purchase. It marks definition.id, the general id, not the
    /// store-specific one, then returns Complete so the store finishes the transaction.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        __purchaseInProcess = false;
        SetProductBought(e.purchasedProduct.definition.id);
        if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
            Messenger.Broadcast("mg_iapActionComplete", IAPAction.Purchase, e.purchasedProduct.definition.id, true, string.Empty);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
    {
        // The failure reason's enum name is sent as the error text.
        __purchaseInProcess = false;
        if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
            Messenger.Broadcast("mg_iapActionComplete", IAPAction.Purchase, product.definition.id, false, failureReason.ToString());
    }

    //
    //  Callback event processor(s)
    //
    void OnRequestProductData()
    {
        // Reply to mg_iapReqProduct with the current readiness.
        Messenger.Broadcast("mg_iapReqProductComplete", IsInitialized);
    }

    void OnCreateUIView(string activeProductId, GameObject parentUIView)
    {
        bool uiViewOK = false;
        if (CreateInAppUIView(activeProductId, parentUIView))
        {
            __activeProductId = activeProductId;
            uiViewOK = true;
        }
        // The view result is broadcast whether or not the view was created.
        Messenger.Broadcast("mg_iapShowUIView", uiViewOK);
    }

    void OnCloseUIView(bool refreshBoughtProducts) { CloseInAppUIView(refreshBoughtProducts); }

    public void OnAction(IAPAction cmd, string productId)
    {
        switch (cmd)
        {
            case IAPAction.Restore: RestoreProducts(); break;
            // Purchase ignores productId and buys the product of the open view; PurchasePick uses
            // the id it is given. Other actions are ignored.
            case IAPAction.Purchase: PurchaseNCP(__activeProductId); break;
            case IAPAction.PurchasePick: PurchaseNCP(productId); break;
            case IAPAction.PurchaseAll:
                // PurchaseAll buys the bundle id only when InAppProducts allows the bundle.
                if (InAppProducts.instance.CanIapPurchaseAll)
                    PurchaseNCP(InAppProducts.instance.СurrentProductIdPurchaseAll);
                break;
        }
    }

    void ResetState() { __purchaseInProcess = false; }

    //
    //  Unity method(s)
    //
    protected override void DoAwake()
    {
        base.DoAwake();
        ResetState();
        Messenger.AddListener("mg_iapReqProduct", OnRequestProductData);    //req product data
        Messenger.AddListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
        Messenger.AddListener<bool>("mg_iapCloseUIView", OnCloseUIView);
        Messenger.AddListener<IAPAction, string>("mg_iapAction", OnAction);
        // The handler runs once now, so remote values already cached apply before any update
        // event. The delegate is kept so DoDestroy can unsubscribe the same instance.
        HandleRemoteUpdate();
        remoteUpdateHandler = new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
        RemoteSettings.Updated += remoteUpdateHandler;
    }

    protected override void DoDestroy()
    {
        // Each listener is removed only when its message still has an entry in the event table.
        if (remoteUpdateHandler != null) RemoteSettings.Updated -= remoteUpdateHandler;
        if (Messenger.eventTable.ContainsKey("mg_iapReqProduct")) Messenger.RemoveListener("mg_iapReqProduct", OnRequestProductData);
        if (Messenger.eventTable.ContainsKey("mg_iapCreateUIView")) Messenger.RemoveListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
        if (Messenger.eventTable.ContainsKey("mg_iapCloseUIView")) Messenger.RemoveListener<bool>("mg_iapCloseUIView", OnCloseUIView);
        if (Messenger.eventTable.ContainsKey("mg_iapAction")) Messenger.RemoveListener<IAPAction, string>("mg_iapAction", OnAction);
        base.DoDestroy();
    }

    void HandleRemoteUpdate()
    {
        string strPurchaseAllKey = "android_rennovia_iap_purchaseAll";
        // The bundle id is overwritten only when the key exists. A key holding an empty value
        // still replaces it, with an empty string.
        if (!string.IsNullOrEmpty(strPurchaseAllKey) && RemoteSettings.HasKey(strPurchaseAllKey))
        {
            InAppProducts.instance.СurrentProductIdPurchaseAll = RemoteSettings.GetString(strPurchaseAllKey, string.Empty);
        }
    }


    // Use this for initialization
    void Start()
    {
        Initialize(InAppProducts.instance.GetInAppProductIds());
    }

    #region InApp UIView Logic
    /// <summary>
    /// none means no purchase view is open; any other flags are merged into AppState.uiViewMode
    /// while the view is up.
    /// </summary>
    MageAppUIViewMode _iapUIViewMode = MageAppUIViewMode.none;
    public MageAppUIViewMode iapUIViewMode { get { return _iapUIViewMode; } }
    GameObject _iapUIViewInstance;

    bool CreateInAppUIView(string productId, GameObject parentUIView)
    {
        AppSettings appSettings = AppSettings.instance;
        // In the free app, with the full version installed, the full-version flow gets the request
        // and no purchase view is made.
        if (appSettings.appInfo.activeAppType == MageAppType.free &&
            SysUtilsProxy.AppIsInstalled(appSettings.appInfo.GetFullVersionAppUrl()))
        {
            Messenger.Broadcast("mg_fvtAction", FVTAction.CreateUIView);
            return false;
        }
        // Only one purchase view at a time: a second request fails while the instance or its mode
        // is still set.
        if (_iapUIViewInstance != null || _iapUIViewMode != MageAppUIViewMode.none) return false;
        Dictionary<MageAppUILang, string> uiPrefabs = AppSettings.instance.iap.uriPrefabs;
        // The prefab path is picked by the current language, falling back to the default
        // language's entry.
        string uri = uiPrefabs.SafeGetByDefKey(GlobalSingletonBehaviour<AppState>.instance.currentLang, AppSettings.instance.ui.defaultLang);
        GameObject prefab = Resources.Load(uri) as GameObject;
        if (prefab == null) return false;
        _iapUIViewInstance = Instantiate(prefab);
        _iapUIViewMode = AppSettings.instance.iap.uiViewMode;
        // These flags are added with OR here and removed with AND-NOT in RealaseInAppUIView, so
        // other view modes in AppState are kept.
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= _iapUIViewMode;
        _iapUIViewInstance.name = prefab.name;
        // Under a parent, the prefab's local position and scale are copied back after reparenting.
        if (parentUIView)
        {
            _iapUIViewInstance.transform.parent = parentUIView.transform;
            _iapUIViewInstance.transform.localPosition = prefab.transform.localPosition;
            _iapUIViewInstance.transform.localScale = prefab.transform.localScale;
        }
        __activeProductId = productId;
        return true;
    }

    /// <summary>
    /// True from the start of a close until its delayed release runs; overlapping close requests
    /// are dropped.
    /// </summary>
    bool __isclosing;
    void CloseInAppUIView(bool refreshedPurchases)
    {
        if (__isclosing) return;
        __isclosing = true;
        // The object is activated first because Unity does not run coroutines on an inactive
        // GameObject, and the delayed release depends on one.
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        Messenger.Broadcast("mg_iapUIViewBeforeClose", refreshedPurchases);
        AppSettings.IAPSettings iapsettings = AppSettings.instance.iap;
        // Listeners get mg_iapUIViewBeforeClose, then timeWaitBeforeClose passes, then the view is
        // released and mg_iapUIViewAfterClose is sent.
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(iapsettings.timeWaitBeforeClose, () =>
        {
            RealaseInAppUIView();
            Messenger.Broadcast("mg_iapUIViewAfterClose", refreshedPurchases);
            __isclosing = false;
        }));
    }

    public bool RealaseInAppUIView()
    {
        // Releasing the view also clears the purchase-in-progress flag, so a purchase that never
        // called back cannot block later ones.
        ResetState();
        AppState appState = GlobalSingletonBehaviour<AppState>.instance;
        appState.uiViewMode &= ~_iapUIViewMode;
        // The result is true when no view mode was set, meaning nothing was open to release.
        bool noUIView = _iapUIViewMode != MageAppUIViewMode.none ? false : true;
        _iapUIViewMode = MageAppUIViewMode.none;
        if (_iapUIViewInstance != null)
        {
            UnityEngine.Object.Destroy(_iapUIViewInstance);
            _iapUIViewInstance = null;
        }
        return noUIView;
    }
    #endregion
}
