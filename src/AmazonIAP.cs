/*
 * Connects the shop UI to the Amazon in-app purchasing service through one persistent component.
 * On Start it registers response listeners, requests product data for all four SKUs and wires the
 * shop buttons. A successful product-data response sets inited and fills the button prices. Until
 * then, clicks only show a connection message. The purchase response grants crystals or disables
 * banner ads by SKU, reports fulfillment, refreshes the shop and closes the progress popup, while
 * RestorePurchase and its response re-apply an owned no-ads receipt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.amazon.device.iap.cpt;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AmazonIAP : MonoBehaviour
{
    /// <summary>
    /// Cached singleton, set by Awake or lazily by the instance getter.
    /// </summary>
    private static AmazonIAP _instance = null;

    /// <summary>
    /// Index-matched to idAmazonConsumable: the click handler for button i buys SKU i, so the
    /// button count must not exceed the SKU count.
    /// </summary>
    public InAppButtonScript[] consumableButtons;
    public InAppButtonScript[] nonConsumableButtons;
    public Button restoreButton;
    public StickmanShopPopup shopPopup;
    public PurchaceMessagePopup messagePopup;
    public PopupPanel purchaseProgress;

    private IAmazonIapV2 iapService;
    /// <summary>
    /// Filled only by a successful product-data response and null before that; the Get*Data lookups
    /// read it directly.
    /// </summary>
    private Dictionary<string, ProductData> productDataMap;
    /// <summary>
    /// Becomes true on the first successful product-data response and gates purchases, price
    /// display and the cross-ad click path.
    /// </summary>
    private bool inited;

    /// <summary>
    /// Order matters: EventHandler grants 20, 60 and 120 crystals for entries 0, 1 and 2.
    /// </summary>
    private readonly string[] idAmazonConsumable = { "com.elvonor.StickedManFighting2_lcsdkv3tmpia.small", "com.elvonor.StickedManFighting2_lcsdkv3tmpia.medium", "com.elvonor.StickedManFighting2_lcsdkv3tmpia.large" };
    private readonly string[] idAmazonNonConsumable = { "com.elvonor.StickedManFighting2_lcsdkv3tmpia.noads" };

    /// <summary>
    /// Resolves in order: cached field, then a search of the scene, then a new GameObject carrying
    /// this component.
    /// </summary>
    public static AmazonIAP instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AmazonIAP>();
            }

            if (_instance == null)
            {
                GameObject obj = new GameObject("AmazonIAP");
                _instance = obj.AddComponent<AmazonIAP>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        // Overwrites the cached instance even if another one was already found.
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        iapService = AmazonIapV2Impl.Instance;

        // Handlers are removed before being added so the shared service does not hold this
        // component's handlers twice.
        iapService.RemovePurchaseResponseListener(EventHandler);
        iapService.RemoveGetProductDataResponseListener(EventHandlerGetProductData);
        iapService.RemoveGetPurchaseUpdatesResponseListener(EventHadlerRestorePurchases);

        iapService.AddPurchaseResponseListener(EventHandler);
        iapService.AddGetProductDataResponseListener(EventHandlerGetProductData);
        iapService.AddGetPurchaseUpdatesResponseListener(EventHadlerRestorePurchases);

        // All four SKUs go in one request; the reply arrives asynchronously in
        // EventHandlerGetProductData.
        SkusInput skusInput = new SkusInput();
        skusInput.Skus = new List<string>();

        for (int i = 0; i < idAmazonConsumable.Length; i++)
        {
            skusInput.Skus.Add(idAmazonConsumable[i]);
        }

        for (int i = 0; i < idAmazonNonConsumable.Length; i++)
        {
            skusInput.Skus.Add(idAmazonNonConsumable[i]);
        }

        iapService.GetProductData(skusInput);

        // Buttons are wired before product data arrives, which is why every click handler checks
        // inited.
        addButtonListeners();

        // Clicking the cross-promotion ad is routed to the no-ads purchase in CrossClickedHandler.
        AMEvents.Ad.EnableCross(false);
        AMEvents.Ad.CrossClicked += CrossClickedHandler;
    }

    /// <summary>
    /// Replaces every UI reference at once, then rewires listeners and prices against the new
    /// objects.
    /// </summary>
    public void InitShopPopup(StickmanShopPopup shopPopup, InAppButtonScript[] consumableButtons, InAppButtonScript[] nonConsumableButtons, PurchaceMessagePopup messagePopup, PopupPanel purchaseProgressPopup, Button restorePurchaseButton)
    {
        this.shopPopup = shopPopup;
        this.consumableButtons = consumableButtons;
        this.nonConsumableButtons = nonConsumableButtons;
        this.messagePopup = messagePopup;
        this.purchaseProgress = purchaseProgressPopup;
        this.restoreButton = restorePurchaseButton;
        InitExistingGui();
    }

    private void InitExistingGui()
    {
        Debug.Log("message" + messagePopup);
        // Each call adds another listener; closing the message popup closes the progress popup
        // after the delay in ClosePurchaseProgressPopup.
        if (messagePopup != null)
        {
            messagePopup.panel.onClosePanel.AddListener(
                () => { StartCoroutine(ClosePurchaseProgressPopup()); });
        }
        if (restoreButton != null)
        {
            restoreButton.onClick.AddListener(RestorePurchase);
        }
        // Prices are set here only if product data already arrived; otherwise
        // EventHandlerGetProductData sets them when it does.
        if (productDataMap != null)
        {
            InitAllPrices();
        }
        addButtonListeners();
        shopPopup.UpdateInAppButtons();
    }

    /// <summary>
    /// Does nothing before inited. For each consumable button it shows the store price of the SKU
    /// at the same index and hides the buy text.
    /// </summary>
    void InitAllPrices()
    {
        if (inited)
        {
            if (consumableButtons != null)
            {
                for (int i = 0; i < consumableButtons.Length; i++)
                {
                    consumableButtons[i].price.text = GetConsumableData(i).Price;
                    consumableButtons[i].price.gameObject.SetActive(true);
                    consumableButtons[i].buyText.gameObject.SetActive(false);
                }
            }

            if (nonConsumableButtons != null)
            {
                for (int i = 0; i < nonConsumableButtons.Length; i++)
                {
                    nonConsumableButtons[i].price.text = "$9.99";
                    nonConsumableButtons[i].price.gameObject.SetActive(true);
                    nonConsumableButtons[i].buyText.gameObject.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// When inited, it opens the no-ads panel and invokes the remove-ads button's onClick, so the
    /// regular purchase flow runs. Otherwise it shows a connection message and shows an
    /// interstitial once that message closes.
    /// </summary>
    void CrossClickedHandler()
    {
        if (inited)
        {
            if (shopPopup != null)
            {
                shopPopup.OpenNoAdsPanel();
                shopPopup.removeAdsButton.button.onClick.Invoke();
            }
        }
        else
        {
            messagePopup.panel.onClosePanel.AddListener(ShowAdOnClosePanel);
            ShowMessage("CheckInternetConnection");
        }
    }

    void ShowAdOnClosePanel()
    {
        AMEvents.Ad.Interstitial.Show();
    }

    /// <summary>
    /// RemoveAllListeners comes first because this runs from both Start and InitExistingGui;
    /// without it, one click would send several purchase requests.
    /// </summary>
    void addButtonListeners()
    {
        for (int i = 0; i < consumableButtons.Length; i++)
        {
            // Copying i gives each closure its own index; capturing i itself would leave every
            // handler reading the final value, equal to Length, which is out of range.
            int index = i;

            consumableButtons[i].button.onClick.RemoveAllListeners();
            consumableButtons[i].button.onClick.AddListener(() =>
            {
                if (inited)
                {
                    // The progress panel stays open until EventHandler receives the purchase
                    // response.
                    purchaseProgress.OpenPanel();
                    Debug.Log("SKU = " + idAmazonConsumable[index]);
                    SkuInput skuInput = new SkuInput();
                    skuInput.Sku = idAmazonConsumable[index];
                    iapService.Purchase(skuInput);
                    AnalytiAll.EventManager.ButtonClick(string.Format("Inapp_item_button_click.{0}", idAmazonConsumable[index]));
                }
                else
                {
                    ShowMessage("CheckInternetConnection", true);
                }
            });
        }

        //nonconsumable buttons

        for (int i = 0; i < nonConsumableButtons.Length; i++)
        {
            int index = i;
            nonConsumableButtons[i].button.onClick.RemoveAllListeners();
            nonConsumableButtons[i].button.onClick.AddListener(() =>
            {
                if (inited)
                {
                    purchaseProgress.OpenPanel();
                    print("tiknul na noads");
                    Debug.Log("SKU = " + idAmazonNonConsumable[index]);
                    SkuInput skuInput = new SkuInput();
                    skuInput.Sku = idAmazonNonConsumable[index];
                    iapService.Purchase(skuInput);
                    AnalytiAll.EventManager.ButtonClick(string.Format("Inapp_item_button_click.{0}", idAmazonNonConsumable[index]));
                }
                else
                {
                    ShowMessage("CheckInternetConnection", true);
                }
            });
        }
    }

    /// <summary>
    /// Handles every purchase response. sku stays empty unless the status is SUCCESSFUL, so none of
    /// the SKU branches can match on other statuses.
    /// </summary>
    void EventHandler(PurchaseResponse args)
    {
        string status = args.Status;
        string requestId = args.RequestId;
        string customerId = args.AmazonUserData.UserId;
        string marketplace = args.AmazonUserData.Marketplace;
        string receiptId = String.Empty;
        long cancelDate, purchaseDate;
        string sku = string.Empty, productType = string.Empty;

        if (status == "SUCCESSFUL")
        {
            receiptId = args.PurchaseReceipt.ReceiptId;
            cancelDate = args.PurchaseReceipt.CancelDate;
            purchaseDate = args.PurchaseReceipt.PurchaseDate;
            sku = args.PurchaseReceipt.Sku;
            productType = args.PurchaseReceipt.ProductType;
        }

        Debug.Log("EVENT HANDLER!!!!!");

        // Example: a successful response for consumable SKU 1 reports the receipt as FULFILLED and
        // adds 60 crystals.
        if (sku == idAmazonConsumable[0] && status == "SUCCESSFUL")
        {
            // Reports the receipt as fulfilled to the service once the reward has been handled in
            // this branch.
            NotifyFulfillmentInput fulfillmentInput = new NotifyFulfillmentInput();
            fulfillmentInput.ReceiptId = receiptId;
            fulfillmentInput.FulfillmentResult = "FULFILLED";
            iapService.NotifyFulfillment(fulfillmentInput);

            PlayerStickmanProfile.AddCrystal(20);

            Debug.Log("InApp 1 bought");
        }
        else if (sku == idAmazonConsumable[1] && status == "SUCCESSFUL")
        {
            NotifyFulfillmentInput fulfillmentInput = new NotifyFulfillmentInput();
            fulfillmentInput.ReceiptId = receiptId;
            fulfillmentInput.FulfillmentResult = "FULFILLED";
            iapService.NotifyFulfillment(fulfillmentInput);

            PlayerStickmanProfile.AddCrystal(60);

            Debug.Log("InApp 2 bought");
        }
        else if (sku == idAmazonConsumable[2] && status == "SUCCESSFUL")
        {
            NotifyFulfillmentInput fulfillmentInput = new NotifyFulfillmentInput();
            fulfillmentInput.ReceiptId = receiptId;
            fulfillmentInput.FulfillmentResult = "FULFILLED";
            iapService.NotifyFulfillment(fulfillmentInput);

            PlayerStickmanProfile.AddCrystal(120);

            Debug.Log("InApp 3 bought");
        }




        // A separate check from the consumable chain. The no-ads receipt is also reported as
        // fulfilled, then the banner is disabled and buyNOAD is set to false.
        if (sku == idAmazonNonConsumable[0] && status == "SUCCESSFUL")
        {
            NotifyFulfillmentInput fulfillmentInput = new NotifyFulfillmentInput();
            fulfillmentInput.ReceiptId = receiptId;
            fulfillmentInput.FulfillmentResult = "FULFILLED";
            iapService.NotifyFulfillment(fulfillmentInput);

            AMEvents.Ad.Banner.DisableAd();

            BaseProfile.instance.buyNOAD = false;
            Debug.Log("NoAds");
        }
        // The shop refresh and the progress-panel close run for every status; only FAILED also
        // shows a message and logs analytics.
        shopPopup.UpdateInAppButtons();
        if (status == "FAILED")
        {
            Debug.Log("PURCHASE FAILED");
            ShowPurchaseFailedMessage();
            AnalytiAll.EventManager.InappPurchaseFailed(sku);
        }

        purchaseProgress.ClosePanel();
    }

    /// <summary>
    /// Only a SUCCESSFUL status sets inited and stores the map. Any other status returns early with
    /// inited unchanged, and nothing here sends the request again.
    /// </summary>
    public void EventHandlerGetProductData(GetProductDataResponse productData)
    {
        Debug.Log("Get Product Data status: " + productData.Status);
        if (productData.Status == "SUCCESSFUL")
        {
            inited = true;
            print("Shop Inited");
        }

        else
        {
            Debug.Log("Get Product Data status: " + productData.Status);
            return;
        }

        Debug.Log("EventHandlerGetProductData");

        productDataMap = productData.ProductDataMap;
        InitAllPrices();
    }

    /// <summary>
    /// TryGetValue leaves the result null when the SKU is missing from the map; the index must be 0
    /// to 2.
    /// </summary>
    public ProductData GetConsumableData(int consumableIndex)
    {
        ProductData consumableData;

        productDataMap.TryGetValue(idAmazonConsumable[consumableIndex], out consumableData);

        return consumableData;
    }

    public ProductData GetNonConsumableData(int nonConsumableIndex)
    {
        ProductData consumableData;

        productDataMap.TryGetValue(idAmazonNonConsumable[nonConsumableIndex], out consumableData);

        return consumableData;
    }

    /// <summary>
    /// Waits 30 end-of-frame yields, which is about 30 rendered frames, before closing the progress
    /// panel.
    /// </summary>
    IEnumerator ClosePurchaseProgressPopup()
    {
        int delayShow = 30;
        for (int i = 0; i < delayShow; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        purchaseProgress.ClosePanel();
    }

    /// <summary>
    /// Reset set to true asks the service for the full purchase history rather than only the
    /// changes since the last request.
    /// </summary>
    public void RestorePurchase()
    {
        ResetInput resetInput = new ResetInput();
        resetInput.Reset = true;
        iapService.GetPurchaseUpdates(resetInput);
    }
    /// <summary>
    /// Only a no-ads receipt with CancelDate 0, meaning not cancelled, re-applies the purchase;
    /// consumable receipts are ignored.
    /// </summary>
    public void EventHadlerRestorePurchases(GetPurchaseUpdatesResponse purchasesUpdates)
    {
        Debug.Log("Status = " + purchasesUpdates.Status);
        if (purchasesUpdates.Status == "SUCCESSFUL")
        {
            List<PurchaseReceipt> list = purchasesUpdates.Receipts;
            Debug.Log(string.Empty + list.Count);

            if (list.Count > 0)
            {
                foreach (PurchaseReceipt item in list)
                {
                    if (item.Sku == idAmazonNonConsumable[0] && item.CancelDate == 0)
                    {
                        Debug.Log("Banner Buy");
                        AMEvents.Ad.Banner.DisableAd();
                        BaseProfile.instance.buyNOAD = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the popup is already open, the new message is dropped, not queued. When localize is
    /// true, message is used as a key for Localization.GetText.
    /// </summary>
    public void ShowMessage(string message, bool localize = true)
    {
        if (messagePopup.panel.isShowing)
        {
            Debug.LogError("Message popup already shown");
            return;
        }
        if (localize)
        {
            messagePopup.message.text = Localization.GetText(message);
        }
        else
        {
            messagePopup.message.text = message;
        }
        messagePopup.panel.OpenPanel();
    }

    public void ShowNoConnectMessage()
    {
        ShowMessage("connection_lost");
        // Closing this message also closes the progress popup and the shop; each call adds the
        // listeners again.
        messagePopup.panel.onPanelClosed.AddListener(purchaseProgress.ClosePanel);
        messagePopup.panel.onPanelClosed.AddListener(shopPopup.ClosePanel);
    }

    public void ShowPurchaseFailedMessage()
    {
        Debug.Log("SHOW PURCHASE FAILED");
        ShowMessage("purchase_failed");
        // Closing the failure message also closes the purchase progress panel.
        messagePopup.panel.onPanelClosed.AddListener(purchaseProgress.ClosePanel);
    }
}
