// Stand-in for the analytics service (AnalytiAll.EventManager): not the service; it prints each event.
using UnityEngine;

namespace AnalytiAll
{
    public static class EventManager
    {
        public static void ButtonClick(string buttonName) { Debug.Log("Analytics: ButtonClick " + buttonName); }
        public static void InappPurchaseCompleted(string inappItemID) { Debug.Log("Analytics: InappPurchaseCompleted " + inappItemID); }
        public static void InappPurchaseFailed(string inappItemID) { Debug.Log("Analytics: InappPurchaseFailed " + inappItemID); }
    }
}
