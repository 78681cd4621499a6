/*
 * Wraps an AppMarketHelper component in a singleton that forwards in-app billing and license
 * requests to it and republishes the helper's callbacks as C# events. OnInitialize adds the helper
 * only when Utiles.getPlatformType() reports RAKUTEN. SetUp passes this object as the callback
 * target. OnAppMarketSetupFinished then sets IsIabReady, and each request method after SetUp
 * returns without doing anything until that flag is true. OnAppMarketError clears the flag again,
 * so later requests are dropped until another setup completes. Each callback logs where shown and
 * raises its matching event.
 */
using System.Collections.Generic;
using Core.Base;
using LitJson;
using UnityEngine;


public class RakutenIabManager : MonoSingleton<RakutenIabManager>, AppMarketHelperCallback {
    /// <summary>
    /// Assigned only in OnInitialize on the RAKUTEN platform; otherwise it stays unassigned.
    /// </summary>
    private AppMarketHelper mIabHelper;


	//----------------------------------------------------------------------------
	#region ### 定義 ###
    public delegate void OnAppSetup();
    public delegate void OnIabResult(IabResult result);                                 // 処理結果表示用
    public delegate void OnIabInventoryEvent(IabResult result, IabInventory inventory); // 課金アイテム結果表示用
    public delegate void OnIabPurchaseEvent(IabResult result, IabPurchase purchase);    // 購入結果用
    public delegate void OnIabQuerySkuDetailsFinishedEvent(IabResult result,Dictionary<string, IabSkuDetails> skuDetailsDictionary); // SKU詳細結果用
    public delegate void OnLicenseCheck(bool isSucceed,bool isLicensed);                // ライセンスチェック
    public delegate void OnIabErrorEvent(string action, string message);                // エラー
    #endregion
    //----------------------------------------------------------------------------
	#region ### ｲﾍﾞﾝﾄ ###
	public event OnAppSetup OnSetupFinished = delegate {};							// セットアップが終わったら呼ばれる
	/// <summary>
	/// Every event starts with an empty delegate, so the callbacks below can invoke it without a
	/// null check when nobody has subscribed.
	/// </summary>
	public event OnIabResult OnAppInitBIllingFinished = delegate {};				// InitBillingが終わったら呼ばれる
	public event OnIabInventoryEvent OnQueryInventoryFinished = delegate {};		// QueryInventoryが終わったら呼ばれる
	public event OnIabPurchaseEvent OnPurchaseFinished = delegate {};				// Purchaseが終わったら呼ばれる
	public event OnIabPurchaseEvent OnSubscriptionPurchaseFinished = delegate {};	// SubscriptionPurchaseが終わったら呼ばれる
	public event OnIabPurchaseEvent OnConsumeFinished = delegate {};				// Consumeが終わったら呼ばれる
    public event OnIabQuerySkuDetailsFinishedEvent OnQuerySkuDetailsFinished = delegate { };  // QuerySkuDetailsが終わったら呼ばれる
	public event OnAppSetup OnAppInitLicenseFinished = delegate {};					// InitLicenseが終わったら呼ばれる
	public event OnLicenseCheck OnAppLicenseCheckFinished = delegate {};			// ライセンスチェック結果
	public event OnIabErrorEvent OnError = delegate { };							// レスポンスエラー
	public event OnIabErrorEvent OnIabAppMarketError = delegate { };				// AppMarketエラー
	#endregion

	//----------------------------------------------------------------------------
	#region ### 初期化 ###
    public bool IsIabReady{ get; private set;}

