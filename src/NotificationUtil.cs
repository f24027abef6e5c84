/*
 * Registers the device for push messages and hands the resulting registration id to a callback.
 * ServerNotification subscribes to the plugin's registration events once, requests registration,
 * and starts a coroutine on a NotiHelper that waits for the success handler to store the id.
 */
using UnityEngine;
using System.Collections;
using System;

public class NotificationUtil {

  static int m_badge_num = 0;
  static NotiHelper notiHelper;
  static string m_register_id = string.Empty;
  /// <summary>
  /// Set after the first subscription so repeated ServerNotification calls don't add the handlers
  /// twice.
  /// </summary>
  static bool m_has_init_cbk = false;

  public static void Notification(long time, string str_notify, string alertAction = "") {
  }

  public static void ResetBadgeNumber() {
  }

  public static void ResetBadgeCount() {
    m_badge_num = 0;
  }

  public static void ServerNotification(System.Action<string> TokenCallback) {
    // Nothing is registered unless GuideModel.IsClaim(1) returns true.
    if (!GuideModel.IsClaim(1)) {
      return;
    }

    if (!m_has_init_cbk) {
      Prime31.GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
      Prime31.GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
      Prime31.GoogleCloudMessaging.checkForNotifications();
      m_has_init_cbk = true;
    }

    Prime31.GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
    if (notiHelper == null) {
      notiHelper = Manager.GetManagerObj().AddComponent<NotiHelper>();
    }
    notiHelper.StartCoroutine(GetAndSendNotiToken(TokenCallback));
  }

  static void registrationSucceededEvent(string registrationId) {
    Debug.Log("registrationSucceededEvent: " + registrationId);
    m_register_id = registrationId;
  }

  static void registrationFailedEvent(string error) {
    Debug.Log("registrationFailedEvent: " + error);
  }

  static IEnumerator GetAndSendNotiToken(System.Action<string> TokenCallback) {
    // Polls every 0.1 s until the success handler stores an id; once one is stored, later calls
    // skip the wait and call back at once.
    while(m_register_id == string.Empty) {
      yield return new WaitForSeconds(0.1F);
    }

    TokenCallback(m_register_id);
    // A destroyed component compares equal to null in Unity, so the next call adds a fresh helper.
    GameObject.Destroy(notiHelper);
  }
}
