using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lock over content sold in-app. A tap opens the in-app view for the current language's product
/// (mg_iapBeforeCreateUIView, then mg_iapCreateUIView to IAPProxyController). While the view is open
/// this button stands between the view's IAPUICommandButtons and IAPProxyController: it says which
/// commands can run (mg_iapUICmdCanExecute), forwards them one request at a time (mg_iapAction),
/// reports purchases (mg_iapUIPurchaseComplete) and turns Close into mg_iapCloseUIView. The lock shows
/// while the current language's product is not bought.
/// </summary>
public class IAPUILockButton : ButtonWidget {
	static readonly List<IAPAction> _viewActions = new List<IAPAction> { IAPAction.Close, IAPAction.PurchaseFull };
	static readonly List<IAPAction> _storeActions = new List<IAPAction> { IAPAction.Restore, IAPAction.Purchase, IAPAction.PurchasePick, IAPAction.PurchaseAll };
	static readonly List<IAPAction> _allActions = new List<IAPAction> { IAPAction.Close, IAPAction.PurchaseFull, IAPAction.Restore, IAPAction.Purchase, IAPAction.PurchasePick, IAPAction.PurchaseAll };

	/// <summary>
	/// When set (an inactive template), each view this button opens gets a copy of it for the view's
	/// product, so that the view asks the store at once.
	/// </summary>
	public IAPUIAutoPurchase autoPurchase;

	string _productId = string.Empty;
	bool _joined;
	bool _requestInProcess;
	bool _refreshed;
	GameObject _autoPurchaseCopy;

	/// <summary>
	/// The current language's product (IAPProductsList); empty when the scene sells none.
	/// </summary>
	public string productId {
		get {
			IAPProductsList productsList = FindObjectOfType<IAPProductsList>();
			return productsList != null ? productsList.GetProductId(GlobalSingletonBehaviour<AppState>.instance.currentLang) : string.Empty;
		}
	}

	/// <summary>
	/// Whether the lock shows: while the current language's product is not bought.
	/// </summary>
	protected virtual bool locks {
		get { return !InAppProducts.instance.GetUnlock(productId); }
	}

	void RefreshLock() {
		gameObject.SetActive(locks);
	}

	void SetStoreCommands(bool canExecute) {
		Messenger.Broadcast("mg_iapUICmdCanExecute", _storeActions, canExecute && !_requestInProcess);
	}

	void Join(bool value) {
		if (_joined == value) {
			return;
		}
		_joined = value;
		if (value) {
			Messenger.AddListener<bool>("mg_iapShowUIView", OnShowUIView);
			Messenger.AddListener<bool>("mg_iapReqProductComplete", SetStoreCommands);
			Messenger.AddListener<IAPAction, string>("mg_iapUICommand", OnUICommand);
			Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
			return;
		}
		Messenger.RemoveListener<bool>("mg_iapShowUIView", OnShowUIView);
		Messenger.RemoveListener<bool>("mg_iapReqProductComplete", SetStoreCommands);
		Messenger.RemoveListener<IAPAction, string>("mg_iapUICommand", OnUICommand);
		Messenger.RemoveListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
	}

	//
	//  Callback(s) of the open view
	//
	void OnShowUIView(bool isShown) {
		if (!isShown) {
			Join(false);
			Messenger.Broadcast("mg_iapCancelCreateUIView");
			return;
		}
		if (autoPurchase != null) {
			_autoPurchaseCopy = Instantiate(autoPurchase.gameObject, transform);
			_autoPurchaseCopy.GetComponent<IAPUIAutoPurchase>().productId = _productId;
			_autoPurchaseCopy.SetActive(true);
		}
		Messenger.Broadcast("mg_iapUICmdCanExecute", _viewActions, true);
		if (GlobalSingletonBehaviour<IAPProxyController>.instance.IsInitialized) {
			SetStoreCommands(true);
		} else {
			// The store has not answered yet: its mg_iapReqProductComplete enables the store commands.
			Messenger.Broadcast("mg_iapReqProduct");
		}
	}

	/// <summary>
	/// Close closes the view; the other commands go to the store one at a time, with every command
	/// disabled until the store answers.
	/// </summary>
	void OnUICommand(IAPAction action, string a_productId) {
		if (action == IAPAction.Close) {
			Messenger.Broadcast("mg_iapUICmdCanExecute", _allActions, false);
			Messenger.Broadcast("mg_iapCloseUIView", _refreshed);
			return;
		}
		if (_requestInProcess) {
			return;
		}
		_requestInProcess = true;
		Messenger.Broadcast("mg_iapUICmdCanExecute", _allActions, false);
		Messenger.Broadcast("mg_iapAction", action, a_productId);
	}

	void OnActionComplete(IAPAction command, string a_productId, bool didSucceed, string error) {
		_requestInProcess = false;
		_refreshed |= didSucceed;
		Messenger.Broadcast("mg_iapUICmdCanExecute", _viewActions, true);
		SetStoreCommands(true);
		if (command == IAPAction.Purchase) {
			Messenger.Broadcast("mg_iapUIPurchaseComplete", a_productId, didSucceed);
		}
	}

	/// <summary>
	/// Every lock follows a closed view's purchases; the one that opened it also lets it go.
	/// </summary>
	void OnUIViewAfterClose(bool refreshedPurchases) {
		Join(false);
		if (_autoPurchaseCopy != null) {
			Destroy(_autoPurchaseCopy);
			_autoPurchaseCopy = null;
		}
		RefreshLock();
	}

	void OnLangChanged() {
		RefreshLock();
	}

	//
	//  Event method(s)
	//
	protected override bool DoBreakTouch() {
		return base.DoBreakTouch() || GlobalSingletonBehaviour<AppState>.instance.isShowUIView || StartScreenController.lockTouch
			|| !LA_UIEventProxyState.IsInAppEnabled || productId.Length == 0 || InAppProducts.instance.GetUnlock(productId);
	}

	protected override void DoTouch() {
		_productId = productId;
		_refreshed = false;
		Join(true);
		Messenger.Broadcast("mg_iapBeforeCreateUIView");
		Messenger.Broadcast("mg_iapCreateUIView", _productId, GlobalSingletonBehaviour<AppState>.instance.uiContainer);
	}

	protected override void DoAwake() {
		Messenger.AddListener(SendLangChangedEvent.langChangedMsg, OnLangChanged);
		Messenger.AddListener<bool>("mg_iapUIViewAfterClose", OnUIViewAfterClose);
	}

	protected override void DoStart() {
		RefreshLock();
	}

	protected override void DoDestroy() {
		Join(false);
		if (Messenger.eventTable.ContainsKey(SendLangChangedEvent.langChangedMsg)) {
			Messenger.RemoveListener(SendLangChangedEvent.langChangedMsg, OnLangChanged);
		}
		if (Messenger.eventTable.ContainsKey("mg_iapUIViewAfterClose")) {
			Messenger.RemoveListener<bool>("mg_iapUIViewAfterClose", OnUIViewAfterClose);
		}
	}
}

/// <summary>
/// A lock over a letter: UA_PurchaseTimer reports its letter with the purchase analytics.
/// </summary>
public class IAPUILockButtonWithUA : IAPUILockButton {
	public int letterIndex;

	/// <summary>
	/// A letter within the free ones (FreeItemsDLCControl) wears no lock.
	/// </summary>
	protected override bool locks {
		get { return base.locks && letterIndex > FreeItemsDLCControl.NumberOfFreeItems; }
	}
}
