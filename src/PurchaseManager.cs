/*
 * Handles in-app purchases on the Rakuten and Google Play stores, choosing the store by
 * Utiles.getPlatformType(). OnInitialize attaches the store event handlers, and Setup loads unsent
 * purchase records and starts the store; the store's setup callbacks then set IsReady.
 * GetMasterData and QueryInventory ask the store for prices and owned items. Their callbacks fill
 * ShopPriceData and then run the one-shot QueryInventoryFinish or SkuDetailsFinish actions.
 * Purchase starts one buy at a time; the store callbacks turn the result into a PurchaseData, keep
 * it encrypted in CHash, send it to the server through CShop and report through
 * purchaseProductFinish.
 */
using VisEncRyption;

using Core.Base;
using Core.Scene;
using LitJson;
using Prime31;

using System;
using System.Collections;
using System.Collections.Generic;

using UniRx;
using UnityEngine;
/// <summary>
/// アプリ内課金
/// </summary>
public class PurchaseManager : MonoSingleton<PurchaseManager> {

    #region 追加Private定数

    // 署名コード
    const string GoogleBase64PubKey   = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER";
    /// <summary>
    /// Setup passes one of these keys to the store: the test key for the platform when
    /// Utiles.PurchaseTestMode is set, otherwise the production key.
    /// </summary>
    const string RakutenBase64PubKey  = "RAKUTEN_PUBLIC_KEY_PLACEHOLDER";
    const string GooglePurchaseTestPubKey = "GOOGLE_PLAY_TEST_PUBLIC_KEY_PLACEHOLDER";
    const string RakutenPurchaseTestPubKey = "RAKUTEN_TEST_PUBLIC_KEY_PLACEHOLDER";

    #endregion

    #region 追加Privateメソッド

    /// <summary>
    /// 購入情報
    /// </summary>
    class PurchaseData
    {
        /// <summary>
        /// 決済ストアID
        /// </summary>
        public int     StoreId;
        /// <summary>
        /// 商品データ
        /// </summary>
        public string  receipt;
        /// <summary>
        /// 署名コード
        /// </summary>
        public string  Signature;

        /// <summary>
        /// 価格
        /// </summary>
        public int  Price;

        // ============================================

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PurchaseData()
        {
            // LitJson needs this parameterless constructor to rebuild the list in LoadBuyData. The
            // public field names become the JSON keys, so renaming a field stops records saved
            // earlier from loading.
            StoreId   = 0;
            receipt   = string.Empty;
            Signature = string.Empty;
            Price     = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="StoreId"></param>
        /// <param name="receipt"></param>
        /// <param name="Signature"></param>
        public PurchaseData( int StoreId, int Price, string receipt, string Signature)
        {
            // Argument order is store id, price, receipt, signature. Every caller passes the
            // master row's id and price, plus the store's raw purchase JSON and its signature.
            this.StoreId   = StoreId;
            this.receipt   = receipt;
            this.Signature = Signature;
            this.Price     = Price;
        }
    }

    #endregion

    #region 追加Public変数

    // 初期化
    public bool IsReady { get; private set; }
    /// <summary>
    /// 課金可能かどうか
    /// </summary>
    public bool IsSupport { get; private set; }
    /// <summary>
    /// 決済結果
    /// </summary>
    public enum ePurchaseResult
    {
        /// <summary>
        /// Cancel is reported only for a user cancel: the Rakuten cancel code outside debug mode,
        /// or an empty error string from Google.
        /// </summary>
        OK,
        Cancel,
        Error,
    }

    #endregion

    #region 追加Private変数

    /// <summary>
    /// プラットフォームによる購入したものが配列
    /// </summary>
    List<PurchaseData> m_BuyData = new List<PurchaseData>();

