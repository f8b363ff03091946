using UnityEngine;

public class noadsBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void asdasdas()
	{
		 StickmanShopPopup.instance.removeAdsButton.button.onClick.Invoke();
	}

	// Update is called once per frame
	void Update () {
		// The object destroys itself on the first frame any of these conditions holds.
		if (AMEvents.Ad.Banner.IsAdDisabled() || !BaseProfile.instance.buyNOAD || Main.unlock)
		{
			
			Destroy(gameObject);
		}	
	}
}
