/*
 * Declares the internal contract for a native ad and event bridge. It covers a debug flag, notices
 * for scene start, pause, resume, app inactivity and orientation change, and banner listeners and
 * ad disabling. It also covers interstitial and rewarded-video readiness and display, the time
 * since the last interstitial, and banner size. The last group shows, buys or restores an inner
 * in-app item.
 */
using System;
using UnityEngine;

namespace AMEvents {
  internal interface INativeBridge {
    bool              		DebugMode { get; set; }
    
    [Obsolete ("Method is obsolete and will be removed in future update!")]
    void 					SetUserInfo(string userInfo);
    void             		NewSceneEvent();
    void             		PauseSceneEvent();
    void             		ResumeSceneEvent();
    void             		ApplicationInactiveEvent();
    void            		OrientationChangeEvent();
    /// <summary>
    /// Listeners are identified by a GameObject name plus banner type, and RemoveAdListener takes
    /// the same pair to undo AddAdListener.
    /// </summary>
    void             		AddAdListener(string gameObjectName, string bannerType);
    void             		RemoveAdListener(string gameObjectName, string bannerType);
    void             		EnableCross(string gameObjectName);
    /// <summary>
    /// IsAdDisabled reports state, while DisableAd and AdDisabledMessageHandler take a GameObject
    /// name or message string.
    /// </summary>
    bool             		IsAdDisabled();
    void             		DisableAd(string gameObjectName);
    void             		AdDisabledMessageHandler(string message);
    bool             		SetInterstitialListener(string gameObjectName);
    void             		RemoveInterstitialListener();
    bool             		IsInterstitialReady();
    void             		ShowInterstitial();
    
    [Obsolete ("Method is obsolete and will be removed in future update! Use ShowInterstitial instead")]
    void             		ShowMandatoryInterstitial();
    
    [Obsolete ("Method is obsolete and will be removed in future update!")]
    void             		ShowInterstitialOnExit();
    int              		TimeAfterInterstitial();
    void             		ShowRewardedVideo();
    bool             		IsRewardedVideoReady();
    int              		GetBannerWidth();
    int              		GetBannerHeight();
    void             		ShowInnerInApp();
    void             		BuyInnerInApp();
    void             		RestoreInnerInApp();
  }
}