    /// <summary>
    /// One-shot multicast action. Waiters append handlers with +=, and the inventory callback
    /// invokes them all once and then sets the field to null. Several callers waiting on one query
    /// are therefore all released together.
    /// </summary>
    System.Action QueryInventoryFinish;
    /// <summary>
    /// One-shot action for the Rakuten SKU details query. It works like QueryInventoryFinish and is
    /// run and cleared in instance_RakutenOnQuerySkuDetailsFinished.
    /// </summary>
    System.Action SkuDetailsFinish;
    /// <summary>
    /// Master store rows for the current platform, loaded lazily by SetMasterData.
    /// ShopMasterAsStorePrice overwrites their price with the store's price.
    /// </summary>
    System.Collections.Generic.List<CIMstStore> mStoreList;
    /// <summary>
    /// Callback for the purchase in progress. Purchase sets it, and purchaseProductFinish invokes
    /// it and then clears it.
    /// </summary>
    System.Action<ePurchaseResult,string, CIMstStore> mPurchaseResult;
    
    #region  購入処理中フラグ
    /// <summary>
    /// Set by Purchase and cleared only in purchaseProductFinish. While it is set, further Purchase
    /// calls return without doing anything.
    /// </summary>
    bool isPurchase;
    #endregion

    #region  アプリ概況課金ストアから取得された価格と連携させる
    /// <summary>
    /// 当初マスターデータから取得して値を反映し忘れてたんだよ
    /// </summary>
    bool GetPriceDataFlag = false;
    /// <summary>
    /// Maps each product id to the integer price the store returned. A fresh dictionary is built on
    /// each successful price query.
    /// </summary>
    System.Collections.Generic.Dictionary<string,int> ShopPriceData;
    #endregion

    /// <summary>
    /// Written only by SetCheckMonthlyFee.
    /// </summary>
    bool MonthlyFeeFlg;
    #endregion
    #region 追加Publicメソッド
    //Start
    protected override void OnInitialize()
    {
        // When StillCheck or ScriptCheck is set, IsSupport stays false, so Setup and every public
        // entry point below return early.
        IsSupport = true;

        if(Utiles.StillCheck || Utiles.ScriptCheck)
        {
            IsSupport = false;
        }
        
        // Rakuten handlers attach to the manager instance, while Google handlers attach to static
        // events. OnFinalize must detach the same set under the same platform check.
        if( Utiles.getPlatformType() == platform.RAKUTEN )
        {
            RakutenIabManager.instance.OnSetupFinished += this.instance_RakutenOnSetupFinished;
            RakutenIabManager.instance.OnAppInitBIllingFinished += this.instance_RakutenOnAppInitBIllingFinished;

            RakutenIabManager.instance.OnQueryInventoryFinished += this.instance_RakutenOnQueryInventoryFinished;
            RakutenIabManager.instance.OnPurchaseFinished += this.instance_RakutenOnPurchaseFinished;
            RakutenIabManager.instance.OnSubscriptionPurchaseFinished += this.instance_RakutenOnSubscriptionPurchaseFinished;
            RakutenIabManager.instance.OnConsumeFinished += this.instance_RakutenOnConsumeFinished;
            RakutenIabManager.instance.OnError += this.instance_RakutenOnError;
            RakutenIabManager.instance.OnQuerySkuDetailsFinished += instance_RakutenOnQuerySkuDetailsFinished;
            RakutenIabManager.instance.OnIabAppMarketError += this.instance_RakutenOnAppMarketError;
        }
        else if( Utiles.getPlatformType() == platform.GOOGLE )
        {
            // Listens to all the IAB events so you can respond accordingly
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        }
    }
    
