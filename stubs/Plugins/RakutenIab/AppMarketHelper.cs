// Stands in for the Rakuten app-market IAB helper (AppMarketHelper, its callback, IabResult, IabInventory, IabPurchase, IabSkuDetails): the market answers, but nothing is paid, so every purchase fails as not paid and the licence check finds no licence.
using System.Collections.Generic;
using UnityEngine;

public interface AppMarketHelperCallback
{
    void OnAppMarketSetupFinished();
    void OnAppMarketError(string action, string message);
    void OnInitBIllingFinished(IabResult result);
    void OnIabQueryInventoryFinished(IabResult result, IabInventory inventory);
    void OnIabPurchaseFinished(IabResult result, IabPurchase purchase);
    void OnIabSubscriptionPurchaseFinished(IabResult result, IabPurchase purchase);
    void OnIabConsumeFinished(IabResult result, IabPurchase purchase);
    void OnIabError(string action, string message);
    void OnIabQuerySkuDetailsFinished(IabResult result, Dictionary<string, IabSkuDetails> skuDetailsDictionary);
    void OnInitLicenseFinished();
    void OnLicenseCheckFinished(bool isSucceed, bool isLicensed);
}

public class AppMarketHelper : MonoBehaviour
{
    private AppMarketHelperCallback callback;

    public void SetUp(AppMarketHelperCallback callback, string base64PublicKey)
    {
        this.callback = callback;
        callback.OnAppMarketSetupFinished();
    }

    public void InitBilling()
    {
        callback.OnInitBIllingFinished(new IabResult(IabResult.BILLING_RESPONSE_RESULT_OK, "Setup successful."));
    }

    public void CheckLicense()
    {
        callback.OnLicenseCheckFinished(true, false);
    }

    public void LaunchPurchaseFlow(string sku, string payload)
    {
        callback.OnIabPurchaseFinished(NotPaid(sku), null);
    }

    public void LaunchSubscriptionPurchaseFlow(string sku, string payload)
    {
        callback.OnIabSubscriptionPurchaseFinished(NotPaid(sku), null);
    }

    public void Consume(string sku)
    {
        callback.OnIabConsumeFinished(new IabResult(IabResult.IABHELPER_INVALID_CONSUMPTION, "Item not owned: " + sku), null);
    }

    public void QueryInventory()
    {
        callback.OnIabQueryInventoryFinished(new IabResult(IabResult.BILLING_RESPONSE_RESULT_OK, "Inventory refresh successful."), new IabInventory());
    }

    public void QuerySkuDetails(string[] skus)
    {
        // The market holds no details for any sku.
        callback.OnIabQuerySkuDetailsFinished(new IabResult(IabResult.BILLING_RESPONSE_RESULT_OK, "No sku details."), new Dictionary<string, IabSkuDetails>());
    }

    private static IabResult NotPaid(string sku)
    {
        return new IabResult(IabResult.BILLING_RESPONSE_RESULT_ERROR, "Purchase of " + sku + " failed: not paid");
    }
}

public class IabResult
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int BILLING_RESPONSE_RESULT_ERROR = 6;
    public const int IABHELPER_ERROR_BASE = -1000;
    public const int IABHELPER_REMOTE_EXCEPTION = -1001;
    public const int IABHELPER_BAD_RESPONSE = -1002;
    public const int IABHELPER_VERIFICATION_FAILED = -1003;
    public const int IABHELPER_SEND_INTENT_FAILED = -1004;
    public const int IABHELPER_USER_CANCELLED = -1005;
    public const int IABHELPER_UNKNOWN_PURCHASE_RESPONSE = -1006;
    public const int IABHELPER_MISSING_TOKEN = -1007;
    public const int IABHELPER_UNKNOWN_ERROR = -1008;
    public const int IABHELPER_SUBSCRIPTIONS_NOT_AVAILABLE = -1009;
    public const int IABHELPER_INVALID_CONSUMPTION = -1010;

    public IabResult(int response, string message)
    {
        Response = response;
        Message = message;
    }

    public int Response { get; private set; }
    public string Message { get; private set; }

    public bool IsSuccess()
    {
        return Response == BILLING_RESPONSE_RESULT_OK;
    }

    public bool IsFailure()
    {
        return !IsSuccess();
    }

    public override string ToString()
    {
        return "IabResult: " + Message + " (response: " + Response + ")";
    }
}

public class IabInventory
{
    private readonly List<IabPurchase> purchases = new List<IabPurchase>();

    public List<IabPurchase> getAllPurchases()
    {
        return new List<IabPurchase>(purchases);
    }

    public override string ToString()
    {
        return "IabInventory: " + purchases.Count + " purchases";
    }
}

public class IabPurchase
{
    public string Sku;
    public string OriginalJson;
    public string Signature;
}

public class IabSkuDetails
{
    public string Price;
}
