/*
 * Wraps Unity IAP for the game's consumable products, each Sku enum value being registered under
 * its name. InitializePurchasing builds the product configuration and starts Unity's asynchronous
 * initialization. The stored initialization callback runs on success, on failure, or at once if
 * the store is already set up. A purchase goes through BuyConsumable, which saves the completion
 * callback; ProcessPurchase later calls it with true, or OnPurchaseFailed calls it with false.
 * Only one initialization callback and one completion callback are held at a time, so a new call
 * replaces the pending one.
 */
using FSG.Log;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


public class IAPManager : FSGSingleton<IAPManager>, IStoreListener {
  private Action<bool> _onCompletionAction;
  private Action       _onInitializationCallback;


  public Dictionary<Sku, Product> ProductsList { get; private set; }

  
  /// <summary>
  /// Static, so the controller and extensions obtained by one initialization are shared by every
  /// instance; IsInitialized needs both to be set.
  /// </summary>
  private static IStoreController    _storeController;
  private static IExtensionProvider _storeExtensionProvider;


  public bool IsInitialized() {
    return _storeController != null && _storeExtensionProvider != null;

  }


  private void Start() {
    InitializePurchasing(null);
  }


  /// <summary>
  /// The callback is called whether initialization succeeds or fails, so callers should check
  /// IsInitialized inside it.
  /// </summary>
  public void InitializePurchasing(Action OnSuccess) {
    _onInitializationCallback = OnSuccess;
    if (IsInitialized()) {
      _onInitializationCallback?.Invoke();
      return;
    }

    var module = StandardPurchasingModule.Instance();

    var builder = ConfigurationBuilder.Instance(module);
    builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = false;

    // Product ids are the enum names. OnInitialized parses them back with Enum.Parse, so a store
    // id that does not match a Sku name would throw there.
    foreach (var skuString in Enum.GetValues(typeof(Sku))) {
      builder.AddProduct(skuString.ToString(), ProductType.Consumable);
    }

    UnityPurchasing.Initialize(this, builder);
  }

  public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
    FSGDebug.Log("OnInitialized: PASS");
    _storeController = controller;

    Product[] allProducts = _storeController.products.all;

    _storeExtensionProvider = extensions;
    // The callback runs before ProductsList is built, so on a first initialization it still sees
    // the previous value of ProductsList.
    _onInitializationCallback?.Invoke();

    FSGDebug.LogFormat("IAP Adding {0} products.", allProducts.Length);

    ProductsList = new Dictionary<Sku, Product>(allProducts.Length);
    foreach (Product product in allProducts) {
      ProductsList.Add((Sku)Enum.Parse(typeof(Sku), product.definition.id), product);
    }
  }

  public void OnInitializeFailed(InitializationFailureReason error) {
    FSGDebug.LogFormat("OnInitializeFailed InitializationFailureReason: {0}", error);
    _onInitializationCallback?.Invoke();
  }
  
  

  /// <summary>
  /// If BuyProductID cannot start the purchase it only logs, so onCompletion is not called on those
  /// paths.
  /// </summary>
  public void BuyConsumable(Sku sku, Action<bool> onCompletion) {
    _onCompletionAction = onCompletion;
    BuyProductID(sku.ToString());
  }
  
  private void BuyProductID(string productId) {
    if (IsInitialized()) {
      Product product = _storeController.products.WithID(productId);

      if (product != null && product.availableToPurchase) {
        FSGDebug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
        _storeController.InitiatePurchase(product);
      }
      else {
        FSGDebug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
      }
    }
    else {
      FSGDebug.Log("BuyProductID FAIL. IAP module not initialized.");
    }
  }

  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvents) {
    // Enum.IsDefined with a string checks the id against Sku names. Complete tells Unity IAP the
    // consumable is finished; Pending leaves the transaction open so the store delivers it again
    // later.
    if (Enum.IsDefined(typeof(Sku), purchaseEvents.purchasedProduct.definition.id)) {
      _onCompletionAction?.Invoke(true);

      Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'. TODO Add coins here",
        purchaseEvents.purchasedProduct.definition.id));

      FSGSingleton<PlayFabManager>.Instance.SendPlayfabCompletedPurchaseEvent(purchaseEvents);

      return PurchaseProcessingResult.Complete;
    }

    FSGDebug.LogErrorFormat("{0} is not a valid product.", purchaseEvents.purchasedProduct.definition.id);
    return PurchaseProcessingResult.Pending;
  }

  public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
    _onCompletionAction?.Invoke(false);
    FSGDebug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
      product.definition.storeSpecificId, failureReason));

    FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("IAPCancelledPurchase",
      new Dictionary<string, object> { { "SKU", product.definition.storeSpecificId } });
  }

  public void RestorePurchases() {
    if (!IsInitialized()) {
      Debug.Log("RestorePurchases FAIL. Not initialized.");
      return;
    }

    if (Application.platform == RuntimePlatform.IPhonePlayer ||
        Application.platform == RuntimePlatform.OSXPlayer) {
      Debug.Log("RestorePurchases started ...");
    }
    else {
      Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
    }
  }
}