    //OnDestroy
    protected override void OnFinalize()
    {
        // Mirrors OnInitialize handler for handler, so that no store event reaches this object
        // after it is destroyed.
        if( Utiles.getPlatformType() == platform.RAKUTEN )
        {
            RakutenIabManager.instance.OnSetupFinished -= this.instance_RakutenOnSetupFinished;
            RakutenIabManager.instance.OnAppInitBIllingFinished -= this.instance_RakutenOnAppInitBIllingFinished;

            RakutenIabManager.instance.OnQueryInventoryFinished -= this.instance_RakutenOnQueryInventoryFinished;
            RakutenIabManager.instance.OnPurchaseFinished -= this.instance_RakutenOnPurchaseFinished;
            RakutenIabManager.instance.OnSubscriptionPurchaseFinished -= this.instance_RakutenOnSubscriptionPurchaseFinished;
            RakutenIabManager.instance.OnConsumeFinished -= this.instance_RakutenOnConsumeFinished;
            RakutenIabManager.instance.OnError -= this.instance_RakutenOnError;
            RakutenIabManager.instance.OnQuerySkuDetailsFinished -= instance_RakutenOnQuerySkuDetailsFinished;
            RakutenIabManager.instance.OnIabAppMarketError -= this.instance_RakutenOnAppMarketError;
        }
        else if( Utiles.getPlatformType() == platform.GOOGLE )
        {
            // Remove all event handlers
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        }
    }
    
    /// <summary>
    /// 初期化
    /// </summary>
    public void Setup()
    {
        // Once IsReady is set, repeated calls do nothing. LoadBuyData replaces m_BuyData outright,
        // so it must run before the store starts; otherwise records added by early store callbacks
        // would be overwritten.
        if( IsReady == true || IsSupport == false )
        {
            return;
        }
        // 購入したが付与処理してないデータの読込
        LoadBuyData();
        //PjSP [Important]プラットフォームの確認
        if (Utiles.getPlatformType() == platform.RAKUTEN)
        {
            // Rakuten starts in two steps. SetUp raises OnSetupFinished, that handler calls
            // InitBilling, and OnAppInitBIllingFinished then sets IsReady.
            if (Utiles.PurchaseTestMode)
                RakutenIabManager.instance.SetUp(RakutenPurchaseTestPubKey);
            else
                RakutenIabManager.instance.SetUp(RakutenBase64PubKey);
        }
        else if (Utiles.getPlatformType() == platform.GOOGLE)
        {
            // After init, Google raises billingSupportedEvent, which sets IsReady, or
            // billingNotSupportedEvent, which clears both flags.
            if (Utiles.PurchaseTestMode)
                GoogleIAB.init(GooglePurchaseTestPubKey);
            else
                GoogleIAB.init(GoogleBase64PubKey);
        }
    }

    /// <summary>
    /// マスターデータの設定
    /// </summary>
    void SetMasterData()
    {
        // The filter compares against the platform enum's integer value.
        mStoreList = DataControllerBase.GetMasterStore( this, "platform = " + (int) Utiles.getPlatformType());
    }

    /// <summary>
    /// マスターデータの値段に取得した値段を入れる
    /// </summary>
    void ShopMasterAsStorePrice()
    {
        // Every product_id in mStoreList must have a key in ShopPriceData. The rows are updated in
        // place and collected into a new list of the same objects. For example, if ShopPriceData
        // maps a row's product id to 120, that row's price becomes 120.
        if( mStoreList == null || mStoreList.Count <= 0 )
        {
            SetMasterData();
        }
        System.Collections.Generic.List<CIMstStore> items = new System.Collections.Generic.List<CIMstStore>();
        foreach ( CIMstStore item in mStoreList )
        {
            int id = ShopPriceData[item.product_id];
            item.price = id;
            items.Add( item );
        }
        mStoreList = items;        
    }

