/*
 * Builds a scrollable leaderboard of friend rows from the shared Facebook controller and keeps it
 * current through the controller's events. Friend-list and score events rebuild every row, a
 * picture event updates only the matching row, and logout removes them all. Rows are sorted by
 * score, highest first, and stacked down from the top of the scroll panel's clip region. The panel
 * also opens the SDK's feed and friend-invite dialogs.
 */
using UnityEngine;

using System.Collections.Generic;

public class LeaderboardPanel : PanelBase
{
	public GameObject RecommendToFriendsButton;
	public UIScrollView ScrollView;
	public GameObject EntryPrefab;
	public int RowHeight = 50;

	private FacebookController m_facebookScript;

	public void OnEnable()
	{
		// Subscribes only on the first enable, and removing each handler before adding it keeps a
		// handler from being attached twice.
		if (m_facebookScript == null)
		{
			m_facebookScript = FacebookController.Instance;
			m_facebookScript.LeaderboardScript = this;

			m_facebookScript.GotPictureEvent -= this.HandleGotFacebookPicture;
			m_facebookScript.GotPictureEvent += this.HandleGotFacebookPicture;
			
			m_facebookScript.GotFriendsEvent -= this.HandleGotFacebookFriends;
			m_facebookScript.GotFriendsEvent += this.HandleGotFacebookFriends;
			
			m_facebookScript.GotMyScoreEvent -= this.HandleGotFacebookScore;
			m_facebookScript.GotMyScoreEvent += this.HandleGotFacebookScore;
			
			m_facebookScript.LoggedOutEvent -= this.HandleLoggedOutOfFacebook;
			m_facebookScript.LoggedOutEvent += this.HandleLoggedOutOfFacebook;
		}

		if (FB.IsLoggedIn)
		{
			this.Populate ();
		}
	}

	private void OnDestroy()
	{
		// Detaches from the controller so its events no longer reach this destroyed panel.
		if (m_facebookScript != null)
		{
			m_facebookScript.GotPictureEvent -= this.HandleGotFacebookPicture;
			m_facebookScript.GotFriendsEvent -= this.HandleGotFacebookFriends;
			m_facebookScript.GotMyScoreEvent -= this.HandleGotFacebookScore;
			m_facebookScript.LoggedOutEvent -= this.HandleLoggedOutOfFacebook;
			
			m_facebookScript.LeaderboardScript = null;
		}
	}

	private LeaderboardEntry[] Entries
	{
		// Passing true includes inactive rows, so hidden entries are also updated or removed.
		get { return ScrollView.GetComponentsInChildren<LeaderboardEntry> (true); }
	}

	private void HandleGotFacebookPicture(FacebookUserData user, Texture texture)
	{
		foreach(LeaderboardEntry entry in this.Entries)
		{
			// Matches by object reference, so only the row built from this exact user object gets
			// the texture, and the search stops at the first match.
			if (entry != null && entry.UserData == user)
			{
				entry.PhotoTexture.mainTexture = texture;
				break;
			}
		}
	}

	private void HandleGotFacebookFriends()
	{
		this.Populate ();
	}
	
	private void HandleGotFacebookScore()
	{
		this.Populate ();
	}
	
	private void HandleLoggedOutOfFacebook()
	{
		this.RemoveEntries ();
	}

	private void Populate()
	{
		this.RemoveEntries ();
		this.AddFriendEntries();
	}

	private void RemoveEntries()
	{
		foreach(LeaderboardEntry entry in this.Entries)
		{
			Destroy (entry.gameObject);
		}
	}

	private void AddFriendEntries()
	{
		List<FacebookUserData> users = m_facebookScript.FacebookFriendsList;
		if (users == null)
		{
			return;
		}
		
		// Sorts in place, so the controller's own list is reordered as well.
		users.Sort((a, b) => b.Score.CompareTo(a.Score));
		
		UIPanel panel = ScrollView.GetComponent<UIPanel>();
		// Starts one row below the clip region's top: with a clip height of 400 and RowHeight 50,
		// the rows sit at y 150, 100, 50 and so on.
		float y = (panel.baseClipRegion.w * 0.5f) - RowHeight;
		
		for(int ranking = 0; ranking < users.Count; ranking++)
		{
			var user = users[ranking];
			GameObject entryGO = Instantiate (this.EntryPrefab, null, Space.Self) as GameObject;
			// Changing the parent keeps world scale, so the prefab's local scale is saved first
			// and restored afterwards.
			Vector3 localScale = entryGO.transform.localScale;
			entryGO.transform.parent = ScrollView.transform;
			entryGO.transform.localScale = localScale;
			entryGO.transform.localPosition = new Vector3(0f, y, 0f);
			
			y -= RowHeight;
			LeaderboardEntry leaderboardEntry = entryGO.GetComponent<LeaderboardEntry>();
			// Ranks shown to the player start at 1.
			leaderboardEntry.Populate(ranking + 1, user);
		}
	}

	public void PostToFBFeed()
	{
		string link = "https://app.adjust.io/YOUR_TRACKER_TOKEN";

		// The permissions reply is only logged, and the feed dialog opens whatever it returns.
		FB.API ("/me/permissions", Facebook.HttpMethod.GET, GotPermissions, new Dictionary<string, string>());
		FB.Feed (
			"",
			link,
			"Pop Dash",
			"You gotta check out Pop Dash!",
			"Jump, dash, and dodge through an ever-expanding world of colorful parodies of movies, television, and pop culture. Test your rhythm to the beats of dozens of catchy songs by top pop artists!",
			"http://www.game-studio.example/images/Pop_Dash_256x256.png",
			callback: FacebookController.FBInteractionResult
			);
	}

	public void InviteFriends()
	{
		Facebook.FacebookDelegate callback = FacebookController.FBInteractionResult;
		FB.AppRequest(
			"You gotta check out Pop Dash!",
			callback: callback
			);
	}

	/// <summary>
	/// Logs the permissions reply, or a warning with the error if the request failed.
	/// </summary>
	private static void GotPermissions(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.LogWarning("GetPermissions failed: " + result.Error);
			return;
		}
		
		Debug.Log ("Permissions: " + result.Text);
	}
}
