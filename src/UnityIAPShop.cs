/*
 * Runs in-app purchasing through Unity IAP and ties it to the shop popup's buttons. Start calls
 * InitBiller, which registers each generic product id with its per-store ids and starts
 * asynchronous initialization; OnInitialized stores the controller and extensions that
 * IsInitialized checks. A button click opens the progress popup and calls BuyConsumable or
 * BuyNonConsumable, which resolve an index to a generic id for BuyProductID. The store answers
 * through ProcessPurchase or OnPurchaseFailed, which grant goods, refresh buttons and close the
 * popup. A product's index is shared by the id arrays, button arrays and Process switch cases.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.Events;

public class UnityIAPShop : MonoBehaviour, IStoreListener {
	/// <summary>
	/// Serializable on a concrete UnityEvent&lt;Product&gt; subclass lets the inspector store
	/// listeners for onProductPurchased.
	/// </summary>
	[Serializable]
	public class UnityPurchaseEvent : UnityEvent<Product> {}
	
	
	public PurchaceMessagePopup messagePanel;
	public bool logDebug;

	/// <summary>
	/// Google Play ids paired by index: entry i becomes the Google Play id of idConsumable[i] in
	/// InitBiller.
	/// </summary>
	private readonly string[] idGPConsumable = {
		"small_pack_of_diamonds", 
		"medium_pack_of_diamonds",
		"large_pack_of_diamonds",
	};

	/// <summary>
	/// App Store ids, paired by index with idConsumable the same way.
	/// </summary>
	private readonly string[] idIOSConsumable = {
		"mobi.zensaria.StickedManFighting2lessia.smallpackinapp",
		"mobi.zensaria.StickedManFighting2lessia.mediumpackinapp",
		"mobi.zensaria.StickedManFighting2lessia.largepackinapp",
	};

	private readonly string[] idMacConsumable;

	private readonly string[] idWPConsumable;
	
	/// <summary>
	/// When set, Start returns before subscribing to cross clicks and before InitBiller, so this
	/// component never starts store setup.
	/// </summary>
	[Space]
	public bool disableInAppPurchase;
	
	/// <summary>
	/// Button i buys idConsumable[i]; InitButtonsHandler and InitAllPrices both depend on this
	/// order.
	/// </summary>
	[Space]
	public InAppButtonScript[] consumableButtons;

	private readonly string[] idGPNonConsumable = {
		"no_ads"
	};

	private readonly string[] idIOSNonConsumable = {
		"mobi.zensaria.StickedManFighting2lessia.noadsinapp"
	};

	private readonly string[] idMacNonConsumable;

	private readonly string[] idWPNonConsumable;
	public InAppButtonScript[] nonConsumableButtons;
	public PopupPanel purchaseProgress;

	private readonly string[] idGPSubscription;

	private readonly string[] idIOSSubscription;

	private readonly string[] idMacSubscription;

	private readonly string[] idWPSubscription;
	
	
	public StickmanShopPopup shopPopup;
	public Button restorePurchaseButton;

	[Space]
	public UnityPurchaseEvent onProductPurchased;



	/// <summary>
	/// Store-independent ids used everywhere in code; position fixes the index, so Small_Diamonds
	/// is 0 and reaches case 0 of ProcessConsumableProduct.
	/// </summary>
	public static readonly string[] idConsumable = {"Small_Diamonds", 
												    "Medium_Diamonds",
													"Big_Diamonds"};
	public static readonly string[] idNonConsumable = {"RemoveAds"};

	/// <summary>
	/// Empty, so InitBiller registers no subscriptions and every BuySubscription index fails the
	/// range check.
	/// </summary>
	public static readonly string[] idSubscription = new string[]{ };

	/// <summary>
	/// Seconds OnInitializeFailed waits before calling InitBiller again when reinitOnFail is set.
	/// </summary>
	private readonly float reinitTime = 10f;
	public bool reinitOnFail = true;

	
	
	
	/// <summary>
	/// Both stay null until OnInitialized runs; IsInitialized requires both.
	/// </summary>
	private IStoreController controller;                     
	private IExtensionProvider extensions;                   
	
	/// <summary>
	/// Rebinds the UI references to a newly shown shop and wires them; listeners are added, not
	/// replaced, on each call.
	/// </summary>
	public void InitShopPopup( StickmanShopPopup shopPopup, InAppButtonScript[] consumableButtons, 
		                       InAppButtonScript[] nonConsumableButtons, PurchaceMessagePopup messagePopup,
		                       PopupPanel purchaseProgressPopup, Button restorePurchaseButton) {
		this.shopPopup             = shopPopup;
		this.consumableButtons     = consumableButtons;
		this.nonConsumableButtons  = nonConsumableButtons;
		this.messagePanel          = messagePopup;
		this.purchaseProgress      = purchaseProgressPopup;
		this.restorePurchaseButton = restorePurchaseButton;
		
		InitExistingGui();
	}

	void InitExistingGui() {
		if (messagePanel != null) {
			// Closing any message popup also closes the progress popup after the frame delay, so
			// failure messages shown mid-purchase end the purchase UI.
			messagePanel.panel.onClosePanel.AddListener(() => {
				StartCoroutine(ClosePurchaseProgressPopup());
			});
		}

		if (restorePurchaseButton != null) {
			restorePurchaseButton.onClick.AddListener(RestorePurchases);
		}
		
		// Prices need an answered store; if it has not answered yet, OnInitialized fills them in
		// later.
		if (controller?.products.all != null) {
			InitAllPrices();
		}
		
		InitButtonsHandler();
		shopPopup.UpdateInAppButtons();
		
	}
	
	void InitButtonsHandler() {
		if ( consumableButtons != null ) {
			for ( int i = 0; i < consumableButtons.Length; i++ ) {
				// Copies the loop counter so each closure keeps its own index; capturing i would
				// give every button the value left after the loop.
				var index = i;
				consumableButtons[i].button.onClick.AddListener( () => {
					if (IsInitialized()) {
						purchaseProgress.OpenPanel(false);
						BuyConsumable( index );
						// Example: button 0 reports Inapp_item_button_click.Small_Diamonds.
						AnalytiAll.EventManager.ButtonClick(string.Format("Inapp_item_button_click.{0}", idConsumable[index]));
					}else{
						// Without an initialized store no purchase starts and the progress popup
						// stays closed.
						ShowMessage("CheckInternetConnection");
					}
				} );
			}
		}

		if ( nonConsumableButtons != null ) {
			for ( int i = 0; i < nonConsumableButtons.Length; i++ ) {
				var index = i;
				nonConsumableButtons[i].button.onClick.AddListener( () => {
					if (IsInitialized()) {
						purchaseProgress.OpenPanel(false);
						BuyNonConsumable( index );
						AnalytiAll.EventManager.ButtonClick(string.Format("Inapp_item_button_click.{0}", idNonConsumable[index]));
					} else {
						ShowMessage("CheckInternetConnection");
					}
				} );
			}
		}
	}
	
	void InitAllPrices() {
		if ( IsInitialized() ) {
			if ( consumableButtons != null ) {
				for ( int i = 0; i < consumableButtons.Length; i++ ) {
					// The localized store price replaces the buy label; the IsInitialized check
					// above ensures the controller is set.
					consumableButtons[i].price.text = GetConsumableData(i).metadata.localizedPriceString;
					consumableButtons[i].price.gameObject.SetActive(true);
					consumableButtons[i].buyText.gameObject.SetActive(false);	
				}
			}

			if ( nonConsumableButtons != null ) {
				for ( int i = 0; i < nonConsumableButtons.Length; i++ ) {
					nonConsumableButtons[i].price.text = GetNonConsumableData(i).metadata.localizedPriceString;
					nonConsumableButtons[i].price.gameObject.SetActive(true);
					nonConsumableButtons[i].buyText.gameObject.SetActive(false);
				}
			}
		}
	}

	public void ShowMessage(string message, bool localize = true) {
		// Only one message at a time: a second call while the popup is open is logged and dropped.
		if (messagePanel.panel.isShowing) {
			Debug.LogError("Message popup already shown");
			return;
		}
		if(localize){
			// With localize set, message is a key for Localization.GetText, such as
			// CheckInternetConnection or purchase_failed.
			messagePanel.message.text = Localization.GetText(message);
		}else{
			messagePanel.message.text = message;
		}
		messagePanel.panel.OpenPanel( false );
	}

	private void ProcessConsumableProduct( int consumableIndex ) {
		// The index is the purchased id's position in idConsumable: 0, 1 and 2 pass 20, 60 and 120
		// to PlayerStickmanProfile.AddCrystal.
		switch ( consumableIndex ) {
			case 0: {
				PlayerStickmanProfile.AddCrystal(20);
				Debug.Log("InApp 1 bought");
				break;
			}
				
			case 1: {
				PlayerStickmanProfile.AddCrystal(60);
				Debug.Log("InApp 2 bought");
				break;
			}

			case 2: {
				PlayerStickmanProfile.AddCrystal(120);
				Debug.Log("InApp 3 bought");
				break;
			}
				
			default: {
				Debug.LogError("Incorrect consumable product index! [" + consumableIndex + "]");
				break;
			}
		}
	}

	private void ProcessNonConsumableProduct( int nonConsumableIndex ) {
		switch ( nonConsumableIndex ) {

			case 0: {
				AMEvents.Ad.Banner.DisableAd();
				Debug.Log("InApp RemoveAds bought");
				break;
			}
			
			default: {
				Debug.LogError("Incorrect non-consumable product index! [" + nonConsumableIndex + "]");
				break;
			}
		}
		// Runs for every index, including unknown ones, so the buttons reflect the flag saved just
		// before this call.
		shopPopup.UpdateInAppButtons();
	}

	private void ProcessSubscriptionProduct( int subscriptionIndex ) {
		switch ( subscriptionIndex ) {
			case 0: {
				Debug.Log("Subscription Product #1 unlocked!");
				break;
			}
			
			default: {
				Debug.LogError("Incorrect subscription product index! [" + subscriptionIndex + "]");
				break;
			}
		}
	}
	
	
	
	
	
	
	/// <summary>
	/// Set by Awake or lazily by the instance getter.
	/// </summary>
	private static UnityIAPShop _instance = null;
	public static UnityIAPShop instance {
		get {
			print("UNITYIAPGET");
			// Uses an existing component in the scene, and only if none exists creates a UnityIAP
			// GameObject with one, whose Awake also sets _instance.
			if (_instance == null) {
				_instance = FindObjectOfType<UnityIAPShop>();
			}
			if (_instance == null) {
				var go = new GameObject ("UnityIAP");
				_instance = go.AddComponent<UnityIAPShop> ();
			}
		
			return _instance;
		}
	}
	
	void Awake() {
		// The last instance to wake becomes the singleton; DontDestroyOnLoad keeps it and its
		// store connection across scene loads.
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void Start() {
		
		if (disableInAppPurchase) {
			return;
		}
		
		// Overrides the inspector value, so logging is on whenever purchasing is enabled.
		logDebug = true;     
		
		AMEvents.Ad.EnableCross(false);
		AMEvents.Ad.CrossClicked += CrossClickHandler;
		
		
		InitBiller();
	}

	void CrossClickHandler () {
		
		// With the store ready, opens the no-ads panel and presses its button in code, running
		// that button's listeners as a tap would.
		if (IsInitialized()){
			if (shopPopup != null) {
				shopPopup.OpenNoAdsPanel();
				shopPopup.removeAdsButton.button.onClick.Invoke();
			}
		}else{

			// Otherwise queues one interstitial for when the message closes; ShowAdOnClosePanel
			// unregisters itself, so it fires once.
			messagePanel.panel.onClosePanel.AddListener(ShowAdOnClosePanel);
			ShowMessage("CheckInternetConnection");
		}
	}

	void ShowAdOnClosePanel () {
		
		AMEvents.Ad.Interstitial.Show();
		
		messagePanel.panel.onClosePanel.RemoveListener(ShowAdOnClosePanel);
	}
	
    public void InitBiller() {
		// Skips setup when already initialized or when Main.payment is "pro", so retries scheduled
		// by OnInitializeFailed stop once setup succeeds.
		if (IsInitialized() || Main.payment == "pro") {
			return;
		}
        if ( logDebug ) {
            Debug.Log( "Starting shop initialization" );
        }
	
        ConfigurationBuilder builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );

        // Each store array adds its entry at the same index when it is non-null and long enough.
        // Example: i = 1 maps Medium_Diamonds to medium_pack_of_diamonds on Google Play plus the
        // matching App Store id.
        for ( int i = 0; i < idConsumable.Length; i++ ) {
            IDs productIds = new IDs();
            if ( idGPConsumable != null && idGPConsumable.Length > i ) {
                productIds.Add( idGPConsumable[i], GooglePlay.Name );
            }
            if ( idIOSConsumable != null && idIOSConsumable.Length > i ) {
                productIds.Add( idIOSConsumable[i], AppleAppStore.Name );
            }
            if ( idMacConsumable != null && idMacConsumable.Length > i ) {
                productIds.Add( idMacConsumable[i], MacAppStore.Name );
            }
            if ( idWPConsumable != null && idWPConsumable.Length > i ) {
                productIds.Add( idWPConsumable[i], WinRT.Name );
            }
            builder.AddProduct( idConsumable[i], ProductType.Consumable, productIds );
        }

        for ( int i = 0; i < idNonConsumable.Length; i++ ) {
            IDs productIds = new IDs();
            if ( idGPNonConsumable != null && idGPNonConsumable.Length > i ) {
                productIds.Add( idGPNonConsumable[i], GooglePlay.Name );
            }
            if ( idIOSNonConsumable != null && idIOSNonConsumable.Length > i ) {
                productIds.Add( idIOSNonConsumable[i], AppleAppStore.Name );
            }
            if ( idMacNonConsumable != null && idMacNonConsumable.Length > i ) {
                productIds.Add( idMacNonConsumable[i], MacAppStore.Name );
            }
            if ( idWPNonConsumable != null && idWPNonConsumable.Length > i ) {
                productIds.Add( idWPNonConsumable[i], WinRT.Name );
            }
            builder.AddProduct( idNonConsumable[i], ProductType.NonConsumable, productIds );
        }

        for ( int i = 0; i < idSubscription.Length; i++ ) {
            IDs productIds = new IDs();
            if ( idGPSubscription != null && idGPSubscription.Length > i ) {
                productIds.Add( idGPSubscription[i], GooglePlay.Name );
            }
            if ( idIOSSubscription != null && idIOSSubscription.Length > i ) {
                productIds.Add( idIOSSubscription[i], AppleAppStore.Name );
            }
            if ( idMacSubscription != null && idMacSubscription.Length > i ) {
                productIds.Add( idMacSubscription[i], MacAppStore.Name );
            }
            if ( idWPSubscription != null && idWPSubscription.Length > i ) {
                productIds.Add( idWPSubscription[i], WinRT.Name );
            }
            builder.AddProduct( idSubscription[i], ProductType.Subscription, productIds );
        }

        // Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize( this, builder );
	}
	
	public void BuyConsumable( int consumableIndex ) {
	
		// A valid index leaves the progress popup open until ProcessPurchase or OnPurchaseFailed
		// closes it; an invalid one closes it here.
		if ( consumableIndex >= 0 && consumableIndex < idConsumable.Length ) {
			BuyProductID( idConsumable[consumableIndex] );
		} else {
			if ( logDebug ) {
				Debug.Log( "Buy Consumable FAIL. Incorrect consumable product index" );
			}
			StartCoroutine( ClosePurchaseProgressPopup() );	
		}
	}

	public void BuyNonConsumable( int nonConsumableIndex ) {
		if ( nonConsumableIndex >= 0 && nonConsumableIndex < idNonConsumable.Length ) {
			BuyProductID( idNonConsumable[nonConsumableIndex] );
		} else {
			if ( logDebug ) {
				Debug.Log( "Buy Non-Consumable FAIL. Incorrect non-consumable product index" );
			}
		}
		// Starts the delayed close whether or not the index was valid.
		StartCoroutine( ClosePurchaseProgressPopup() );	
	}

	public void BuySubscription( int subscriptionIndex ) {
		if ( subscriptionIndex >= 0 && subscriptionIndex < idSubscription.Length ) {
			BuyProductID( idSubscription[subscriptionIndex] );
		} else {
			if ( logDebug ) {
				Debug.Log( "Buy Non-Consumable FAIL. Incorrect non-consumable product index" );
			}
		}
		StartCoroutine( ClosePurchaseProgressPopup() );	
	}
	
	public void BuyProductID( string productId ) {
		try {
			if (IsInitialized()) {
				// Looks up the generic id; the purchase starts only if the product exists and is
				// available, otherwise only a log line is written.
				Product product = controller.products.WithID(productId);
				if (product != null && product.availableToPurchase) {
					if (logDebug) {
						Debug.Log("Purchasing product asychronously: " + product.definition.id);
					}
					// Returns at once; the outcome is delivered to ProcessPurchase or
					// OnPurchaseFailed.
					controller.InitiatePurchase(product);
				} else {
					if (logDebug) {
						Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					}
				}
			} else {
				if (logDebug) {
					Debug.Log("BuyProductID FAIL. Not initialized.");
				}
			}
		} catch (Exception e) {
			// Only an exception closes the progress popup and shows purchase_failed from this
			// method.
			Debug.LogError("BuyProductID: FAIL. Exception during purchase. " + e);
			StartCoroutine( ClosePurchaseProgressPopup() );
			ShowMessage("purchase_failed");
		}
	}
	
	public void RestorePurchases() {
		if (!IsInitialized()) {
			ShowMessage("CheckInternetConnection");
			Debug.LogError("RestorePurchases FAIL. Not initialized.");
			return;
		}
		// Restore runs only on iPhone and macOS players via the Apple extension; restored
		// purchases arrive through ProcessPurchase, and the callback only reports the request's
		// result.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			if (logDebug) {
				Debug.Log("RestorePurchases started ...");
			}
			IAppleExtensions apple = extensions.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((result) => {
				if (logDebug) {
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				}
			});
		} else {
			if (logDebug) {
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current platform: " + Application.platform);
			}
		}
	}

	public bool IsInitialized() {
		return controller != null && extensions != null;
	}

	
	/// <summary>
	/// Called by Unity IAP after initialization succeeds; storing both references makes
	/// IsInitialized true, then prices fill any buttons already bound.
	/// </summary>
	public void OnInitialized( IStoreController controller, IExtensionProvider extensions ) {
		this.controller          = controller;
		this.extensions          = extensions;

		InitAllPrices();
		if (logDebug) {
			Debug.Log("Shop initialization completed");
		}
	}
	
	public void OnInitializeFailed( InitializationFailureReason error ) {
		if ( logDebug ) {
			Debug.Log("Shop initialization failed!");
		}
		if ( reinitOnFail ) {
			// Invoke calls by method name, so renaming InitBiller stops the retry; each failure
			// schedules one retry.
			Invoke("InitBiller", reinitTime );
		}
	}
	
	/// <summary>
	/// Receives each completed or restored purchase; analytics is sent before the type checks, so
	/// unrecognized ids are reported too.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase( PurchaseEventArgs e ) {
		if ( logDebug ) {
			Debug.Log( "ProcessPurchase: " + e.purchasedProduct.definition.type + " " + e.purchasedProduct.definition.id );
		}
		
		//Processing after purchase
		//Sent statistic about successful purchase
		AnalytiAll.EventManager.InappPurchaseCompleted(e.purchasedProduct.definition.id);
		
		// The position of the id in its type's generic list selects the reward in the Process
		// methods.
		if (e.purchasedProduct.definition.type == ProductType.Consumable) {
			for ( int i = 0; i < idConsumable.Length; i++ ) {
				
				if ( e.purchasedProduct.definition.id.Equals( idConsumable[i] ) ) {
					if ( logDebug ) {
						Debug.Log( "Purchase recieved: " + e.purchasedProduct.definition.id + " receipt: " + e.purchasedProduct.receipt );
					}
					ProcessConsumableProduct( i );
				}
			}
		} else if ( e.purchasedProduct.definition.type == ProductType.NonConsumable ) {
			for ( int i = 0; i < idNonConsumable.Length; i++ ) {
				
				if ( e.purchasedProduct.definition.id.Equals( idNonConsumable[i] ) ) {
					
					if ( logDebug ) {
						Debug.Log( "Purchase recieved: " + e.purchasedProduct.definition.id + " receipt: " + e.purchasedProduct.receipt );
					}
					// For index 0 this saves IsPurchased_RemoveAds as 1, the key
					// IsNonConsumablePurchased reads.
					PlayerPrefs.SetInt( "IsPurchased_" + idNonConsumable[i], 1 );
					ProcessNonConsumableProduct( i );
				}
			}
		} else if ( e.purchasedProduct.definition.type == ProductType.Subscription ) {
			
			for ( int i = 0; i < idSubscription.Length; i++ ) {
				
				if ( e.purchasedProduct.definition.id.Equals( idSubscription[i] ) ) {
					
					if ( logDebug ) {
						Debug.Log( "Purchase recieved: " + e.purchasedProduct.definition.id + " receipt: " + e.purchasedProduct.receipt );
					}
					PlayerPrefs.SetInt( "IsPurchased_" + idSubscription[i], 0 );
					ProcessSubscriptionProduct( i );
				}
			}
		} else {
			Debug.LogError("ProcessPurchase: FAIL. Unrecognized product: " + e.purchasedProduct.definition.id);
		}

		// Runs for every product: refresh buttons, close the progress popup after the delay, then
		// notify onProductPurchased listeners.
		shopPopup.UpdateInAppButtons();
        StartCoroutine( ClosePurchaseProgressPopup() );

		onProductPurchased.Invoke( e.purchasedProduct );

		// Complete tells Unity IAP the transaction is finished, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	
	public void OnPurchaseFailed( Product i, PurchaseFailureReason p ) {
		if ( logDebug ) {
			Debug.Log( "Purchase failed!");
		}

		// A cancel closes the progress popup at once; other reasons show purchase_failed, whose
		// close listener closes it.
		if ( p != PurchaseFailureReason.UserCancelled ) {
			ShowMessage("purchase_failed");
		} else {
			purchaseProgress.ClosePanel();
		}
		// Runs after every failure, cancelled or not.
		AMEvents.Ad.Interstitial.ShowInterstitial();
		//Sent statistic about puchase failed
		AnalytiAll.EventManager.InappPurchaseFailed(i.definition.id);
	}
	
	
	
	/// <summary>
	/// Expects OnInitialized to have run; GetNonConsumableData instead returns null when the
	/// controller is missing.
	/// </summary>
	public Product GetConsumableData( int consumableIndex ) {
		return controller.products.WithID(idConsumable[consumableIndex]);
	}

	public Product GetNonConsumableData( int nonConsumableIndex ) {
		
		if (controller != null && controller.products != null)
			return controller.products.WithID(idNonConsumable[nonConsumableIndex]);
		else
			return null;
	}

	/// <summary>
	/// Reads only the saved flag, so it answers before the store initializes; default 0 means not
	/// purchased.
	/// </summary>
	public bool IsNonConsumablePurchased( int nonConsumableIndex ) {
		return ( PlayerPrefs.GetInt( "IsPurchased_" + idNonConsumable[nonConsumableIndex], 0 ) == 1 );
	}

	public Product GetSubscriptionData( int subscriptionIndex ) {
		return controller.products.WithID(idSubscription[subscriptionIndex]);
	} 

	public bool IsSubscriptionPurchsed( int subscriptionIndex ) {
		// True when the store product has a receipt or the saved flag equals 1; the receipt lookup
		// needs an initialized controller.
		return ( GetSubscriptionData( subscriptionIndex ).receipt != null || PlayerPrefs.GetInt( "IsPurchased_" + idSubscription[subscriptionIndex], 0 ) == 1 );
	}
	
	
	IEnumerator ClosePurchaseProgressPopup() {
		// Waits 30 end-of-frame yields, about half a second at 60 frames per second, before
		// closing the progress popup.
		int frameCount = 0;
		while ( frameCount < 30 ) {
			yield return new WaitForEndOfFrame();
			frameCount++;
		}
		purchaseProgress.ClosePanel();
	}
	
}