    /// <summary>
    /// マスタデータと更新されたアイテム情報を渡す。
    /// </summary>
    /// <param name="result"> 結果確認 </param>
    public void GetMasterData( Action<System.Collections.Generic.List<CIMstStore>> result)
    {
        // When billing is unavailable, the caller gets the master prices right away, without
        // asking the store.
        if( IsSupport == false || IsReady == false  )
        {
            if( mStoreList == null || mStoreList.Count <= 0 )
            {
                SetMasterData();
            }
            result( mStoreList );
            return;
        }
        if( Utiles.getPlatformType() == platform.RAKUTEN )
        {
            // Rakuten registers the handler, then requests SKU details for every product id in the
            // master data. The handler runs from the details callback even if the query failed.
            SkuDetailsFinish += ()=>{
                GetPriceDataFlag = true;
                this.ShopMasterAsStorePrice();
                result( this.mStoreList );
            };
            System.Collections.Generic.List<string> idList = new System.Collections.Generic.List<string>();
            foreach( CIMstStore physicalItem in DataControllerBase.GetMasterStore( this, "platform = "
                                    + (int) Utiles.getPlatformType() ) )
            {
                idList.Add( physicalItem.product_id );
            }
            RakutenIabManager.instance.QuerySkuDetails( idList.ToArray() );
        }
        else  if( Utiles.getPlatformType() == platform.GOOGLE
                || Utiles.getPlatformType() == platform.APPLE )
        {
            // The callback fires from queryInventorySucceededEvent, after that handler has rebuilt
            // ShopPriceData from the returned SKUs.
            QueryInventoryFinish += () => {
                GetPriceDataFlag = true;
                this.ShopMasterAsStorePrice();
                result(this.mStoreList);
            };
            // 未取得項目の取得
            this.QueryInventory();
        }
    }

    /// <summary>
    /// 商品の購入
    /// </summary>
    /// <param name="data"></param>
    /// <param name="result"></param>
    public void Purchase( CIMstStore data, Action< ePurchaseResult ,string , CIMstStore> result )
    {
        // When billing is not ready, result is never invoked.
        if( IsReady == false || IsSupport == false )
        {
            return;
        }
        // With no master list yet, Purchase queues itself to run again after the inventory query.
        // QueryInventory loads the master data first, so the retry finds a list.
        if( mStoreList == null || mStoreList.Count <= 0 )
        {
            QueryInventoryFinish += () => {
                Purchase( data, result );
            };
            QueryInventory();
            return;
        }

        // Only one purchase may be in progress. Repeat calls are dropped without a callback.
        if (this.isPurchase == true)
        {
            return;
        }
        this.isPurchase = true;

        this.mPurchaseResult = result;
        // The connecting indicator stays on screen until purchaseProductFinish hides it.
        SceneAccessoryManager.instance.ShowConnecting(-1f);
        Debug.Log( data.product_id );
        if( Utiles.getPlatformType() == platform.RAKUTEN )
        {
            // Rakuten also receives the device's unique id with the product id.
            RakutenIabManager.instance.Purchase( data.product_id, Utiles.getDeviceUniqID() );
        }else if (Utiles.getPlatformType() == platform.GOOGLE)
        {
            GoogleIAB.purchaseProduct(data.product_id);
        }
    }

    /// <summary>
    /// Every purchase outcome ends here. The stored callback runs before isPurchase is cleared, so
    /// a Purchase call made from inside that callback still returns early.
    /// </summary>
    protected void purchaseProductFinish(ePurchaseResult result, string errorMessage, CIMstStore buyStore )
    {
        // 通信画面を消す
        SceneAccessoryManager.instance.HideConnecting();

        this.mPurchaseResult( result, errorMessage, buyStore );
        this.mPurchaseResult = null;
        this.isPurchase = false;
    }

    /// <summary>
    /// 取得していない物品の情報を取得
    /// </summary>
    public void QueryInventory()
    {
        // The product id list is used only by Google. Rakuten's QueryInventory takes no ids and
        // returns all owned items.
        if( IsReady == false || IsSupport == false )
        {
            return;
        }
        if( mStoreList == null || mStoreList.Count <= 0 )
        {
            SetMasterData();
        }
        // 要求IDリスト作成
        List<string> idList = new List<string>();
        foreach( CIMstStore physicalItem in mStoreList )
        {
            idList.Add( physicalItem.product_id );
        }
        if( Utiles.getPlatformType() == platform.RAKUTEN )
        {
            RakutenIabManager.instance.QueryInventory();
        }else if( Utiles.getPlatformType() == platform.GOOGLE )
        {
            GoogleIAB.queryInventory(idList.ToArray());
        }
    }


