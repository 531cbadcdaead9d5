using System.Collections.Generic;
using Facebook.MiniJSON;

public static class FacebookUtil
{
	/// <summary>
	/// The Graph API query for a user's picture; redirect=false makes it answer
	/// {"data":{"url":...}} instead of the image.
	/// </summary>
	public static string GetPictureURL(string facebookId, int width, int height)
	{
		return "/" + facebookId + "/picture?width=" + width + "&height=" + height + "&redirect=false";
	}

	/// <summary>
	/// The picture address from a picture query's answer; null when the answer has none.
	/// </summary>
	public static string DeserializePictureURLString(string response)
	{
		Dictionary<string, object> answer = Json.Deserialize(response) as Dictionary<string, object>;
		if (answer == null || !answer.ContainsKey("data"))
		{
			return null;
		}
		Dictionary<string, object> picture = answer["data"] as Dictionary<string, object>;
		if (picture == null || !picture.ContainsKey("url"))
		{
			return null;
		}
		return picture["url"] as string;
	}
}
