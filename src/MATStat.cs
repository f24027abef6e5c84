/*
 * Stores the UTC date of the last launch in track_info.txt under the persistent data path. On the
 * first launch of a new date, it sends DAILY_FIRST_OPEN to four trackers. DailyFirstLogin reports
 * what the last TrackDailyFirstOpen call found, and returns true before any call is made.
 * InitMATStat and TrackAction return at once.
 */
using UnityEngine;
using System;
using System.IO;

public class MATStat : MonoBehaviour
{

    public static void InitMATStat(string user_id)
    {
        return;
    }
    public static void TrackAction(MATEvent mat_event)
    {
        return;
    }

	static bool isDailyFirstLogin = true;
	public static bool DailyFirstLogin() {
		return isDailyFirstLogin;
	}
	
	public static void TrackDailyFirstOpen () {
		string track_file = Util.GetPersistentDataPath() + "/track_info.txt";

		DirectoryInfo dirInfo = new DirectoryInfo(Util.GetPersistentDataPath());
		bool fileExists = true;
		if(!dirInfo.Exists)   
		{
			dirInfo.Create();
		}

		FileInfo fileInfo = new FileInfo(track_file);
		if(!fileInfo.Exists) {
			fileExists = false;
		}
		if(fileExists) {
			TextReader reader = new StreamReader(track_file);
			String data = reader.ReadLine();
			reader.Close();
			
			string today = DateTime.UtcNow.ToLongDateString();
			// The comparison is between date strings from ToLongDateString. Any text that differs,
			// including an empty file, counts as a new day.
			if(today != data) {
				TextWriter writer = new StreamWriter(track_file);
				writer.WriteLine(today);
				writer.Close();
				
				KochavaUtil.TrackAction(MATEvent.DAILY_FIRST_OPEN);
				GoogleConversionTracking.TrackAction(MATEvent.DAILY_FIRST_OPEN);
				AppsFlyer.TrackAction(MATEvent.DAILY_FIRST_OPEN);
				FlurryStat.TrackFacebookEvent(MATEvent.DAILY_FIRST_OPEN.ToString());

				isDailyFirstLogin = true;
			}
			else {
				isDailyFirstLogin = false;
			}
		}
		else {
			// With no file yet, the date is written and the day counts as first, but no tracker
			// event is sent.
			TextWriter writer = new StreamWriter(track_file);
			writer.WriteLine(DateTime.UtcNow.ToLongDateString());
			writer.Close();

			isDailyFirstLogin = true;
		}
	}
}
