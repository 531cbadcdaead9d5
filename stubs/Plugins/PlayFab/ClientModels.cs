// Stand-in for the PlayFab SDK's client request/result models the game sends and reads.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public enum UserOrigination
	{
		Android
	}

	public class LoginWithAndroidDeviceIDRequest
	{
		public string TitleId { get; set; }
		public string AndroidDeviceId { get; set; }
		public bool CreateAccount { get; set; }
	}

	public class LoginResult
	{
		public string PlayFabId { get; set; }
		public string SessionTicket { get; set; }
	}

	public class LinkFacebookAccountRequest
	{
		public string AccessToken { get; set; }
	}

	public class LinkFacebookAccountResult
	{
	}

	public class GetFriendsListRequest
	{
	}

	/// <summary>
	/// Empty here, so callers never get friends; PlayFab's GetFriendsListResult carries them in a
	/// Friends list.
	/// </summary>
	public class GetFriendsListResult
	{
	}

	public class AddUserVirtualCurrencyRequest
	{
		public string VirtualCurrency { get; set; }
		public int Amount { get; set; }
	}

	public class ModifyUserVirtualCurrencyResult
	{
		public string VirtualCurrency { get; set; }
		public int Balance { get; set; }
	}

	public class PurchaseItemRequest
	{
		public string ItemId { get; set; }
		public string VirtualCurrency { get; set; }
		public int Price { get; set; }
	}

	public class ItemInstance
	{
		public string DisplayName { get; set; }
	}

	public class PurchaseItemResult
	{
		public List<ItemInstance> Items = new List<ItemInstance>();
	}
}