    /// <summary>
    /// データが残ってれば未購入分をサーバへ送信
    /// </summary>
    /// <param name="endAction">処理終了時のアクション</param>
    public void SendUnsentBuyData(Action endAction = null)
    {
        // When billing is unavailable, endAction runs at once and nothing is sent.
        if( IsReady == false || IsSupport == false )
        {
            if (endAction != null)
            {
                endAction();
            }
            return;
        }

        // Sending waits for the inventory query, so owned Rakuten items that were never consumed
        // are added to m_BuyData first.
        QueryInventoryFinish += () =>
        {
            Debug.Log("m_BuyData : " + m_BuyData.Count);
            if (m_BuyData.Count > 0)
            {
                // With publishEveryYield set to false, the observable emits once when the
                // coroutine completes, and that is when endAction runs.
                Observable.FromCoroutine(() => ieSendUnsentBuyData(), false).Subscribe(_ =>
                {
                    if (endAction != null)
                    {
                        endAction();
                    }
                });
            }
            else
            {
                if (endAction != null)
                {
                    endAction();
                }
            }
        };
        QueryInventory();
    }

    /// <summary>
    /// Sends saved records newest first and waits for each reply before moving on. Walking
    /// backwards keeps RemoveAt(i) from shifting records not yet visited. A failed send leaves its
    /// record in place, and the list is saved once at the end. For example, with three records
    /// where index 1 fails, indices 2 and 0 are removed and one record remains saved.
    /// </summary>
    IEnumerator ieSendUnsentBuyData()
    {
        CShop shopData = new CShop();
        System.Collections.Generic.List<CIMstStore> mstStore = DataControllerBase.GetMasterStore( this, "platform = "
                                                                                 + (int) Utiles.getPlatformType());
        for( int i = m_BuyData.Count-1; 0 <= i; --i )
        {
            bool Loop = true;
            PurchaseData sendData = m_BuyData[i];
            string test = "sendData.StoreId " + sendData.StoreId + "\n";
            test += "sendData.receipt " + sendData.receipt + "\n";
            test += "sendData.Signature " + sendData.Signature + "\n";
            Debug.Log(test);
            // The record's StoreId is a master id, so the matching master row is looked up by id
            // rather than by product id.
            CIMstStore BuyData = mstStore.Find(a => a.id == sendData.StoreId );

            shopData.purchase( this, sendData.StoreId , sendData.receipt, sendData.Signature, delegate( bool result )
            {
                if( result == true)
                {
                    // サーバー側で持ってないので
                    BuyData.price = sendData.Price;
                    Debug.Log("OK");
                    // The callback captures the loop variable i. This is correct only because the
                    // coroutine waits on Loop before decrementing i.
                    m_BuyData.RemoveAt(i);
                    Loop = false;
                }
                else
                {
                    Loop = false;
                    return;
                }
            },
            new NetworkTemplate.NonBasePopUp());
            while (Loop)
            {
                yield return 0;
            }
        }
        SaveBuyData();
        yield return 0;
    }

    #region Rakuten
    void instance_RakutenOnAppMarketError(string action, string message)
    {
        // A market error ends the current purchase as Error, using the store's message.
        purchaseProductFinish( ePurchaseResult.Error, message, null );
    }

    void instance_RakutenOnQuerySkuDetailsFinished(IabResult result, Dictionary<string, IabSkuDetails> skuDetailsDictionary)
    {
        if( result.IsSuccess() == true )
        {
            // Prices come from Convert.ToInt32 on each SKU's Price. The dictionary is replaced
            // only when the query succeeds.
            ShopPriceData = new System.Collections.Generic.Dictionary<string, int>();

            foreach(KeyValuePair<string, IabSkuDetails> skuDetail in skuDetailsDictionary)
            {
                ShopPriceData.Add( skuDetail.Key, System.Convert.ToInt32(skuDetail.Value.Price) );
            }
        }
        if( SkuDetailsFinish != null )
        {
            SkuDetailsFinish();
            SkuDetailsFinish = null;
        }
    }

    void instance_RakutenOnError(string action, string message)
    {
    }
    
    void instance_RakutenOnConsumeFinished(IabResult result, IabPurchase purchase)
    {
    }
    
