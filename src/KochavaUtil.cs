/*
 * Reports game events to the Kochava tracker through TrackAction, which returns at once unless
 * this is a release build with Kochava enabled, and also returns on iOS 7 or older. Purchase
 * events are sent as priced USD purchases tagged with the user id, but only at or above a minimum
 * report price. Other events go as custom events named after the enum value and carry a value
 * string. The private methods are lookup tables and event builders used only by that path.
 */
using UnityEngine;

public class KochavaUtil : MonoBehaviour
{
    public static void TrackAction(MATEvent mat_event)
    {
        if (!Const.WITH_KOCHAVA || !Const.IS_RELEASE)
        {
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer && Util.GetiOSVersion() <= 7)
        {
            return;
        }
        
        Debug.Log("kochava mat_event: " + mat_event);
        string event_value = string.Empty;
        string event_name = mat_event.ToString();
		if (IsPurchaseEvent(mat_event))
		{
			Kochava.Event evt = new Kochava.Event(Kochava.EventType.Purchase);
			evt.price = GetPurchasePrice(mat_event);
			evt.currency = "USD";
			evt.name = "IAP PURCHASE";
            // Purchases below the configured minimum are dropped. For example, with a minimum of
            // 5, BUY_10_GEMS at 0.99 is not sent, while BUY_100_GEMS at 9.99 is.
            if (GetPurchasePrice(mat_event) >= OpData.GetMinKochavaReportPrice())
            {
                FillUserIdParam(ref evt);
                Kochava.Tracker.SendEvent(evt);
            }		
		}
		else
		{
			event_value = GetEventValue(mat_event);
			SendEvent(event_name, event_value);
		}
    }

    public static string GetKochavaDid()
    {
		// Returns "-1" on the same old iOS versions that TrackAction skips, without calling the
		// tracker.
		if (Application.platform == RuntimePlatform.IPhonePlayer && Util.GetiOSVersion() <= 7)
		{
			return "-1";
		}

        return Kochava.Tracker.GetDeviceId();
    }

    private static bool IsPurchaseEvent(MATEvent mat_event)
    {
		bool is_purchase = false;
		switch (mat_event)
		{
			case MATEvent.BUY_50_GEMS:
			case MATEvent.BUY_100_GEMS:
			case MATEvent.BUY_240_GEMS:
			case MATEvent.BUY_375_GEMS:
			case MATEvent.BUY_665_GEMS:
			case MATEvent.BUY_1600_GEMS:
            case MATEvent.BUY_10_GEMS:
				is_purchase = true;
				break;
		}

		return is_purchase;
    }

    /// <summary>
    /// Only OPEN_GAME maps to a non-empty value. Every other event, whether listed here or not,
    /// yields an empty string.
    /// </summary>
    private static string GetEventValue(MATEvent mat_event)
    {
		string event_value = string.Empty;
		switch (mat_event)
		{
			case MATEvent.FINISH_FIRST_GUIDE_STAGE:
			case MATEvent.FINISH_ACADEMY_GUIDE_STAGE:
			case MATEvent.FINISH_MILITARY_GUIDE_STAGE:
			case MATEvent.FINISH_HERO_HALL_GUIDE_STAGE:
			case MATEvent.FINISH_LEVEL_UP_KING_SKILL_GUIDE_STAGE:
			case MATEvent.FINISH_OCCUPY_RESOURCE:
			case MATEvent.FINISH_ASSIGN_HERO_SKILL:
			case MATEvent.FINISH_ALL_GUIDE_STAGE:
			
			case MATEvent.CASTLE_6:
			case MATEvent.CASTLE_9:
			case MATEvent.CASTLE_14:
			case MATEvent.CASTLE_20:
			case MATEvent.CASTLE_10:
			case MATEvent.USER_15:
			case MATEvent.USER_20:
			case MATEvent.DRAGON_5:
			case MATEvent.DRAGON_18:
				event_value = string.Empty;
				break;
			
			case MATEvent.OPEN_GAME:
				event_value = "open_game";
				break;
			
			case MATEvent.DAILY_FIRST_OPEN:
				event_value = string.Empty;
				break;
		}

		return event_value;
    }
    
    /// <summary>
    /// Unlisted events fall to the 0.99 default, but TrackAction asks only for the seven gem
    /// purchases that IsPurchaseEvent accepts.
    /// </summary>
    private static float GetPurchasePrice(MATEvent mat_event)
    {
		float purchase_price = 0f;
		switch (mat_event)
		{
			case MATEvent.BUY_10_GEMS:
				purchase_price = 0.99f;
				break;
			case MATEvent.BUY_50_GEMS:
				purchase_price = 4.99f;
				break;
			case MATEvent.BUY_100_GEMS:
				purchase_price = 9.99f;
				break;
			case MATEvent.BUY_240_GEMS:
				purchase_price = 19.99f;
				break;
			case MATEvent.BUY_375_GEMS:
				purchase_price = 29.99f;
				break;
			case MATEvent.BUY_665_GEMS:
				purchase_price = 49.99f;
				break;
			case MATEvent.BUY_1600_GEMS:
				purchase_price = 99.99f;
				break;
			default:
				purchase_price = 0.99f;
				break;
		}

		return purchase_price;
    }
	
    private static void FillUserIdParam(ref Kochava.Event kochava_event)
    {
		// Set last, just before sending, so purchase events below the minimum never read the user
		// id.
		kochava_event.userId = UserData.GetUserId ().ToString ();
    }
    
    private static void SendEvent(string event_name, string event_data)
    {
		// The value goes under the custom key event_data, even when it is empty.
		Kochava.Event evt = new Kochava.Event(event_name);
		evt.SetCustomValue("event_data", event_data);
		FillUserIdParam (ref evt);
		Kochava.Tracker.SendEvent (evt);
    }
}
