/*
 * At start, walks from the Unity player's current Android activity to its window's decor view
 * through the Java bridge and sets that view's system UI visibility flags.
 */
using UnityEngine;

public class AndroidInterface : MonoBehaviour {
		
	void Start () {
		AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaObject window = currentActivity.Call<AndroidJavaObject> ("getWindow");
		AndroidJavaObject decorView = window.Call<AndroidJavaObject> ("getDecorView");
		
		decorView.Call ("setSystemUiVisibility", 1);
	}
}
