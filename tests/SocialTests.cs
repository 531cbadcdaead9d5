/*
 * Tests the social features: Facebook login filling and emptying the friends leaderboard, packing
 * and parsing the posted score, the one-time login reward, capped incremental achievements, the
 * PlayFab anonymous login and PlayFab model JSON round trips. Each test begins with
 * TestHost.Fresh() before it sets up any state. Game actions are triggered by name through
 * Program.Apply. Time is advanced with EngineHost.Run or Step, so coroutine results such as friend
 * pictures are only checked after a step. The helpers read back the posted score through the same
 * FB.API and ParseScore path the game uses, and read the leaderboard rows in on-screen order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Facebook.MiniJSON;
using GooglePlayGames;
using PlayFab.ClientModels;
using UnityEngine;
using VelteNor.Analytics.Events;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// The score is caught by the callback; if FB.API answered later than the return, the result
	/// would be the initial 0 rather than the posted value.
	/// </summary>
	static int PostedScore()
	{
		int posted = 0;
		FB.API("/me/scores", Facebook.HttpMethod.GET, r => posted = FacebookController.Instance.ParseScore(Json.Deserialize(r.Text)));
		return posted;
	}

	/// <summary>
	/// Rows sort by descending local y, so the top row on screen comes first. Each row is rank,
	/// name and score joined by spaces, such as "1. Ann L. 12,345".
	/// </summary>
	static string[] LeaderboardRows()
	{
		return UnityEngine.Object.FindObjectsOfType<LeaderboardEntry>().OrderByDescending(r => r.transform.localPosition.y)
			.Select(r => r.RankingLabel.text + " " + r.NameLabel.text + " " + r.ScoreLabel.text).ToArray();
	}

	[Fact]
	public void LoggingInRanksTheFriendsOnTheLeaderboardAndLoggingOutEmptiesIt()
	{
		TestHost.Fresh();
		// The invariant culture fixes the thousands separator, so 12345 shows as "12,345" in the
		// expected rows.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Friend scores carry the level above bit 25: Ann is level 3 with 12345 and Bob level 1
		// with 800. The rows show only the low score, and Ann's Level reads 3.
		FB.SetFriends(("2", "Ann Lee", (3L << 25) | 12345), ("3", "Bob", (1L << 25) | 800));
		// Local level 2 and best 5000 become the "Me" row and, packed, the score posted at login.
		SaveGame.SetLevel(2);
		SaveGame.SetHighScoreIfGreater(5000);
		TestHost.Run(Scenes.FrontendScene, 0.5f);

		Program.Apply("PanelController.FacebookLogin");
		Program.Apply("PanelController.ShowMapPanel");
		EngineHost.Run(0.5f);

		// Only the start and end of the log line are matched, since the account id sits between
		// them.
		Assert.Contains(EngineHost.log, l => l.StartsWith("PlayFab: ") && l.EndsWith(" linked to Facebook"));
		Assert.True(PanelController.Instance.LeaderboardsButton.activeSelf);
		// Ranking follows the low score alone: Ann's 12,345 above the local 5,000 above Bob's 800,
		// whatever the levels.
		Assert.Equal(new[] { "1. Ann L. 12,345", "2. Me 5,000", "3. Bob 800" }, LeaderboardRows());
		FacebookUserData ann = FacebookController.Instance.FacebookFriendsList[0];
		Assert.Equal(3, ann.Level);
		// Pictures come through a WWW coroutine.
		EngineHost.Step();
		Assert.NotNull(ann.Picture);
		// Facebook had no score, so the local best and level went back up, packed.
		Assert.Equal((2 << 25) | 5000, PostedScore());

		Program.Apply("LeaderboardPanel.InviteFriends");
		Assert.Equal(1, SaveGame.GetLastInviteStatus());
		Assert.Contains(GenericEvent.sentEvents, e => e.eventName == "friend_invite");

		// Logout must destroy every row and bring the login button back.
		Program.Apply("FacebookController.LogoutOfFacebook");
		EngineHost.Run(0.5f);
		Assert.Empty(LeaderboardRows());
		Assert.True(PanelController.Instance.FacebookButton.activeSelf);
	}

	// The best score and level so far are posted, the level above a score capped at 25 bits.
	[Fact]
	public void PostScorePacksTheBestLevelAboveA25BitScore()
	{
		TestHost.Fresh();
		new GameObject("Facebook").AddComponent<FacebookController>();
		FB.Login("publish_actions", null);
		FacebookController.Instance.PostScore(40000000, 1);
		// 40,000,000 is above the 25-bit maximum 0x01FFFFFF (33,554,431), so it is clamped to that
		// before level 1 is packed above it.
		Assert.Equal((1 << 25) | 0x01FFFFFF, PostedScore());
		FacebookController.Instance.PostScore(1000, 3);
		// A lower score with a higher level keeps the best score so far and takes the new level 3.
		Assert.Equal((3 << 25) | 0x01FFFFFF, PostedScore());
		// From level 64 the packed score is above Int32.MaxValue, and it is still read back.
		FacebookController.Instance.PostScore(1000, 64);
		// 64 << 25 sets bit 31, so the packed value wraps negative as an int. The unchecked cast
		// matches what ParseScore returns.
		Assert.Equal(unchecked((int)((64u << 25) | 0x01FFFFFF)), PostedScore());
	}

	// An empty list is no score yet, which reads as 0.
	[Theory]
	[InlineData("{\"data\":null}", 2)]
	[InlineData("{\"data\":[]}", 0)]
	[InlineData("{\"data\":[null]}", 4)]
	[InlineData("{\"data\":[{\"score\":null}]}", 5)]
	public void ParseScoreAnswersAnErrorCodeForEachMissingPart(string answer, int parsed)
	{
		TestHost.Fresh();
		FacebookController facebook = new GameObject("Facebook").AddComponent<FacebookController>();
		// ParseScore walks data, then the first entry, then its score. The codes 2, 4 and 5 show
		// which step met null, while an empty list gives 0.
		Assert.Equal(parsed, facebook.ParseScore(Json.Deserialize(answer)));
	}

	[Fact]
	public void TheFirstLoginIsRewardedOncePerSave()
	{
		TestHost.Fresh();
		PlayGamesPlatform.achievementProgress.Clear();
		TestHost.Run(Scenes.FrontendScene, 0.5f);
		// Two login and logout rounds must pay once: 5000 regular, 10 premium, the costume, one
		// ledger event and the achievement at 100.
		for (int i = 0; i < 2; i++)
		{
			Program.Apply("PanelController.FacebookLogin");
			Program.Apply("FacebookController.LogoutOfFacebook");
			EngineHost.Run(0.5f);
		}

		Assert.Equal(5000, SaveGame.GetRegularCurrencyNumber());
		Assert.Equal(10, SaveGame.GetPremiumCurrencyNumber());
		Assert.True(SaveGame.GetCostumeBought("PixelCostume"));
		Assert.Single(GenericEvent.sentEvents, e => e.eventName == "currency_ledger");
		Assert.Equal(100, PlayGamesPlatform.achievementProgress[Achievements.m_achievementLoggedIntoFacebookOnce]);
		Assert.True(PanelController.Instance.FacebookRewardDialog.activeSelf);
	}

	[Theory]
	[InlineData(18, 5, 20, 5)]
	[InlineData(20, 1, 20, 0)]
	public void IncrementalAchievementsAreCappedAtTheirTotal(int saved, int add, int expectedSaved, int reported)
	{
		TestHost.Fresh();
		PlayGamesPlatform.achievementSteps.Clear();
		new GameObject("Achievements").AddComponent<Achievements>();
		string id = Achievements.m_achievementParagliderTotalUses;
		// Progress is kept in PlayerPrefs under "Achievement_" plus the id.
		PlayerPrefs.SetInt("Achievement_" + id, saved);

		// With 18 saved and 5 added, the saved value stops at the total of 20 while all 5 steps
		// are reported. With 20 already saved, nothing is reported.
		Achievements.UpdateIncrementalAchievement(id, add);

		Assert.Equal(expectedSaved, PlayerPrefs.GetInt("Achievement_" + id));
		int steps;
		// TryGetValue leaves steps at 0 when no steps were reported.
		PlayGamesPlatform.achievementSteps.TryGetValue(id, out steps);
		Assert.Equal(reported, steps);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ThePlayFabLoginSavesItsTicketOnlyWhenItSucceeds(bool withTitle)
	{
		TestHost.Fresh();
		// A stale ticket is seeded first, so a failed login must be shown to leave the ticket
		// empty instead of keeping it.
		SaveGame.SetPlayFabSessionTicket("stale");
		PlayFabController.InitialisePlayFab();
		if (!withTitle)
		{
			// Clearing the title id after initialisation makes the anonymous login fail.
			PlayFab.PlayFabSettings.TitleId = "";
		}
		PlayFabController.LoginAnonymously();

		Assert.Equal(withTitle, PlayFabController.PlayFabLoggedIn);
		Assert.Equal(withTitle, SaveGame.GetPlayFabSessionTicket() != "");
		Assert.Equal(withTitle, SaveGame.GetPlayFabUserId() != "");
	}

	/// <summary>
	/// The model is written with PlayFab's JsonFx writer and read back through MiniJSON into a new
	/// instance. Names and formats must therefore agree between the writer and Deserialize.
	/// </summary>
	static T RoundTrip<T>(T model) where T : PlayFab.Internal.PlayFabModelBase, new()
	{
		StringBuilder json = new StringBuilder();
		model.WriteJson(new PlayFab.Serialization.JsonFx.JsonWriter(json));
		T copy = new T();
		copy.Deserialize((Dictionary<string, object>)Json.Deserialize(json.ToString()));
		return copy;
	}

	[Fact]
	public void TheModelsReadBackWhatTheyWrite()
	{
		TestHost.Fresh();
		DateTime created = new DateTime(2015, 3, 5, 10, 0, 0, DateTimeKind.Utc);
		// The quoted name checks escaping, the two UTC times check that the written date format
		// parses back to the same instant, and the unset FirstLogin must stay null.
		UserTitleInfo info = RoundTrip(new UserTitleInfo { DisplayName = "Ann \"A\"", Origination = UserOrigination.Android, Created = created, LastLogin = created.AddDays(2), isBanned = false });
		Assert.Equal("Ann \"A\"", info.DisplayName);
		Assert.Equal(UserOrigination.Android, info.Origination);
		Assert.Equal(created, info.Created);
		Assert.Equal(created.AddDays(2), info.LastLogin);
		Assert.Null(info.FirstLogin);
		Assert.False(info.isBanned);

		ValidateIOSReceiptRequest ios = RoundTrip(new ValidateIOSReceiptRequest { ReceiptData = "r", CurrencyCode = "USD", PurchasePrice = 199 });
		Assert.Equal(("r", "USD", 199), (ios.ReceiptData, ios.CurrencyCode, ios.PurchasePrice));
		ValidateGooglePlayPurchaseRequest google = RoundTrip(new ValidateGooglePlayPurchaseRequest { ReceiptJson = "{\"orderId\":\"1\"}", Signature = "s" });
		Assert.Equal(("{\"orderId\":\"1\"}", "s"), (google.ReceiptJson, google.Signature));
		// Result models with nothing set must still survive the round trip without throwing.
		RoundTrip(new ValidateGooglePlayPurchaseResult());
		RoundTrip(new ValidateIOSReceiptResult());

		// Given only DisplayName, Deserialize throws instead of returning a half-filled model.
		Assert.Throws<InvalidOperationException>(() => new UserTitleInfo().Deserialize(new Dictionary<string, object> { { "DisplayName", "Ann" } }));
	}

	// With the map open before the login, the rows are laid out once; the pictures come later.
	[Fact]
	public void EachPictureLandsOnItsOwnFriendsRow()
	{
		TestHost.Fresh();
		// These scores carry no level bits, so both friends are level 0.
		FB.SetFriends(("2", "Ann Lee", 12345), ("3", "Bob", 800));
		TestHost.Run(Scenes.FrontendScene, 0.5f);
		Program.Apply("PanelController.ShowMapPanel");
		// One step lays the map out before the login, so the rows are built once when the friends
		// arrive.
		EngineHost.Step();
		Program.Apply("PanelController.FacebookLogin");
		// The rows are taken right after login: two friends plus the local player.
		LeaderboardEntry[] rows = UnityEngine.Object.FindObjectsOfType<LeaderboardEntry>();

		Assert.Equal(3, rows.Length);
		// After one step each row's texture must be its own user's picture, not one landing on
		// another row.
		EngineHost.Step();
		Assert.All(rows, r => Assert.NotNull(r.UserData.Picture));
		Assert.All(rows, r => Assert.Same(r.UserData.Picture, r.PhotoTexture.mainTexture));
	}
}