    void instance_RakutenOnSubscriptionPurchaseFinished(IabResult result, IabPurchase purchase)
    {
    }
    
    void instance_RakutenOnPurchaseFinished(IabResult result, IabPurchase purchase)
    {
        Debug.Log("instance_RakutenOnPurchaseFinished");
        // In debug mode, every failure is reported as Error with the response code's name,
        // including a user cancel. Otherwise, a user cancel becomes Cancel and any other code
        // becomes Error with its number.
        if( result.IsFailure() == true)
        {
            if( Utiles.debug == true)
            {
                string debugMessage = string.Empty;
                switch (result.Response)
                {
                case IabResult.IABHELPER_ERROR_BASE: debugMessage = "IABHELPER_ERROR_BASE";
                        break;
                case IabResult.IABHELPER_REMOTE_EXCEPTION: debugMessage = "IABHELPER_REMOTE_EXCEPTION";
                        break;
                case IabResult.IABHELPER_BAD_RESPONSE: debugMessage = "IABHELPER_BAD_RESPONSE";
                        break;
                case IabResult.IABHELPER_VERIFICATION_FAILED: debugMessage = "IABHELPER_VERIFICATION_FAILED";
                        break;
                case IabResult.IABHELPER_SEND_INTENT_FAILED: debugMessage = "IABHELPER_SEND_INTENT_FAILED";
                        break;
                case IabResult.IABHELPER_USER_CANCELLED: debugMessage = "IABHELPER_USER_CANCELLED";
                        break;
                case IabResult.IABHELPER_UNKNOWN_PURCHASE_RESPONSE: debugMessage = "IABHELPER_UNKNOWN_PURCHASE_RESPONSE";
                        break;
                case IabResult.IABHELPER_MISSING_TOKEN: debugMessage = "IABHELPER_MISSING_TOKEN";
                        break;
                case IabResult.IABHELPER_UNKNOWN_ERROR: debugMessage = "IABHELPER_UNKNOWN_ERROR";
                        break;
                case IabResult.IABHELPER_SUBSCRIPTIONS_NOT_AVAILABLE: debugMessage = "IABHELPER_SUBSCRIPTIONS_NOT_AVAILABLE";
                        break;
                case IabResult.IABHELPER_INVALID_CONSUMPTION: debugMessage = "IABHELPER_INVALID_CONSUMPTION";
                        break;
                }
                purchaseProductFinish( ePurchaseResult.Error, "Code:" + debugMessage, null );
            }
            else
            {
                if( result.Response == IabResult.IABHELPER_USER_CANCELLED)
                {
                    purchaseProductFinish( ePurchaseResult.Cancel, string.Empty, null );
                }
                else
                {
                    purchaseProductFinish( ePurchaseResult.Error, "Code:" + result.Response, null );
                }

            }
            return;
        }else { 
            // シート内にの商品のデータですか。

            CIMstStore BuyData = mStoreList.Find(a => a.product_id == purchase.Sku);
            // 見つからなかったらエラーに
            if( BuyData == null )
            {
                // エラー
                purchaseProductFinish( ePurchaseResult.Error, "決済エラーが発生しました。", null );
                return;
            }
            // 購入データ作成
            PurchaseData purchaseData = new PurchaseData(BuyData.id, BuyData.price, purchase.OriginalJson, purchase.Signature);

            // フィンクスで使うため追加
            AdjustManager.SendAdjustBuyEvent(BuyData);
            // パーティートラック
            PartyTrackData.SendPayment(BuyData);
            
            Debug.Log("Start SendUnsentBuyData");
			// purchaseData is not saved here. SendUnsentBuyData first queries inventory, whose
			// handler saves and consumes the owned item, and then sends all saved records. After
			// that, the purchase is reported OK.
			SendUnsentBuyData(()=>
			{
				Debug.Log ("purchaseProductFinish");
				purchaseProductFinish( ePurchaseResult.OK, string.Empty, BuyData );
			});
		}
    }

