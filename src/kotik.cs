/*
 * Controls a fade object tied to interstitial availability and offers no-ads entry points. Show
 * turns the fade on when an interstitial is ready and ads are not disabled; Update turns it off
 * every frame once ads are disabled. ButtonBuy, ShowAdOnClosePanel and PaidButton hide the fade,
 * press the shop's remove-ads button, show an interstitial or open URL.
 */
using UnityEngine;

public class kotik : MonoBehaviour {
	public static bool isFirst = true;
	public PurchaceMessagePopup error;
	public StickmanShopPopup shopPopup;
	public GameObject fade;
	public string URL;
	bool isPaid = false;


private static kotik _instance;
public static kotik instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<kotik>();
			}
			return _instance;
		}
	}
	public void Show()
	{
		print("SUKA_SHOW");
		if (AMEvents.Ad.Interstitial.IsReady())
		{
		
				
			print("POKAZ!!!!!111");
			if ((!AMEvents.Ad.Banner.IsAdDisabled()) )
			{
			
				fade.SetActive(true);
				print("POKAZblya!!!!!111");
			}
			
			// isFirst is static, so only the first ready call since launch clears the fade, across
			// all instances and scenes.
			if (isFirst) {
				fade.SetActive(false);
				isFirst = false;
				
			}
			   
		}
	}
	
	
	
	
	
	
	

	public void ButtonBuy()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			ShowMessage("CheckInternetConnection");
			
		} else {
		
		
		
		if (shopPopup != null)
				{
					
			fade.SetActive(false);
					StickmanShopPopup.instance.removeAdsButton.button.onClick.Invoke();
				}
		

		}
		
		fade.SetActive(false);
		
		
	}
	
	public void ShowMessage(string message, bool localize = true) {
		if (error.panel.isShowing) {
			Debug.LogError("Message popup already shown");
			return;
		}
		if(localize){
			error.message.text = Localization.GetText(message);
		}else{
			error.message.text = message;
		}
		error.panel.OpenPanel( false );
	}
	
	public void PaidButton()
	{
Application.OpenURL(URL);
	}
	
	void Update()
	{
		if ((AMEvents.Ad.Banner.IsAdDisabled()) )
		{
			
			fade.SetActive(false);
		}	

	}
	
		
	public void ShowAdOnClosePanel () {
		fade.SetActive(false);
		AMEvents.Ad.Interstitial.ShowMandatoryInterstitial();
	}
	
}
