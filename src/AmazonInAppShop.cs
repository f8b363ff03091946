/*
 * Runs the Amazon IAP v2 in-app store for the game. Start keeps the component only when the
 * build's inner ID ends in ".amazon". It then registers the store listeners, requests product data
 * for one SKU per button and wires each button to a purchase request. A product data response sets
 * the inited flag and fills in prices. A purchase response maps the SKU back to an index, confirms
 * fulfillment, then grants crystals or disables ads. A second UI can be attached through
 * InitShopPopup, whose buttons check the inited flag before buying.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using com.amazon.device.iap.cpt;
using AMConfigsParser;
using AnalytiAll;
using AMEvents;

//Example of use of Amazon IAP V2

public class AmazonInAppShop : MonoBehaviour
{

    /// <summary>
    /// Set only by a successful product data response. It gates the popup's purchase buttons and
    /// the no-connection message shown when the shop opens.
    /// </summary>
    private bool inited = false;
    //Data for show product
    readonly string[] consumableID = new string[] { "Small_Pack", "Medium_Pack", "Large_Pack" };

    readonly string[] nonConsumableID = new string[] { "NoAds" };

    /// <summary>
    /// Store SKUs that are requested and purchased. A SKU's index picks the crystal reward in
    /// EventHandler: 0 gives 20, 1 gives 60 and 2 gives 120.
    /// </summary>
    readonly string[] idAmazonConsumable = new string[] { "com.elvonor.StickedManFighting2_lcsdkv3tmpia.small",
        "com.elvonor.StickedManFighting2_lcsdkv3tmpia.medium", "com.elvonor.StickedManFighting2_lcsdkv3tmpia.large" };

    /// <summary>
    /// Restoring purchases checks only index 0 of this array.
    /// </summary>
    readonly string[] idAmazonNonConsumable = new string[] {"com.elvonor.StickedManFighting2_lcsdkv3tmpia.noads"};


    /// <summary>
    /// Start and EventHandlerGetProductData read the SKU at each button's index, so each button
    /// array can be no longer than its SKU array.
    /// </summary>
    public InAppButtonScript[] consumablePurchaseButton;
    public InAppButtonScript[] nonConsumableButton;
    public Button restoreButton;

    public PopupPanel shop;

    public Button shopButton;

    public StickmanShopPopup shopPopup;

    public PurchaceMessagePopup messagePopup;
    public PopupPanel purchaseProgress;

    /// <summary>
    /// Null until the first successful product data response. GetConsumableData and
    /// GetNonConsumableData read it without a null check.
    /// </summary>
    private Dictionary<string, ProductData> productDataMap;

    private IAmazonIapV2 iapService;

    private static AmazonInAppShop _instance = null;

    /// <summary>
    /// Lazy singleton. It returns the stored instance, or else searches the scene, or else creates
    /// a new GameObject carrying this component.
    /// </summary>
    public static AmazonInAppShop instance
    {
        get
        {

            if (_instance == null)
            {
                _instance = FindObjectOfType<AmazonInAppShop>();
                if (_instance == null)
                {
                    var go = new GameObject("AmazonInAppShop");
                    _instance = go.AddComponent<AmazonInAppShop>();
                }
            }

            return _instance;
        }
    }

    private void Awake()
    {
        // Each Awake overwrites the stored instance, and the object survives scene loads.
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        Main.CheckBuildParams();
        Ad.EnableCross(false);

        Debug.Log(AMConfigsParser.AMParseJsonConfig.GetAMBuildParams().innerID);
        // For example, an inner ID of "game.amazon" keeps the component. Any other ID removes it
        // before any listener is registered.
        if (!AMConfigsParser.AMParseJsonConfig.GetAMBuildParams().innerID.EndsWith(".amazon"))
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
            return;
        }
        if (shopButton)
        {
            shopButton.onClick.RemoveAllListeners();
            shopButton.onClick.AddListener(() =>
            {
                shop.OpenPanel();
            });
        }

        // Each time the shop opens, CheckShopInited shows the connection-lost message if product
        // data has not arrived yet.
        shop.onOpenPanel.AddListener(CheckShopInited);

        iapService = AmazonIapV2Impl.Instance;

        // Removing before adding leaves one subscription of each handler even if they were already
        // registered.
        iapService.RemovePurchaseResponseListener(EventHandler);
        iapService.RemoveGetProductDataResponseListener(EventHandlerGetProductData);

        iapService.AddPurchaseResponseListener(EventHandler);
        iapService.AddGetProductDataResponseListener(EventHandlerGetProductData);
        // Collects one SKU per button, in button order. The request is asynchronous and is
        // answered in EventHandlerGetProductData.
        SkusInput skusInput = new SkusInput();
        skusInput.Skus = new List<string>();
        for (int i = 0; i < consumablePurchaseButton.Length; i++)
        {
            skusInput.Skus.Add(idAmazonConsumable[i]);
        }
        for (int i = 0; i < nonConsumableButton.Length; i++)
        {
            skusInput.Skus.Add(idAmazonNonConsumable[i]);
        }
        iapService.GetProductData(skusInput);

        for (int i = 0; i < consumablePurchaseButton.Length; i++)
        {
            // Copies the loop index so that each lambda captures its own value, not the final i.
            int j = i;
            consumablePurchaseButton[i].button.onClick.RemoveAllListeners();
            consumablePurchaseButton[i].button.onClick.AddListener(() =>
            {
                Debug.Log("SKU = " + idAmazonConsumable[j]);
                SkuInput skuInput = new SkuInput();
                skuInput.Sku = idAmazonConsumable[j];

                iapService.Purchase(skuInput);
                EventManager.ButtonClick(string.Format("Inapp_item_button_click.{0}", consumableID[j]));                
            });
        }
        for (int i = 0; i < nonConsumableButton.Length; i++)
        {
            int j = i;
            nonConsumableButton[i].button.onClick.RemoveAllListeners();
            nonConsumableButton[i].button.onClick.AddListener(() =>
            {
                Debug.Log("SKU = " + idAmazonNonConsumable[j]);
                SkuInput skuInput = new SkuInput();
                skuInput.Sku = idAmazonNonConsumable[j];

                iapService.Purchase(skuInput);
                EventManager.ButtonClick(string.Format("Inapp_item_button_click.{0}", nonConsumableID[j]));                
            });
        }
        // Responses to RestorePurchase arrive here.
        iapService.AddGetPurchaseUpdatesResponseListener(EventHadlerRestorePurchases);

        Main.CheckBuildParams();

        // Disables the no-ads buttons at start if ads are already off.
        if (Ad.Banner.IsAdDisabled())
        {
            DisableNonConsumable();
        }

        // A cross-promo click acts like pressing the first no-ads button. A successful finished
        // ad-disable also disables the no-ads buttons.
        Ad.CrossClicked += CrossClickedHandler;
        Ad.FinishDisableAd += DisableAdHanlder;
    }

    /// <summary>
    /// Attaches a shop popup's UI. InitExistingGui then registers its handlers and shows prices if
    /// product data has already arrived. shopPopup must not be null.
    /// </summary>
    public void InitShopPopup(StickmanShopPopup shopPopup, InAppButtonScript[] consumableButtons, InAppButtonScript[] nonConsumableButtons, PurchaceMessagePopup messagePopup, PopupPanel purchaseProgressPopup, Button restorePurchaseButton)
    {
        this.shopPopup = shopPopup;
        consumablePurchaseButton = consumableButtons;
        nonConsumableButton = nonConsumableButtons;
        this.messagePopup = messagePopup;
        purchaseProgress = purchaseProgressPopup;
        restoreButton = restorePurchaseButton;
        InitExistingGui();
    }


    private void InitExistingGui()
    {
        if (messagePopup != null)
        {
            // Closing the message popup closes the progress popup 30 frames later through
            // ClosePurchaseProgressPopup.
            messagePopup.panel.onClosePanel.AddListener(() => { StartCoroutine(ClosePurchaseProgressPopup()); });
        }
        if (restoreButton != null)
        {
            restoreButton.onClick.AddListener(RestorePurchase);            
        }
        if (productDataMap != null)
        {
            InitAllPrices();
        }
        InitButtonsHandler();
        shopPopup.UpdateInAppButtons();
    }

    /// <summary>
    /// Without product data, these handlers show the localized "CheckInternetConnection" message
    /// instead of buying. Otherwise they open the progress popup before sending the purchase
    /// request.
    /// </summary>
    private void InitButtonsHandler()
    {
        if (consumablePurchaseButton != null)
        {
            for (int i = 0; i < consumablePurchaseButton.Length; i++)
            {
                int j = i;
                consumablePurchaseButton[i].button.onClick.AddListener(() =>
                {
                    if (isInited())
                    {
                        purchaseProgress.OpenPanel();
                        Debug.Log("SKU = " + idAmazonConsumable[j]);
                        SkuInput skuInput = new SkuInput();
                        skuInput.Sku = idAmazonConsumable[j];

                        iapService.Purchase(skuInput);
                        EventManager.ButtonClick(string.Format("Inapp_item_button_click.{0}", consumableID[j]));

                    }
                    else
                    {
                        ShowMessage("CheckInternetConnection");
                    }
                });
            }
        }
        if (nonConsumableButton != null)
        {
            for (int i = 0; i < nonConsumableButton.Length; i++)
            {
                int j = i;
                nonConsumableButton[i].button.onClick.AddListener(() =>
                {
                    if (isInited())
                    {
                        purchaseProgress.OpenPanel();
                        Debug.Log("SKU = " + idAmazonNonConsumable[j]);
                        SkuInput skuInput = new SkuInput();
                        skuInput.Sku = idAmazonNonConsumable[j];

                        iapService.Purchase(skuInput);
                        EventManager.ButtonClick(string.Format("Inapp_item_button_click.{0}", nonConsumableID[j]));

                    }
                    else
                    {
                        ShowMessage("CheckInternetConnection");
                    }
                });
            }
        }
    }

    /// <summary>
    /// Replaces each button's buy label with its store price. It does nothing until product data
    /// has arrived.
    /// </summary>
    private void InitAllPrices()
    {
        if (isInited())
        {
            if (consumablePurchaseButton != null)
            {
                for (int i = 0; i < consumablePurchaseButton.Length; i++)
                {
                    consumablePurchaseButton[i].price.text = GetConsumableData(i).Price;
                    consumablePurchaseButton[i].price.gameObject.SetActive(true);
                    consumablePurchaseButton[i].buyText.gameObject.SetActive(false);
                }
            }
            if (nonConsumableButton != null)
            {
                for (int i = 0; i < nonConsumableButton.Length; i++)
                {
                    nonConsumableButton[i].price.text = GetNonConsumableData(i).Price;
                    nonConsumableButton[i].price.gameObject.SetActive(true);
                    nonConsumableButton[i].buyText.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Messages never stack: while the popup is showing, a new message is only logged. When
    /// localize is true, the text is used as a localization key.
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
        // The message popup clears its onPanelClosed listeners whenever it opens, so these close
        // actions apply only to this message.
        messagePopup.panel.onPanelClosed.AddListener(purchaseProgress.ClosePanel);
        messagePopup.panel.onPanelClosed.AddListener(shop.ClosePanel);
    }

    public void ShowPurchaseFailedMessage()
    {
        ShowMessage("purchase_failed");
        messagePopup.panel.onPanelClosed.AddListener(purchaseProgress.ClosePanel);
    }

    /// <summary>
    /// Handles a purchase result. It first re-subscribes the listeners. It then searches the
    /// consumable SKUs, and the non-consumable SKUs only if none matched. pId becomes the matching
    /// analytics name, or stays empty for an unknown SKU.
    /// </summary>
    private void EventHandler(PurchaseResponse args)
    {
        iapService = AmazonIapV2Impl.Instance;

        iapService.RemovePurchaseResponseListener(EventHandler);
        iapService.RemoveGetProductDataResponseListener(EventHandlerGetProductData);

        iapService.AddPurchaseResponseListener(EventHandler);
        iapService.AddGetProductDataResponseListener(EventHandlerGetProductData);
        string requestId = args.RequestId;
        string userId = args.AmazonUserData.UserId; // Amazon UserId
        string marketplace = args.AmazonUserData.Marketplace; // Amazon marketplace
        string receiptId = args.PurchaseReceipt.ReceiptId;
        long cancelDate = args.PurchaseReceipt.CancelDate;
        long purchaseDate = args.PurchaseReceipt.PurchaseDate;
        string skuUserPurchased = args.PurchaseReceipt.Sku;
        string itemType = args.PurchaseReceipt.ProductType;
        string status = args.Status;
        int indexConsumable = -1;
        int indexNonConsumable = -1;


        for (int i = 0; i < idAmazonConsumable.Length; i++)
        {
            if (skuUserPurchased == idAmazonConsumable[i])
            {
                indexConsumable = i;
                break;
            }
        }
        if(indexConsumable == -1)
        {
            for (int i = 0; i < idAmazonNonConsumable.Length; i++)
            {
                if (skuUserPurchased == idAmazonNonConsumable[i])
                {
                    indexNonConsumable = i;
                    break;
                }
            }
        }

        string pId = string.Empty;

        if(indexConsumable > -1 && indexConsumable < consumableID.Length)
        {
            pId = consumableID[indexConsumable];
        }
        else if (indexNonConsumable > -1 && indexNonConsumable < nonConsumableID.Length)
        {
            pId = nonConsumableID[indexNonConsumable];
        }

        print("payment " + status);
        // Ends the wait loop in StartWaitPurchaseResponce.
        responceRecieved = true;
        if (status == "SUCCESSFUL")
        {
            // Reports the receipt to the store as fulfilled before granting the reward.
            NotifyFulfillmentInput notifyFulfillmentInput = new NotifyFulfillmentInput();
            notifyFulfillmentInput.ReceiptId = receiptId;
            notifyFulfillmentInput.FulfillmentResult = "FULFILLED";
            iapService.NotifyFulfillment(notifyFulfillmentInput);
            purchaseProgress.ClosePanel();

            // At most one of the two switches runs a case, because the non-consumable search only
            // runs when no consumable matched, and -1 matches no case. For example, a SKU at
            // consumable index 1 adds 60 crystals and leaves indexNonConsumable at -1.
            switch (indexConsumable)
            {
                case 0:
                    PlayerStickmanProfile.AddCrystal(20);
                    Debug.Log("InApp 1 bought");
                    break;
                case 1:
                    PlayerStickmanProfile.AddCrystal(60);
                    Debug.Log("InApp 2 bought");
                    break;
                case 2:
                    PlayerStickmanProfile.AddCrystal(120);
                    Debug.Log("InApp 3 bought");
                    break;
            }

            switch (indexNonConsumable)
            {
                case 0:
                    Ad.Banner.DisableAd();
                    DisableNonConsumable();
                    Debug.Log("NoAds");
                    break;
            }

            shopPopup.UpdateInAppButtons();
            EventManager.InappPurchaseCompleted(pId);
        }
        else if (status == "FAILED")
        {
            // Only "FAILED" shows a message. Any other status leaves the progress popup as it is.
            ShowPurchaseFailedMessage();
            EventManager.InappPurchaseFailed(pId);
        }
    }

    private void DisableAdHanlder(bool success)
    {
        if (success)
        {
            DisableNonConsumable();
        }
    }

    /// <summary>
    /// Makes every no-ads button non-interactable and hides its first Text child, searching
    /// inactive children too.
    /// </summary>
    private void DisableNonConsumable()
    {
        foreach (var button in nonConsumableButton)
        {
            button.button.interactable = false;
            button.GetComponentInChildren<Text>(true).enabled = false;
        }
    }

    /// <summary>
    /// Any status other than "SUCCESSFUL" is only logged. On success, it sets inited, stores the
    /// map and writes each found price into the button's first active Text child. SKUs missing from
    /// the map leave their button's text unchanged.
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

        productDataMap = productData.ProductDataMap; //Retrieves the collection of all products data for the app namespace configured in the Amazon Developer Portal. productDataMap.[productId].price --> Gets product price is supported.

        for (int i = 0; i < consumablePurchaseButton.Length; i++)
        {
            ProductData data;
            if (productDataMap.TryGetValue(idAmazonConsumable[i], out data))
            {
                consumablePurchaseButton[i].GetComponentInChildren<Text>().text = data.Price;
            }
        }

        for (int i = 0; i < nonConsumableButton.Length; i++)
        {
            ProductData data;
            if (productDataMap.TryGetValue(idAmazonNonConsumable[i], out data))
            {
                nonConsumableButton[i].GetComponentInChildren<Text>().text = data.Price;
            }
        }
    }

    /// <summary>
    /// Returns the default value when the SKU is not in the map.
    /// </summary>
    public ProductData GetConsumableData(int consumableIndex)
    {
        ProductData data;
        productDataMap.TryGetValue(idAmazonConsumable[consumableIndex], out data);
        return data;
    }

    public ProductData GetNonConsumableData(int nonConsumableIndex)
    {
        ProductData data;
        productDataMap.TryGetValue(idAmazonNonConsumable[nonConsumableIndex], out data);
        return data;        
    }

    /// <summary>
    /// Listener for the shop panel opening.
    /// </summary>
    void CheckShopInited()
    {
        print("inited " + inited);
        if (!inited)
        {
            ShowNoConnectMessage();
        }
    }

    private bool isInited()
    {
        return inited;
    }

    /// <summary>
    /// Restores the no-ads purchase. A receipt for the first non-consumable SKU with a CancelDate
    /// of 0 disables ads and the no-ads buttons. The restore button is hidden after any response,
    /// whatever its status.
    /// </summary>
    public void EventHadlerRestorePurchases(GetPurchaseUpdatesResponse purchasesUpdates)
    {
        if (purchasesUpdates.Status == "SUCCESSFUL")
        {
            List<PurchaseReceipt> purchaseReceipts = purchasesUpdates.Receipts;
            if (purchaseReceipts.Count > 0)
            {
                foreach (PurchaseReceipt purchaseItem in purchaseReceipts)
                {
                    if (purchaseItem.Sku == idAmazonNonConsumable[0])
                    {
                        if (purchaseItem.CancelDate == 0)
                        {
                            Debug.Log("Banner Buy");
                            Ad.Banner.DisableAd();
                            DisableNonConsumable();
                        }
                    }
                }
            }
        }
        restoreButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Set to false when a wait starts and to true by EventHandler.
    /// </summary>
    private bool responceRecieved;

    /// <summary>
    /// Opens the progress popup and waits up to 10 seconds of unscaled time, so a changed timeScale
    /// does not stretch the wait. If no purchase response arrives by then, it shows the failure
    /// message.
    /// </summary>
    private IEnumerator StartWaitPurchaseResponce()
    {
        print("start wait responce");
        purchaseProgress.OpenPanel();
        responceRecieved = false;
        float timer = 10f;
        while(!responceRecieved && timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            yield return null;
        }

        if (!responceRecieved)
        {
            ShowPurchaseFailedMessage();
        }
    }

    public void RestorePurchase()
    {
        ResetInput resetInput = new ResetInput();
        // With Reset false, the service is not asked to return the full purchase history.
        resetInput.Reset = false;
        iapService.GetPurchaseUpdates(resetInput);
    }

    /// <summary>
    /// Unsubscribes from the store and ad events so that callbacks do not reach a destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {        
        if (iapService != null)
        {
            iapService.RemovePurchaseResponseListener(EventHandler);
            iapService.RemoveGetProductDataResponseListener(EventHandlerGetProductData);
        }
        Ad.CrossClicked -= CrossClickedHandler;
        Ad.FinishDisableAd -= DisableAdHanlder;
        if (iapService != null)
        {
            iapService.RemoveGetPurchaseUpdatesResponseListener(EventHadlerRestorePurchases);
        }
    }

    private void CrossClickedHandler()
    {
        // Needs at least one no-ads button assigned.
        nonConsumableButton[0].button.onClick.Invoke();
    }

    /// <summary>
    /// Waits 30 frame ends and then closes the progress popup.
    /// </summary>
    IEnumerator ClosePurchaseProgressPopup()
    {
        for (int i = 0; i < 30; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        purchaseProgress.ClosePanel();
    }
}
