// Stands in for the Wwise sound engine: RTPC values are recorded by name.
using System.Collections.Generic;

public static class AkSoundEngine {
	public static readonly Dictionary<string, float> RTPCValues = new Dictionary<string, float>();

	public static void SetRTPCValue(string in_pszRtpcName, float in_value) {
		RTPCValues[in_pszRtpcName] = in_value;
	}
}
