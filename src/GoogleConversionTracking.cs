using UnityEngine;

#if UNITY_IOS
#endif

public class GoogleConversionTracking
{
    private const string TRACKING_ID = "YOUR_TRACKING_ID";
	//new gtm
	private const string TRACKING_ID_NEW = "YOUR_TRACKING_ID_NEW";

    public static void TrackAction(MATEvent mat_event)
    {
        if(!Const.WITH_GOOGLECONVERSION)
            return;

        bool hasValue = false;
        string google_label = string.Empty;
        string google_value = "0.00";

		string google_label2 = string.Empty;

        switch (mat_event)
        {
            case MATEvent.FINISH_FIRST_GUIDE_STAGE:
                google_label = "YOUR_LABEL_FIRST_GUIDE_STAGE"; //没有尾标记值
				google_label2 = "YOUR_LABEL2_FIRST_GUIDE_STAGE";
                break;

            case MATEvent.FINISH_ACADEMY_GUIDE_STAGE:
                google_label = "YOUR_LABEL_ACADEMY_GUIDE_STAGE";
				google_label2 = "YOUR_LABEL2_ACADEMY_GUIDE_STAGE";
                break;

            case MATEvent.FINISH_MILITARY_GUIDE_STAGE:
                google_label = "YOUR_LABEL_MILITARY_GUIDE_STAGE";
				google_label2 = "YOUR_LABEL2_MILITARY_GUIDE_STAGE";
                break;

            case MATEvent.BUY_10_GEMS:
                google_value = "0.99";
                google_label = "YOUR_LABEL_BUY_10_GEMS";
				google_label2 = "YOUR_LABEL2_BUY_10_GEMS";
                hasValue = true;
                break;

            case MATEvent.BUY_50_GEMS:
                google_value = "4.99";
                google_label = "YOUR_LABEL_BUY_50_GEMS";
				google_label2 = "YOUR_LABEL2_BUY_50_GEMS";
                hasValue = true;
                break;

            case MATEvent.BUY_100_GEMS:
                google_value = "9.99";
                google_label = "YOUR_LABEL_BUY_100_GEMS";
				google_label2 = "YOUR_LABEL2_BUY_100_GEMS";
                hasValue = true;
                break;

            case MATEvent.BUY_240_GEMS:
                google_value = "19.99";
                google_label = "YOUR_LABEL_BUY_240_GEMS";
				google_label2 = "YOUR_LABEL2_BUY_240_GEMS";
                hasValue = true;
                break;

            case MATEvent.BUY_665_GEMS:
                google_value = "49.99";
                google_label = "YOUR_LABEL_BUY_665_GEMS";
				google_label2 = "YOUR_LABEL2_BUY_665_GEMS";
                hasValue = true;
                break;

            case MATEvent.BUY_1600_GEMS:
                google_value = "99.99";
                google_label = "YOUR_LABEL_BUY_1600_GEMS";
				google_label2 = "YOUR_LABEL2_BUY_1600_GEMS";
                hasValue = true;
                break;

            case MATEvent.DAILY_FIRST_OPEN:
                google_label = "YOUR_LABEL_DAILY_FIRST_OPEN";
				google_label2 = "YOUR_LABEL2_DAILY_FIRST_OPEN";
                hasValue = true;
                break;

			case MATEvent.CASTLE_6:
                google_label = "YOUR_LABEL_CASTLE_6";
				google_label2 = "YOUR_LABEL2_CASTLE_6";
                break;

			case MATEvent.CASTLE_9:
                google_label = "YOUR_LABEL_CASTLE_9";
				google_label2 = "YOUR_LABEL2_CASTLE_9";
                break;

			case MATEvent.CASTLE_14:
                google_label = "YOUR_LABEL_CASTLE_14";
				google_label2 = "YOUR_LABEL2_CASTLE_14";
                break;

			case MATEvent.CASTLE_20:
                google_label = "YOUR_LABEL_CASTLE_20";
				google_label2 = "YOUR_LABEL2_CASTLE_20";
                break;
		}

        ExportFunction.GoogleConversionTracking(TRACKING_ID, google_label, google_value, hasValue);
		ExportFunction.GoogleConversionTracking(TRACKING_ID_NEW, google_label2, google_value, hasValue);

		Debug.Log ("[Google Conversion Track]" + mat_event.ToString());
    }

}
