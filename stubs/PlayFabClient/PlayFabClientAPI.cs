// Stand-in for the PlayFab SDK's PlayFabClientAPI (game server, not rebuilt; compiled into the game's assembly, beside PlayFabError, which its callbacks take): accounts, currencies and purchases kept in memory.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private class Account
        {
            public string PlayFabId;
            public Dictionary<string, int> Currencies = new Dictionary<string, int>();
        }

        private static Dictionary<string, Account> m_accountsByDevice = new Dictionary<string, Account>();
        private static Account m_session;
        private static int m_ticketCount;

        /// <summary>
        /// Answers at once from memory: resultCallback or errorCallback runs before the method
        /// returns, where the PlayFab SDK calls back after a web request.
        /// </summary>
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            string titleId = string.IsNullOrEmpty(request.TitleId) ? PlayFabSettings.TitleId : request.TitleId;
            if (string.IsNullOrEmpty(titleId) || string.IsNullOrEmpty(request.AndroidDeviceId))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "TitleId and AndroidDeviceId are required");
                return;
            }
            Account account;
            bool created = false;
            if (!m_accountsByDevice.TryGetValue(request.AndroidDeviceId, out account))
            {
                if (!request.CreateAccount)
                {
                    Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "No account for device " + request.AndroidDeviceId);
                    return;
                }
                account = new Account();
                account.PlayFabId = (m_accountsByDevice.Count + 1).ToString("X16");
                m_accountsByDevice[request.AndroidDeviceId] = account;
                created = true;
            }
            m_session = account;
            LoginResult result = new LoginResult();
            result.PlayFabId = account.PlayFabId;
            result.SessionTicket = account.PlayFabId + "-" + (++m_ticketCount).ToString("X8");
            UnityEngine.Debug.Log("PlayFab: device " + request.AndroidDeviceId + " logged in as " + account.PlayFabId + (created ? " (new account)" : ""));
            resultCallback(result);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!CheckSession(errorCallback))
            {
                return;
            }
            // Any non-empty token links; it is never checked with Facebook as PlayFab would.
            if (string.IsNullOrEmpty(request.AccessToken))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "AccessToken is required");
                return;
            }
            UnityEngine.Debug.Log("PlayFab: " + m_session.PlayFabId + " linked to Facebook");
            resultCallback(new LinkFacebookAccountResult());
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (CheckSession(errorCallback))
            {
                // Always an empty result, unlike PlayFab, which returns the player's friends.
                resultCallback(new GetFriendsListResult());
            }
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!CheckSession(errorCallback))
            {
                return;
            }
            int balance;
            // Any currency code, even null, is accepted and starts at zero, where PlayFab rejects
            // codes the title does not define.
            m_session.Currencies.TryGetValue(request.VirtualCurrency ?? "", out balance);
            balance += request.Amount;
            m_session.Currencies[request.VirtualCurrency ?? ""] = balance;
            ModifyUserVirtualCurrencyResult result = new ModifyUserVirtualCurrencyResult();
            result.VirtualCurrency = request.VirtualCurrency;
            result.Balance = balance;
            resultCallback(result);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!CheckSession(errorCallback))
            {
                return;
            }
            int balance;
            m_session.Currencies.TryGetValue(request.VirtualCurrency ?? "", out balance);
            // There is no catalog: any ItemId sells at whatever Price the request names, where
            // PlayFab rejects unknown items and prices that differ from the catalog.
            if (balance < request.Price)
            {
                Fail(errorCallback, PlayFabErrorCode.InsufficientFunds, "Insufficient funds: " + balance + " " + request.VirtualCurrency + ", price " + request.Price);
                return;
            }
            m_session.Currencies[request.VirtualCurrency ?? ""] = balance - request.Price;
            ItemInstance item = new ItemInstance();
            item.DisplayName = request.ItemId;
            PurchaseItemResult result = new PurchaseItemResult();
            result.Items.Add(item);
            resultCallback(result);
        }

        private static bool CheckSession(Action<PlayFabError> errorCallback)
        {
            if (m_session == null)
            {
                Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                return false;
            }
            return true;
        }

        private static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message)
        {
            PlayFabError error = new PlayFabError();
            error.Error = code;
            error.ErrorMessage = message;
            Action<PlayFabError> handler = errorCallback ?? PlayFabSettings.GlobalErrorHandler;
            if (handler != null)
            {
                handler(error);
            }
        }
    }
}
