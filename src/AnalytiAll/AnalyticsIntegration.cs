/*
 * Declares an AnalytiAll delegate type and an internal analytics bridge. The bridge covers app
 * start and pause, scenes by id and name, button clicks, game over, loot gained and spent with
 * volumes, and level start, win and loss by name and mode. It also covers the in-app funnel from
 * shop click to completed, failed, cancelled, refunded or restored purchases, plus plain and timed
 * custom events with optional string data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnalytiAll {
  public delegate void EmptyEventHandler ();

  internal interface INativeBridge {
    bool              		DebugMode { get; set; }

		void      						StartApp();
		void      						PauseApp();
		void      						StartScene(int sceneID, string sceneName);
		void      						ButtonClick(string buttonName);
		void      						GameOver(string mode);
		void      						LootAppend(string name, int volume);
		void      						LootConsume(string name, int volume, string target);
		void      						StartLevel(string name, string mode);
		void      						LevelWin(string name, string mode);
		void      						LevelLose(string name, string mode);
		void      						InappShopButtonClick();
		void      						InappItemButtonClick(string name, string inappItemID);
		void      						InappPurchaseCompleted(string inappItemID);
		void      						InappPurchaseFailed(string inappItemID);
		void      						InappPurchaseCancelled(string inappItemID);
		void      						InappPurchaseRefunded(string inappItemID);
		void      						InappPurchaseRestored(bool result);
		void      						LogEvent(string logEventName);
		void      						LogEvent(string logEventName, Dictionary<string, string> data);
		void      						LogTimedEvent(string timedEventName);
		void      						LogTimedEvent(string timedEventName, Dictionary<string, string> data);
		/// <summary>
		/// EndTimedEvent takes only the name, so a timed event is identified by the name passed to
		/// LogTimedEvent.
		/// </summary>
		void      						EndTimedEvent(string timedEventName);
  }
}
