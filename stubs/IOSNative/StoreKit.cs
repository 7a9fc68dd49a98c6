// Stand-in for IOS Native's StoreKit front (IOSInAppPurchaseManager and its product and result
// types). There is no App Store here, so the store answers unpaid: LoadStore reports failure and
// leaves no products, and every purchase fails. Both answers come later on the main thread, as
// StoreKit's do.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;

public enum InAppPurchaseState { Purchased, Restored, Failed }

public class IOSProductTemplate
{
    public IOSProductTemplate(string id) { Id = id; }
    public string Id { get; }
    public string DisplayName { get; } = "";
    public string Description { get; } = "";
    public float Price { get; }
    public string LocalizedPrice { get; } = "";
    public string CurrencySymbol { get; } = "";
    public string CurrencyCode { get; } = "";
}

public class IOSStoreKitResult : Result
{
    public IOSStoreKitResult(string productIdentifier, InAppPurchaseState state, string receipt, Error error) : base(error)
    {
        ProductIdentifier = productIdentifier;
        State = state;
        Receipt = receipt;
    }
    public string ProductIdentifier { get; }
    public InAppPurchaseState State { get; }
    public string Receipt { get; }
}

public class IOSInAppPurchaseManager : Singleton<IOSInAppPurchaseManager>
{
    // StoreKit's SKErrorUnknown and SKErrorStoreProductNotAvailable.
    const int ErrorUnknown = 0, ErrorProductNotAvailable = 5;

    readonly List<string> m_ProductIds = new List<string>();

    public static event Action<Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;

    /// <summary>The products the store reported: none, since it never loads.</summary>
    public List<IOSProductTemplate> Products { get; } = new List<IOSProductTemplate>();
    public bool IsStoreLoaded => false;

    public void AddProductId(string productId)
    {
        if (!m_ProductIds.Contains(productId)) m_ProductIds.Add(productId);
    }

    /// <summary>The loaded product with that id, or a bare template carrying only the id.</summary>
    public IOSProductTemplate GetProductById(string productId)
    {
        foreach (IOSProductTemplate p in Products)
            if (p.Id == productId) return p;
        return new IOSProductTemplate(productId);
    }

    public void LoadStore(bool forceLoad)
    {
        Error error = new Error(ErrorUnknown, "Cannot connect to the App Store: there is none here (product ids asked for: " + m_ProductIds.Count + ")");
        StandIn.Engine.Post(() => OnStoreKitInitComplete?.Invoke(new Result(error)));
    }

    public void BuyProduct(string productId)
    {
        Error error = new Error(ErrorProductNotAvailable, "Product not available: " + productId);
        Post(new IOSStoreKitResult(productId, InAppPurchaseState.Failed, "", error));
    }

    static void Post(IOSStoreKitResult result) => StandIn.Engine.Post(() => OnTransactionComplete?.Invoke(result));
}