    protected override void OnInitialize() {
        if (Utiles.getPlatformType() == platform.RAKUTEN) {
            Debug.Log("RakutenIabManager OnInitialize");
            mIabHelper = gameObject.AddComponent<AppMarketHelper>();
        } else {
            // On other platforms, no helper is added and the flag stays false, so every guarded
            // request below is ignored.
            IsIabReady = false;
            Debug.Log("RakutenIabManager Not Support");
        }
    }
	#endregion
	//----------------------------------------------------------------------------
	#region ### SetUp ###
    public void SetUp(string Base64PubKey) {
        // Skips a repeat SetUp once setup has finished. The key string goes to the helper
        // unchanged, along with this object as its AppMarketHelperCallback.
        if (IsIabReady) return;
        mIabHelper.SetUp(this,Base64PubKey);
    }
	#endregion
	//----------------------------------------------------------------------------
	#region ### 課金前処理 ###
	public void InitBilling()
	{
		// This guard is the same in every request method. Calls made before setup finishes, or
		// after an AppMarket error, are dropped, and no event is raised for them.
		if(!IsIabReady) return;
		mIabHelper.InitBilling ();
	}
	#endregion
	//----------------------------------------------------------------------------
	#region ### ライセンス ###
	public void CheckLicense()
	{
		if(!IsIabReady) return;
		mIabHelper.CheckLicense ();
	}
	#endregion
	//----------------------------------------------------------------------------
	#region ### アイテム購入 ###
	public void Purchase(string itemId, string Payload)
	{
		if(!IsIabReady) return;
		// The payload is passed through unchanged, and the outcome arrives later through
		// OnIabPurchaseFinished.
		mIabHelper.LaunchPurchaseFlow (itemId, Payload);
	}
	#endregion
	//----------------------------------------------------------------------------
	#region ### アイテム消費 ###
	public void Consume(string itemId)
	{
		if(!IsIabReady) return;
		// The outcome arrives through OnIabConsumeFinished with the consumed purchase.
		mIabHelper.Consume (itemId);
	}
	#endregion
	//----------------------------------------------------------------------------
	#region ### アイテム一覧 ###
	public void QueryInventory()
	{
		if(!IsIabReady) return;
		// The result arrives through OnIabQueryInventoryFinished.
		mIabHelper.QueryInventory ();
	}
	#endregion
	//----------------------------------------------------------------------------
	#region ### SKU一覧 ###
	public void QuerySkuDetails(string[] items)
	{
		if(!IsIabReady) return;
		// The results come back through OnIabQuerySkuDetailsFinished as a dictionary keyed by
		// string.
		mIabHelper.QuerySkuDetails (items);
	}
	#endregion
	//----------------------------------------------------------------------------
	#region ### 定期購入 ###
	public void PurchaseSubscription(string itemId, string Payload)
	{
		if(!IsIabReady) return;
		// Subscriptions report through OnIabSubscriptionPurchaseFinished, which raises
		// OnSubscriptionPurchaseFinished rather than OnPurchaseFinished.
		mIabHelper.LaunchSubscriptionPurchaseFlow (itemId, Payload);
	}
	#endregion
	//----------------------------------------------------------------------------
	#region ### callback ###
	public void OnAppMarketSetupFinished() {
		Debug.Log ("OnAppMarketSetupFinished");
        // The flag is set before OnSetupFinished fires, so handlers can call InitBilling or other
        // requests right away.
        IsIabReady = true;
        OnSetupFinished();
    }

    public void OnAppMarketError(string action, string message) {
		Debug.Log ("OnAppMarketError action:" + action + " message:" + message);
        // Clearing the flag shuts off every request method. It also lifts SetUp's guard, so SetUp
        // can be called again.
        IsIabReady = false;
		OnIabAppMarketError(action, message);
    }

    public void OnInitBIllingFinished(IabResult result){
		Debug.Log ("OnInitBIllingFinished " + result);
        OnAppInitBIllingFinished(result);
    }

	public void OnIabQueryInventoryFinished(IabResult result, IabInventory inventory) {
		Debug.Log ("OnIabQueryInventoryFinished " + result + ", " + inventory);
        OnQueryInventoryFinished(result, inventory);
	}

	public void OnIabPurchaseFinished(IabResult result, IabPurchase purchase) {
		Debug.Log ("OnIabPurchaseFinished " + result + ", " + purchase);
        OnPurchaseFinished(result, purchase);
    }

	public void OnIabSubscriptionPurchaseFinished(IabResult result, IabPurchase purchase) {
		Debug.Log ("OnIabSubscriptionPurchaseFinished " + result + ", " + purchase);
        OnSubscriptionPurchaseFinished(result, purchase);
    }

	public void OnIabConsumeFinished(IabResult result, IabPurchase purchase) {
		Debug.Log ("OnIabConsumeFinished " + result + ", " + purchase);
        OnConsumeFinished(result, purchase);
    }

    /// <summary>
    /// Unlike OnAppMarketError, this leaves IsIabReady untouched and raises OnError instead of
    /// OnIabAppMarketError.
    /// </summary>
    public void OnIabError(string action, string message) {
        Debug.Log("OnIabError " + action + ", " + message);
        OnError(action, message);
    }

    public void OnIabQuerySkuDetailsFinished(IabResult result, Dictionary<string, IabSkuDetails> skuDetailsDictionary) {
        Debug.Log("OnIabQuerySkuDetailsFinished " + result + ", " + skuDetailsDictionary);
        OnQuerySkuDetailsFinished(result, skuDetailsDictionary);
    }

	/// <summary>
	/// The license callbacks only forward to their events and log nothing.
	/// </summary>
	public void OnInitLicenseFinished(){
        OnAppInitLicenseFinished();
    }

	public void OnLicenseCheckFinished(bool isSucceed,bool isLicensed){
        OnAppLicenseCheckFinished(isSucceed, isLicensed);
    }
	#endregion
	//----------------------------------------------------------------------------
};
