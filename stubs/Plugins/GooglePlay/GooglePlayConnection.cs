// Stands in for the Google Play sign-in of the Android Native plug-in: Connect always signs the player in.
using System;
using SA.Common.Pattern;

public class GooglePlayConnection : Singleton<GooglePlayConnection> {
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action<GPConnectionState> ActionConnectionStateChanged;
	public static event Action ActionPlayerConnected;
	public static event Action ActionPlayerDisconnected;

	/// <summary>
	/// Always succeeds here, two frames later, without signing in; the real plug-in can report
	/// failure.
	/// </summary>
	public void Connect() {
		Later(() => {
			ActionConnectionStateChanged?.Invoke(GPConnectionState.STATE_CONNECTING);
			Later(() => {
				ActionConnectionStateChanged?.Invoke(GPConnectionState.STATE_CONNECTED);
				ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
				ActionPlayerConnected?.Invoke();
			});
		});
	}

	public void Disconnect() {
		Later(() => {
			ActionConnectionStateChanged?.Invoke(GPConnectionState.STATE_DISCONNECTED);
			ActionPlayerDisconnected?.Invoke();
		});
	}
}
