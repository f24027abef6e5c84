using UnityEngine;

public class BuglyReportHelper : MonoBehaviour {

	// Update is called once per frame
	void Update () {

        // Sends at most one queued exception every 5 frames, which spreads the reports out.
        if (Time.frameCount % 5 == 0)
        {
            BuglyReportManager.ReportException();
        }
	}
}
