/*
 * Sets up the PlayFab client SDK and signs the player in with the Android secure ID, keeping the
 * outcome in the PlayFabLoggedIn flag and in SaveGame. InitialisePlayFab must run before
 * LoginAnonymously, because the login request copies its title ID from PlayFabSettings. A
 * successful login may link Facebook, then sets the flag and saves the session ticket and player
 * ID. Failed calls go to OnPlayFabError. Currency grants and purchases send requests through the
 * same client API and only log what comes back.
 */
using UnityEngine;
using PlayFab.ClientModels;


public class PlayFabController {

	static string PlayFabTitleId = "YOUR_TITLE_ID"; 
	public static bool PlayFabLoggedIn { get; private set; }

	public static void InitialisePlayFab() {
		
		// You can change to use dev environment
		PlayFab.PlayFabSettings.UseDevelopmentEnvironment = false;
		
		// SET THIS TO YOUR OWN PLAYFAB TITLE ID (Get this from the Dashboard in the Games tab)
		PlayFab.PlayFabSettings.TitleId = PlayFabTitleId;
		
		// Set the callback in the event of errors
		PlayFab.PlayFabSettings.GlobalErrorHandler = OnPlayFabError;
		
		// Stays false until a login callback succeeds, so callers can check it before making
		// authenticated calls.
		PlayFabLoggedIn = false;
	}
	
	// use for anonymous and 'just start playing' style of play
	public static void LoginAnonymously() {
		
		// Stored values are cleared before the request, so a failed login leaves no ticket or ID
		// from an earlier session saved.
		SaveGame.SetPlayFabSessionTicket(string.Empty);
		SaveGame.SetPlayFabUserId(string.Empty);
		
		// Create request object
		LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest() {
			AndroidDeviceId = GetAndroidDeviceID(),
			TitleId = PlayFab.PlayFabSettings.TitleId,
			CreateAccount = true
		};
		
		AddToLog("Logged into PlayFab, Android DeviceID '" + request.AndroidDeviceId + "', TitleId = '" + request.TitleId + "'");
		
		// Make the call
		PlayFab.PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnPlayFabLoginWithAndroid, OnPlayFabError);
	}
	
	/// <summary>
	/// Reads Android's Settings.Secure "android_id" through JNI: it takes the current activity from
	/// UnityPlayer, gets its content resolver, then calls the static getString. It only works on an
	/// Android player, where these Java classes exist.
	/// </summary>
	static string GetAndroidDeviceID() {
			
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
			
			AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
			return secure.CallStatic<string>("getString", contentResolver, "android_id");
	}
	
	// callback for logging in anonymously with android device id
	static void OnPlayFabLoginWithAndroid(LoginResult result) {
		
		AddToLog("--- PLAYFAB: Logged in using Android ID in session token: " + result.SessionTicket);
		
		// Linking happens only when a Facebook session already exists; otherwise the PlayFab
		// account stays tied to the device alone.
		if (FB.IsLoggedIn) {
			FacebookController.Instance.LinkFacebookToPlayfab();
		}
		
		// The flag and the saved ticket and ID are set only on this success path; errors go to
		// OnPlayFabError and leave them as they were.
		PlayFabLoggedIn = true;
		
		SaveGame.SetPlayFabSessionTicket(result.SessionTicket);
		SaveGame.SetPlayFabUserId(result.PlayFabId);
	}
	
	static void OnPlayFabLoginWithiOS(LoginResult result) {
		
		AddToLog("--- PLAYFAB: Logged in using iOS ID in session token: " + result.SessionTicket);
		
		if (FB.IsLoggedIn) {
			FacebookController.Instance.LinkFacebookToPlayfab();
		}
		
		PlayFabLoggedIn = true;
		
		SaveGame.SetPlayFabSessionTicket(result.SessionTicket);
		SaveGame.SetPlayFabUserId(result.PlayFabId);
	}
	
	static void OnPlayFabError(PlayFab.PlayFabError error) {

		AddToLog("--- PLAYFAB: Got an error: " + error.ErrorMessage + " - details follow below...");
		// ErrorDetails can be null, so details are printed only when present: each key as a header
		// line, followed by each of its messages.
		if (error.ErrorDetails != null) {
			foreach (string key in error.ErrorDetails.Keys) {
				AddToLog("--- " + key + " ---");
				foreach (string sub in error.ErrorDetails[key]) {
					AddToLog(sub + "\n");
				}
			}
		}

	}
	
	// adding virtual Currency Example
	public void AddVirtualCurrency(string virtualCurrency, int amount)
	{
		AddToLog("Adding virtual currency of " + amount + " x '" + virtualCurrency + "'");
		
		// Create request object
		AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest() {
			
			VirtualCurrency = virtualCurrency,
			Amount = amount
		};
		
		// Make the call
		PlayFab.PlayFabClientAPI.AddUserVirtualCurrency(request, OnChangeVCSuccess, OnPlayFabError);
	}
	
	void OnChangeVCSuccess(ModifyUserVirtualCurrencyResult result) {

		AddToLog("Successfully added virtual currency '" + result.VirtualCurrency + "', amount now = " + result.Balance);
	}
	
	public static void LogVCPurchase(string itemID, string virtualCurrency, int cost) {
	
		AddToLog("Purchasing '" + itemID + "' for " + cost + " price in '" + virtualCurrency + "' currency");
		
		// Create request object
		PurchaseItemRequest request = new PurchaseItemRequest() {
			
			ItemId = itemID,
			VirtualCurrency = virtualCurrency,
			Price = cost
		};
		
		// Make the call
		PlayFab.PlayFabClientAPI.PurchaseItem(request, OnVCPurchaseSuccess, OnPlayFabError);
	}
	
	public static void LogSimplePurchase(string itemID) {
		// For example, LogSimplePurchase("x") sends ItemId "x" with VirtualCurrency "CO" and Price
		// 0.
		LogVCPurchase (itemID, "CO", 0);
	}
	
	static void OnVCPurchaseSuccess(PurchaseItemResult result) {
		
		// Only the first returned item's display name is logged.
		AddToLog("Successfully purchased '" + result.Items[0].DisplayName + "'");
	}

	static void AddToLog(string message) {
	}
}
