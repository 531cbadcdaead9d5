// Stand-in for the Facebook SDK's FB class (sign-in service, not rebuilt): keeps the logged-in user, friends and score in memory and answers the game's graph queries from them.
using System;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

public static class FB
{
	// The fixed local test user a login signs in as.
	private const string TEST_USER_ID = "100000000000001";
	private const string TEST_USER_FIRST_NAME = "Test";
	private const string TEST_USER_NAME = "Test User";

	private static List<Dictionary<string, object>> m_friends = new List<Dictionary<string, object>>();
	private static long? m_score;
	private static string[] m_permissions = new string[0];
	private static int m_lastPostId;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }
	public static string AccessToken { get; private set; }

	// Test/host hook: the logged-in user's friends with the score Facebook holds for each (the encoded value the game posts).
	public static void SetFriends(params (string id, string name, long score)[] friends)
	{
		m_friends.Clear();
		foreach (var friend in friends)
		{
			m_friends.Add(new Dictionary<string, object>() {
				{ "id", friend.id },
				{ "name", friend.name },
				{ "score", new Dictionary<string, object>() { { "data", new List<object>() { new Dictionary<string, object>() { { "score", friend.score } } } } } },
			});
		}
	}

	/// <summary>
	/// Marks the SDK ready and calls onInitComplete before returning, where the Facebook SDK
	/// completes initialisation later.
	/// </summary>
	public static void Init(Action onInitComplete)
	{
		IsInitialized = true;
		onInitComplete();
	}

	/// <summary>
	/// No login dialog: once initialised, every login succeeds as the fixed test user with every
	/// requested scope granted, where a real user can cancel or decline permissions.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		FBResult result;
		if (!IsInitialized)
		{
			result = new FBResult(null, "FB.Init has not been called");
		}
		else
		{
			IsLoggedIn = true;
			UserId = TEST_USER_ID;
			AccessToken = "local-token-" + TEST_USER_ID;
			m_permissions = (scope ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			Debug.Log("FB: logged in as " + TEST_USER_NAME + " (" + UserId + ")");
			result = new FBResult(Json.Serialize(new Dictionary<string, object>() {
				{ "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken } }), null);
		}
		if (callback != null)
		{
			callback(result);
		}
	}

	public static void Logout()
	{
		if (IsLoggedIn)
		{
			Debug.Log("FB: logged out");
		}
		IsLoggedIn = false;
		UserId = null;
		AccessToken = null;
		m_permissions = new string[0];
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		FBResult result;
		try
		{
			result = new FBResult(Json.Serialize(Answer(query, method, formData)), null);
		}
		catch (InvalidOperationException e)
		{
			result = new FBResult(null, e.Message);
		}
		callback(result);
	}

	/// <summary>
	/// Nothing is shown or posted: a logged-in call always succeeds with a made-up post id, where
	/// the Facebook feed dialog lets the user cancel.
	/// </summary>
	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, FacebookDelegate callback)
	{
		FBResult result = IsLoggedIn
			? new FBResult(Json.Serialize(new Dictionary<string, object>() { { "id", UserId + "_" + (++m_lastPostId) } }), null)
			: new FBResult(null, "not logged in");
		Debug.Log("FB: feed post '" + linkName + "' " + link + (result.Error != null ? " failed: " + result.Error : ""));
		callback(result);
	}

	public static void AppRequest(string message, FacebookDelegate callback)
	{
		FBResult result;
		if (!IsLoggedIn)
		{
			result = new FBResult(null, "not logged in");
		}
		else
		{
			// Addresses every stored friend with no picker, where the Facebook request dialog lets
			// the user choose recipients.
			List<object> to = new List<object>();
			foreach (Dictionary<string, object> friend in m_friends)
			{
				to.Add(friend["id"]);
			}
			result = new FBResult(Json.Serialize(new Dictionary<string, object>() { { "request", (++m_lastPostId).ToString() }, { "to", to } }), null);
		}
		Debug.Log("FB: app request '" + message + "'" + (result.Error != null ? " failed: " + result.Error : ""));
		callback(result);
	}

	// The graph answer for a query, or InvalidOperationException with the error text.
	private static object Answer(string query, HttpMethod method, Dictionary<string, string> formData)
	{
		if (!IsInitialized)
		{
			throw new InvalidOperationException("FB.Init has not been called");
		}
		if (!IsLoggedIn)
		{
			throw new InvalidOperationException("not logged in");
		}
		int queryStart = query.IndexOf('?');
		// Anything after '?' is dropped, so fields and limits in a query change nothing, unlike
		// the Graph API.
		string[] parts = (queryStart < 0 ? query : query.Substring(0, queryStart)).Trim('/').Split('/');
		string id = parts[0] == "me" ? UserId : parts[0];
		string edge = parts.Length > 1 ? parts[1] : "";

		// No pictures are kept: the address names no file, so the game shows the placeholder texture.
		if (edge == "picture" && method == HttpMethod.GET)
		{
			return new Dictionary<string, object>() {
				{ "data", new Dictionary<string, object>() { { "url", "file:///facebook/" + id + "/picture.png" }, { "is_silhouette", true } } } };
		}
		if (id != UserId)
		{
			throw new InvalidOperationException("unsupported query: " + query);
		}
		if (edge == "" && method == HttpMethod.GET)
		{
			return new Dictionary<string, object>() { { "id", UserId }, { "first_name", TEST_USER_FIRST_NAME }, { "name", TEST_USER_NAME } };
		}
		if (edge == "scores" && method == HttpMethod.GET)
		{
			List<object> data = new List<object>();
			if (m_score.HasValue)
			{
				data.Add(new Dictionary<string, object>() {
					{ "score", m_score.Value },
					{ "user", new Dictionary<string, object>() { { "id", UserId }, { "name", TEST_USER_NAME } } } });
			}
			return new Dictionary<string, object>() { { "data", data } };
		}
		if (edge == "scores" && method == HttpMethod.POST)
		{
			long score;
			string text;
			if (!formData.TryGetValue("score", out text) || !long.TryParse(text, out score))
			{
				throw new InvalidOperationException("score missing or not a number");
			}
			m_score = score;
			Debug.Log("FB: score posted " + score);
			return new Dictionary<string, object>() { { "success", true } };
		}
		if (edge == "friends" && method == HttpMethod.GET)
		{
			return new Dictionary<string, object>() { { "data", new List<object>(m_friends) } };
		}
		if (edge == "permissions" && method == HttpMethod.GET)
		{
			List<object> data = new List<object>();
			foreach (string permission in m_permissions)
			{
				data.Add(new Dictionary<string, object>() { { "permission", permission.Trim() }, { "status", "granted" } });
			}
			return new Dictionary<string, object>() { { "data", data } };
		}
		throw new InvalidOperationException("unsupported query: " + method + " " + query);
	}
}
