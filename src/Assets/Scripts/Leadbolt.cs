using UnityEngine;

public class Leadbolt : MonoBehaviour {
	private static bool Initialized = false;
	
	// Use this for initialization
	void Start () {
		if(!Initialized){
		Initialized = true;

			#if UNITY_ANDROID
					AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
					AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
			
					AndroidJavaObject leadbolt = new AndroidJavaObject("com.Leadbolt.AdController", context, "YOUR_LEADBOLT_SECTION_ID");
					leadbolt.Call("loadNotification");
				
					AndroidJavaObject airpush = new AndroidJavaObject("com.airpush.android.Airpush", 
						context, "YOUR_AIRPUSH_APP_ID", "airpush", false, true, true);
				

					AndroidJavaClass flurryAgent = new AndroidJavaClass("com.google.android.apps.analytics.GoogleAnalyticsTracker");
				
					AndroidJavaObject tracker = flurryAgent.CallStatic<AndroidJavaObject> ("getInstance");
					tracker.Call ("startNewSession","UA-XXXXXXXX-X", activity);
			
			#endif
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
