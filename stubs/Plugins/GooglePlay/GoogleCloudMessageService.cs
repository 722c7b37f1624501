// Stands in for the Google Cloud Messaging service of the Android Native plug-in.
using UnityEngine;
using SA.Common.Pattern;

public class GoogleCloudMessageService : Singleton<GoogleCloudMessageService> {
	public void Init() {
		Debug.Log("Google Cloud Messaging: Init");
	}
}
