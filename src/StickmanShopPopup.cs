using AMConfigsParser;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: crystal packs, the no-ads offer and a tab for each item type. On Awake it hands its buttons to
/// the store of this build: AmazonInAppShop on builds whose innerID ends with ".amazon", UnityIAPShop on others.
/// </summary>
public class StickmanShopPopup : PopupPanel
{
    public InAppButtonScript[] crystalButtons;
    public InAppButtonScript removeAdsButton;
    public Button restoreButton;
    public PurchaceMessagePopup messagePopup;
    public PopupPanel purchaseProgress;

    public GameObject noAdsTab;
    /// <summary>
    /// One tab for each ItemType, in the order of the enum.
    /// </summary>
    public GameObject[] itemTabs;

    private static StickmanShopPopup _instance;
    public static StickmanShopPopup instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<StickmanShopPopup>();
            return _instance;
        }
    }

    void Awake()
    {
        Main.CheckBuildParams();
        InAppButtonScript[] nonConsumableButtons = { removeAdsButton };
        if (AMParseJsonConfig.GetAMBuildParams().innerID.EndsWith(".amazon"))
            AmazonInAppShop.instance.InitShopPopup(this, crystalButtons, nonConsumableButtons, messagePopup, purchaseProgress, restoreButton);
        else
            UnityIAPShop.instance.InitShopPopup(this, crystalButtons, nonConsumableButtons, messagePopup, purchaseProgress, restoreButton);
    }

    /// <summary>
    /// The no-ads button can no longer be pressed once ads are disabled.
    /// </summary>
    public void UpdateInAppButtons()
    {
        removeAdsButton.button.interactable = !AMEvents.Ad.Banner.IsAdDisabled();
    }

    public void OpenNoAdsPanel()
    {
        OpenTab(noAdsTab);
    }

    public void OpenItemTab(ItemType itemType)
    {
        OpenTab(itemTabs[(int)itemType]);
    }

    void OpenTab(GameObject tab)
    {
        OpenPanel();
        noAdsTab.SetActive(tab == noAdsTab);
        foreach (var itemTab in itemTabs)
            itemTab.SetActive(itemTab == tab);
    }
}