    void instance_RakutenOnQueryInventoryFinished(IabResult result, IabInventory inventory)
    {
        // Every owned SKU must have a row in the master data. Each purchase is saved before it is
        // consumed, so the receipt is kept after the store drops the item.
        Debug.Log("instance_RakutenOnQueryInventoryFinished:" + inventory.ToString());
        
        // 購入アイテムの取得
        List<IabPurchase> purchaseList = inventory.getAllPurchases();
        System.Collections.Generic.List<CIMstStore> mstStore = DataControllerBase.GetMasterStore( this,
                                                                    "platform = " + (int) Utiles.getPlatformType());
        foreach(IabPurchase purchase in purchaseList)
        {
            CIMstStore BuyData = mstStore.Find(a => a.product_id == purchase.Sku);

            PurchaseData purchaseData = new PurchaseData(BuyData.id, BuyData.price, purchase.OriginalJson, purchase.Signature);
            AddBuyData(purchaseData);

            RakutenIabManager.instance.Consume(purchase.Sku);
        }

        if( QueryInventoryFinish != null )
        {
            QueryInventoryFinish();
            QueryInventoryFinish = null;
        }
    }
    
    void instance_RakutenOnSetupFinished()
    {
        RakutenIabManager.instance.InitBilling();
    }
    
    void instance_RakutenOnAppInitBIllingFinished(IabResult result)
    {
        // A response of zero is success in the billing result codes. Any other value disables
        // billing for this session.
        if( result.Response != 0 )
        {
            IsReady   = false;
            IsSupport = false;
            return;
        }

        IsReady = true;
    }
    #endregion
    #region Google
    void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error );
    }
    
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase );
    }
    
    void purchaseFailedEvent(string error, int response)
    {
        Debug.Log("purchaseFailedEvent: " + error );
        // The handler treats an empty error string as a user cancel.
        if( string.IsNullOrEmpty(error) == true )
        {
            purchaseProductFinish( ePurchaseResult.Cancel, string.Empty, null );
        }
        else 
        {
            purchaseProductFinish( ePurchaseResult.Error, error, null );
        }
    }
    
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        // シート内にの商品のデータですか。
        CIMstStore BuyData = this.mStoreList.Find(a => a.product_id == purchase.productId);
        // 見つからなかったらエラーに
        if (BuyData == null)
        {
            // エラー
            purchaseProductFinish(ePurchaseResult.Error, string.Format("決済エラー！\n「{0}」がマスターデータにありません",purchase.productId), null);
            return;
        }
        // 購入データ作成
        PurchaseData purchaseData = new PurchaseData( BuyData.id , BuyData.price ,purchase.originalJson, purchase.signature);
        Debug.Log("OnPurchase:" + purchaseData.receipt);
        Debug.Log("purchase_data.signature = [" + purchaseData.Signature + "]");

        // 念のため保存しとくか
        AddBuyData(purchaseData);
        
        // フィンクスで使うため追加
        AdjustManager.SendAdjustBuyEvent(BuyData);
        // パーティートラック
        
        PartyTrackData.SendPayment(BuyData);

        // アイテムの消費
        GoogleIAB.consumeProduct(purchase.productId);

        // サーバーに送る処理(ローカルに保存してるデータも削除します)
        System.Action SendServer = () =>
        {
            // 送信したので削除
            DelBuyData(purchaseData);

            purchaseProductFinish( ePurchaseResult.OK, string.Empty, BuyData );
        };
        // Because the record was already saved, a failed send or a closed app still leaves the
        // receipt for a later resend.
        CShop shop_data = new CShop();
        shop_data.purchase( this, purchaseData.StoreId,purchaseData.receipt,
                             purchaseData.Signature, delegate( bool sendResult )
        {
            if( sendResult == true)
            {
                SendServer();
            }
            else
            {
                // エラー
                purchaseProductFinish( ePurchaseResult.Error, "決済エラーが発生しました。", null );
            }
        },
        new NetworkTemplate.NonBasePopUp());
    }
    
    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }
    
    void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }
    
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
        Prime31.Utils.logObject(purchases);
        Prime31.Utils.logObject(skus);

        // The yen sign and thousands separators are stripped before parsing. For example, "￥1,200"
        // becomes "1200" and then 1200.
        this.ShopPriceData = new System.Collections.Generic.Dictionary<string, int>();

        foreach ( GoogleSkuInfo skuInfo in skus)
        {
            string tempPrice = skuInfo.price.Replace("￥", string.Empty).Replace(",", string.Empty);
            this.ShopPriceData.Add( skuInfo.productId, System.Convert.ToInt32(tempPrice));
        }
        if( QueryInventoryFinish != null )
        {
            QueryInventoryFinish();
            QueryInventoryFinish = null;
        }
    }
    
    void billingNotSupportedEvent( string error )
    {
        Debug.Log("billingNotSupportedEvent: " + error );
        // With IsSupport false, later Setup calls return early and do not start the store again.
        IsReady   = false;
        IsSupport = false;
    }
    
    void billingSupportedEvent()
    {
        Debug.Log( "billingSupportedEvent" );
        IsReady = true;
    }

    #endregion
    /// <summary>
    /// 購入データの読込
    /// </summary>
    void LoadBuyData()
    {
        // The list starts empty when nothing is saved. The saved text is decrypted with the user
        // id and UUID, so it reads back only under the same pair that saved it.
        this.m_BuyData = new List<PurchaseData>();
        if( CHash.isExistKey(chash_key.PURCHASE_DATA) == true )
        {
            #region 項目初期化
            string str = CHash.Get<string>(chash_key.PURCHASE_DATA);
            string tempStr = AESEncryption.AES_decrypt( Utiles.getUserID(),Utiles.getUUID(), str );
            
            this.m_BuyData = JsonMapper.ToObject< List<PurchaseData>>( tempStr );
            #endregion
        }
    }


    /// <summary>
    /// 保存されている購入データに追加
    /// </summary>
    void AddBuyData( PurchaseData inData )
    {
        // Each change is written to storage immediately, so a record survives an app exit between
        // purchase and send.
        m_BuyData.Add( inData );
        // 保存
        SaveBuyData();
    }

    void DelBuyData( PurchaseData delData )
    {
        // Removal matches by reference, so delData must be the same object that was added.
        m_BuyData.Remove( delData );
        // 保存
        SaveBuyData();
    }

    /// <summary>
    /// Drops all unsent records and saves the empty list.
    /// </summary>
    public void ClearBuyData()
    {
        m_BuyData = new List<PurchaseData>();
        // 保存
        SaveBuyData();
    }

    /// <summary>
    /// 購入データを保存
    /// </summary>
    void SaveBuyData()
    {
        // The whole list is serialized, encrypted with the same user id and UUID pair that
        // LoadBuyData uses, and stored under one key.
        string str = JsonMapper.ToJson( m_BuyData );
        string Encstr = AESEncryption.AES_encrypt( Utiles.getUserID(), Utiles.getUUID(),str);
        CHash.Add( chash_key.PURCHASE_DATA, Encstr );
    }

    /// <summary>
    /// 月額会員になっているか確認
    /// </summary>
    public void CheckMonthlyFee(store_type StoreType , Action<bool> EndAction)
    {
        // NONE answers false without a network call. Otherwise the server verifies the
        // subscription, and only a result_code of 1 counts as subscribed.
        if (StoreType == store_type.NONE)
        {
            EndAction(false);
            return;
        }
		CUser data = new CUser();
        data.verifySubscription( this, delegate( CIUserSubscription res)
        {
            if (res != null)
            {
				if (res.result_code == 1)
				{
                    EndAction(true);
				}
				else
				{
                    EndAction(false);
				}
			}
			else
			{
                EndAction(false);
			}
        }, null);
    }
    /// <summary>
    /// 課金の状態を変える
    /// </summary>
    public bool SetCheckMonthlyFee(bool flg)
    {
    // Stores the flag and returns the value just set.
    MonthlyFeeFlg = flg;

    return MonthlyFeeFlg;
    }
    #endregion
}
