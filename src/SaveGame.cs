/*
 * Stores the game's progress, currency, settings, login times, purchase records and attribution
 * details in Unity's PlayerPrefs, as static get/set pairs over fixed string keys. Nothing is
 * cached in this class: each call reads or writes PlayerPrefs directly. A missing key returns the
 * PlayerPrefs default (0, empty string or 0f) unless the method passes its own default. Only some
 * setters call PlayerPrefs.Save themselves; the rest rely on SaveNow or a later save to reach
 * disk. Counters such as shields and tokens are updated by read-modify-write. The first-play and
 * last-login getters fill themselves in with the current time the first time they are read.
 */
using UnityEngine;
using System;

public static class SaveGame
{
    /// <summary>
    /// Changing any key string here makes values already saved under the old text unreachable. Not
    /// every "Prefix" constant is a prefix: kLevelPrefix, kHighScorePrefix and kHighDistancePrefix
    /// are used as complete keys. Goal, costume and token keys append a level number, costume name
    /// or artist number.
    /// </summary>
    const string kGamePrefix            			  = "MusicDash.";
    const string kHighScorePrefix       			  = "MusicDash.HighScore.";
    const string kLevelPrefix           			  = "MusicDash.Level.";
    const string kHighDistancePrefix    			    = "MusicDash.HighDistance.";
    const string kCostume                         = "MusicDash.Costume";
    /// <summary>
    /// This is the only public key. An ownership key is this prefix followed directly by the
    /// costume name, as built in SetCostumeBought and GetCostumeBought.
    /// </summary>
    public const string kCostumeOwnedPrefix             = "MusicDash.CostumeOwned.";
    const string kCostumeTokensOwnedPrefix             = "MusicDash.CostumeTokensOwned.";
    const string kRegularCurrency			          = "MusicDash.Coins";
    const string kPremiumCurrency			          = "MusicDash.Diamonds";
    const string kShields					                = "MusicDash.Shields";
    /// <summary>
    /// There is no trailing dot, so a level number is appended straight after "Goal"; see
    /// GetGoalStars.
    /// </summary>
    const string kGoalPrefix								       = "MusicDash.Goal";
    const string kLastStartupDateTime               = "MusicDash.LastStartupDateTime";
    const string kLastDailyAwardIndex               = "MusicDash.LastDailyAwardIndex";
    const string kSoundMuted                        = "MusicDash.SoundMuted";
    const string kHeadstartLevel                    = "MusicDash.HeadstartLevel";
    const string kShieldLevel                       = "MusicDash.ShieldLevel";
    const string kCumulativeScore                   = "MusicDash.CumulativeScore";
    /// <summary>
    /// The stored key text differs in case from the constant's name. Lookups use the string exactly
    /// as written, so it must stay as it is for existing saves to be found.
    /// </summary>
    const string kCumulativeUSDSpendInCents         = "MusicDash.CumulativeUSDSPendInCents";
    const string kCountOfRuns                       = "MusicDash.CountOfRuns";
    const string kFirstPlayTime                     = "MusicDash.FirstPlayTime";
    const string kFirstPlayTimeZone                 = "MusicDash.FirstPlayTimeZone";
    const string kCurrentLoginTime                  = "MusicDash.CurrentLoginTime";
    const string kCurrentLoginTimeZone              = "MusicDash.CurrentLoginTimeZone";
    const string kLastLoginTime                     = "MusicDash.LastLoginTime";
    const string kLastLoginTimeZone                 = "MusicDash.LastLoginTimeZone";
    const string kIsInstall                         = "MusicDash.IsInstall";
    const string kLoggedIntoFacebookOnce            = "MusicDash.LoggedIntoFacebookOnce";
    const string kReturnedFromOfferWallOnce         = "MusicDash.FromOfferWallOnce";
    const string kFirstRunCountryCode	                = "MusicDash.FirstRunCountryCode";
    const string kPlayFabSessionTicket              = "MusicDash.PlayFabSessionTicket";
    const string kPlayFabUserId                     = "MusicDash.PlayFabUserId";
    const string kLastDailyAwardCoins               = "MusicDash.LastDailyAwardCoins";
    const string kLastDailyAwardGems                = "MusicDash.LastDailyAwardGems";
    const string kLastRoadieBoxOpenCoins            = "MusicDash.LastRoadieBoxOpenCoins";
    const string kLastRoadieBoxOpenGems             = "MusicDash.LastRoadieBoxOpenGems";
    const string kLastInviteStatus				          = "MusicDash.LastInviteStatus";

    const string kLastIAPAttemptCurrencyType         = "MusicDash.LastIAPAttemptCurrencyType";
    const string kLastIAPAttemptCurrencyName         = "MusicDash.LastIAPAttemptCurrencyName";
    const string kLastIAPAttemptUSDCost              = "MusicDash.LastIAPAttemptUSDCost";
    const string kLastIAPAttemptPricingTier          = "MusicDash.LastIAPAttemptPricingTier";
    const string kLastIAPAttemptRealMoneyCurrencyCost  = "MusicDash.LastIAPAttemptRealMoneyCurrencyCost";
    const string kLastIAPAttemptRealMoneyCurrencyCode  = "MusicDash.LastIAPAttemptRealMoneyCurrencyCode";
    const string kLastIAPAttemptQuantity             = "MusicDash.LastIAPAttemptQuantity";
    const string kLastIAPAttemptSKU                  = "MusicDash.LastIAPAttemptSKU";
    const string kLastIAPAttemptIsConsumableItem     = "MusicDash.LastIAPAttemptIsConsumableItem";
    const string kLastIAPAttemptStoreConfirmationTime= "MusicDash.LastIAPAttemptStoreConfirmationTime";
    const string kLastIAPAttemptDisplayName          = "MusicDash.LastIAPAttemptDisplayName";
    const string kLastIAPAttemptDidSucceed           = "MusicDash.LastIAPAttemptDidSucceed";
    const string kLastIAPAttemptDidTryToValidate     = "MusicDash.LastIAPAttemptDidTryToValidate";
    const string kLastIAPAttemptDidValidateSuccessfully = "MusicDash.LastIAPAttemptDidValidateSuccessfully";

    const string kLastIAPAttemptReceipt              = "MusicDash.LastIAPAttemptReceipt";
    const string kLastIAPAttemptTransactionData      = "MusicDash.LastIAPAttemptTransactionData";
    const string kLastIAPAttemptErrorData            = "MusicDash.LastIAPAttemptErrorData";

    const string kLastIAPAttemptPurchaseLocation     = "MusicDash.LastIAPAttemptPurchaseLocation";

    const string kCompletedTutorial                 = "MusicDash.CompletedTutorial";
    const string kStartedLevelAfterTutorial         = "MusicDash.StartedLevelAfterTutorial";

    const string kCoinsSpentOnShieldAtLevelStart    = "MusicDash.CoinsSpentOnShieldAtLevelStart";
    const string kCoinsSpentOnBoostAtLevelStart     = "MusicDash.CoinsSpentOnBoostAtLevelStart";
    const string kCoinsSpentOnMaxMultiAtLevelStart  = "MusicDash.CoinsSpentOnMaxMultiAtLevelStart";

    const string kAdjustFirstAttributedTrackerActivityKind = "MusicDash.AdjustFirstAttributedTrackerActivityKind";
    const string kAdjustFirstAttributedTrackerActivityKindString = "MusicDash.AdjustFirstAttributedTrackerActivityKindString";
    const string kAdjustFirstAttributedTrackerToken        = "MusicDash.AdjustFirstAttributedTrackerToken";
    const string kAdjustFirstAttributedTrackerName         = "MusicDash.AdjustFirstAttributedTrackerName";
    const string kAdjustFirstAttributedNetwork             = "MusicDash.AdjustFirstAttributedNetwork";
    const string kAdjustFirstAttributedCampaign            = "MusicDash.AdjustFirstAttributedCampaign";
    const string kAdjustFirstAttributedAdGroup             = "MusicDash.AdjustFirstAttributedAdGroup";
    const string kAdjustFirstAttributedCreative            = "MusicDash.AdjustFirstAttributedCreative";

    const string kAdjustLatestAttributedTrackerActivityKind = "MusicDash.AdjustLatestAttributedTrackerActivityKind";
    const string kAdjustLatestAttributedTrackerActivityKindString = "MusicDash.AdjustLatestAttributedTrackerActivityKindString";
    const string kAdjustLatestAttributedTrackerToken        = "MusicDash.AdjustLatestAttributedTrackerToken";
    const string kAdjustLatestAttributedTrackerName         = "MusicDash.AdjustLatestAttributedTrackerName";
    const string kAdjustLatestAttributedNetwork             = "MusicDash.AdjustLatestAttributedNetwork";
    const string kAdjustLatestAttributedCampaign            = "MusicDash.AdjustLatestAttributedCampaign";
    const string kAdjustLatestAttributedAdGroup             = "MusicDash.AdjustLatestAttributedAdGroup";
    const string kAdjustLatestAttributedCreative            = "MusicDash.AdjustLatestAttributedCreative";

    const string kLatestPurchasedEnergyFillUnits     = "MusicDash.LatestPurchasedEnergyFillUnits";

    const string kLifetimeIAPSpendInUSDCents         = "MusicDash.LifetimeIAPSpendInUSDCents";

    const string kContinueCount                      = "MusicDash.ContinueCount";
    const string kFarthestActiveMapNode              = "MusicDash.FarthestActiveMapNode";
    const string kFarthestMapNodeJustIncreased       = "MusicDash.FarthestActiveMapNodeJustIncreased";
    
    /// <summary>
    /// Neither featured-artist prefix ends with a dot; the padded artist number is appended
    /// directly.
    /// </summary>
    const string kFeaturedArtistTokensPrefix = "MusicDash.TokensForFeaturedArtist";
    const string kFeaturedArtistCostumeEquippedPrefix = "MusicDash.CostumeEquippedForFeaturedArtist";

    const string kChunksThisRun                       = "MusicDash.ChunksThisRun";
    const string kLatestAdZone                        = "MusicDash.LatestAdZone";
    const string kLatestAdZoneIsAutoComplete          = "MusicDash.LatestAdZoneIsAutoComplete";

    /// <summary>
    /// DeleteAll removes every PlayerPrefs key the app owns, including the GateUnlock_ keys outside
    /// the shared prefix. Save then writes the empty store to disk immediately.
    /// </summary>
    public static void InitialiseSaveData() {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
	
    public static void SaveNow() {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Rebuilds a midnight DateTime from the "year:month:day" text written by
    /// SetLastStartupDateTime. A missing key uses a fixed default in the same form. Fewer than
    /// three parts throws IndexOutOfRangeException, a non-numeric part throws FormatException, and
    /// an impossible month or day throws ArgumentOutOfRangeException.
    /// </summary>
    public static DateTime GetLastStartupDateTime() {
        var prefs = PlayerPrefs.GetString(kLastStartupDateTime, "2014:1:1");
        var parts = prefs.Split(':');
        return new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
    }

    public static void SetLastStartupDateTime() {
        // This uses local time, while the login and first-play timestamps below use UTC.
        DateTime now = DateTime.Now;
        // Parts are written without zero padding, so month 3 is stored as "3". The time of day is
        // dropped, so the stored value only distinguishes whole days.
        PlayerPrefs.SetString(kLastStartupDateTime, now.Year + ":" + now.Month + ":" + now.Day);
    }

    public static int GetLastDailyAwardIndex() {
        // An index that was never set reads as 0.
        return PlayerPrefs.GetInt(kLastDailyAwardIndex, 0);
    }

    public static void SetLastDailyAwardIndex(int dayNumber) {
        PlayerPrefs.SetInt(kLastDailyAwardIndex, dayNumber);
    }

    public static int GetLastDailyAwardCoins()
    {
        return PlayerPrefs.GetInt(kLastDailyAwardCoins, 0);
    }

    public static void SetLastDailyAwardCoins(int amount)
    {
        PlayerPrefs.SetInt(kLastDailyAwardCoins, amount);
    }

    public static string GetFirstRunCountryCode()
    {
      // GetString with no default returns an empty string for a key that was never set. The same
      // holds for every string getter here that passes no default.
      return PlayerPrefs.GetString(kFirstRunCountryCode);
    }

    public static void SetFirstRunCountryCode(string countryCode)
    {
      PlayerPrefs.SetString(kFirstRunCountryCode, countryCode);
    }

    public static string GetPlayFabSessionTicket()
    {
      return PlayerPrefs.GetString(kPlayFabSessionTicket);
    }

    public static void SetPlayFabSessionTicket(string sessionTicket)
    {
      PlayerPrefs.SetString(kPlayFabSessionTicket, sessionTicket);
    }

    public static string GetPlayFabUserId()
    {
      return PlayerPrefs.GetString(kPlayFabUserId);
    }

    public static void SetPlayFabUserId(string playFabUserId)
    {
      PlayerPrefs.SetString(kPlayFabUserId, playFabUserId);
    }

    public static int GetLastDailyAwardGems()
    {
        return PlayerPrefs.GetInt(kLastDailyAwardGems, 0);
    }

    public static void SetLastDailyAwardGems(int amount)
    {
        PlayerPrefs.SetInt(kLastDailyAwardGems, amount);
    }

    public static int GetLastInviteStatus()
    {
        return PlayerPrefs.GetInt(kLastInviteStatus, 0);
    }

    public static void SetLastInviteStatus(int status)
    {
        PlayerPrefs.SetInt(kLastInviteStatus, status);
    }

    public static string GetLastIAPAttemptCurrencyType()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptCurrencyType);
    }

    public static void SetLastIAPAttemptCurrencyType(string lastIAPAttemptCurrencyType)
    {
      PlayerPrefs.SetString(kLastIAPAttemptCurrencyType, lastIAPAttemptCurrencyType);
    }

    public static string GetLastIAPAttemptCurrencyName()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptCurrencyName);
    }

    public static void SetLastIAPAttemptCurrencyName(string lastIAPAttemptCurrencyName)
    {
      PlayerPrefs.SetString(kLastIAPAttemptCurrencyName, lastIAPAttemptCurrencyName);
    }

    public static string GetLastIAPAttemptUSDCost()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptUSDCost);
    }

    public static void SetLastIAPAttemptUSDCost(string cost)
    {
      PlayerPrefs.SetString(kLastIAPAttemptUSDCost, cost);
    }

    public static string GetLastIAPAttemptPricingTier()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptPricingTier);
    }

    public static void SetLastIAPAttemptPricingTier(string pricingTier)
    {
      PlayerPrefs.SetString(kLastIAPAttemptPricingTier, pricingTier);
    }

    public static string GetLastIAPAttemptRealMoneyCurrencyCost()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptRealMoneyCurrencyCost);
    }

    public static void SetLastIAPAttemptRealMoneyCurrencyCost(string currencyCost)
    {
      PlayerPrefs.SetString(kLastIAPAttemptRealMoneyCurrencyCost, currencyCost);
    }

    public static string GetLastIAPAttemptRealMoneyCurrencyCode()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptRealMoneyCurrencyCode);
    }

    public static void SetLastIAPAttemptRealMoneyCurrencyCode(string currencyCode)
    {
      PlayerPrefs.SetString(kLastIAPAttemptRealMoneyCurrencyCode, currencyCode);
    }

    public static int GetLastIAPAttemptQuantity()
    {
      // GetInt with no default returns 0, so an unset value and a stored 0 cannot be told apart.
      // The same holds for every int getter here that passes no default.
      return PlayerPrefs.GetInt(kLastIAPAttemptQuantity);
    }

    public static void SetLastIAPAttemptQuantity(int quantity)
    {
      PlayerPrefs.SetInt(kLastIAPAttemptQuantity, quantity);
    }

    public static string GetLastIAPAttemptSKU()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptSKU);
    }

    public static void SetLastIAPAttemptSKU(string sku)
    {
      PlayerPrefs.SetString(kLastIAPAttemptSKU, sku);
    }

    public static int GetLastIAPAttemptIsConsumableItem()
    {
      // Yes/no fields of the purchase record are stored as the raw ints the caller passes. No
      // check limits them to 0 or 1.
      return PlayerPrefs.GetInt(kLastIAPAttemptIsConsumableItem);
    }

    public static void SetLastIAPAttemptIsConsumableItem(int isConsumableItem)
    {
      PlayerPrefs.SetInt(kLastIAPAttemptIsConsumableItem, isConsumableItem);
    }

    public static string GetLastIAPAttemptStoreConfirmationTime()
    {
      // Replace changes every 'T' in the stored text, not only the date/time separator. A value
      // shaped like yyyy-MM-ddTHH:mm:ssZ comes back as "yyyy-MM-dd HH:mm:ssZ". The setter stores
      // the string unchanged.
      return PlayerPrefs.GetString(kLastIAPAttemptStoreConfirmationTime).Replace("T", " ");
    }

    public static void SetLastIAPAttemptStoreConfirmationTime(string confirmationTime)
    {
      PlayerPrefs.SetString(kLastIAPAttemptStoreConfirmationTime, confirmationTime);
    }

    public static string GetLastIAPAttemptDisplayName()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptDisplayName);
    }

    public static void SetLastIAPAttemptDisplayName(string displayName)
    {
      PlayerPrefs.SetString(kLastIAPAttemptDisplayName, displayName);
    }

    public static int GetLastIAPAttemptDidSucceed()
    {
      return PlayerPrefs.GetInt(kLastIAPAttemptDidSucceed);
    }

    public static void SetLastIAPAttemptDidSucceed(int didSucceed)
    {
      PlayerPrefs.SetInt(kLastIAPAttemptDidSucceed, didSucceed);
    }

    public static int GetLastIAPAttemptDidTryToValidate()
    {
      return PlayerPrefs.GetInt(kLastIAPAttemptDidTryToValidate);
    }

    public static void SetLastIAPAttemptDidTryToValidate(int didTryToValidate)
    {
      PlayerPrefs.SetInt(kLastIAPAttemptDidTryToValidate, didTryToValidate);
    }

    public static int GetLastIAPAttemptDidValidateSuccessfully()
    {
      return PlayerPrefs.GetInt(kLastIAPAttemptDidValidateSuccessfully);
    }

    public static void SetLastIAPAttemptDidValidateSuccessfully(int didValidateSuccessfully)
    {
      PlayerPrefs.SetInt(kLastIAPAttemptDidValidateSuccessfully, didValidateSuccessfully);
    }

    public static string GetLastIAPAttemptReceipt()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptReceipt);
    }

    public static void SetLastIAPAttemptReceipt(string receipt)
    {
      PlayerPrefs.SetString(kLastIAPAttemptReceipt, receipt);
    }

    public static string GetLastIAPAttemptTransactionData()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptTransactionData);
    }

    public static void SetLastIAPAttemptTransactionData(string transactionData)
    {
      PlayerPrefs.SetString(kLastIAPAttemptTransactionData, transactionData);
    }

    public static string GetLastIAPAttemptErrorData()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptErrorData);
    }

    public static void SetLastIAPAttemptErrorData(string errorData)
    {
      PlayerPrefs.SetString(kLastIAPAttemptErrorData, errorData);
    }

    public static string GetLastIAPAttemptPurchaseLocation()
    {
      return PlayerPrefs.GetString(kLastIAPAttemptPurchaseLocation);
    }

    public static void SetLastIAPAttemptPurchaseLocation(string purchaseLocation)
    {
      PlayerPrefs.SetString(kLastIAPAttemptPurchaseLocation, purchaseLocation);
    }

    public static bool GetCompletedTutorial()
    {
      // True only when the stored int is exactly 1; an unset key reads 0 and gives false. The
      // setter below only ever writes 1.
      return PlayerPrefs.GetInt(kCompletedTutorial) == 1;
    }

    public static void SetCompletedTutorial()
    {
      PlayerPrefs.SetInt(kCompletedTutorial, 1);
    }

    public static int GetStartedLevelAfterTutorial()
    {
      return PlayerPrefs.GetInt(kStartedLevelAfterTutorial);
    }

    /// <summary>
    /// The value is stored as the raw int passed in, unlike the bool-mapped flags elsewhere in this
    /// class.
    /// </summary>
    public static void SetStartedLevelAfterTutorial(int done)
    {
      PlayerPrefs.SetInt(kStartedLevelAfterTutorial, done);
    }

    public static int GetCoinsSpentOnShieldAtLevelStart()
    {
      return PlayerPrefs.GetInt(kCoinsSpentOnShieldAtLevelStart);
    }

    public static void SetCoinsSpentOnShieldAtLevelStart(int coins)
    {
      PlayerPrefs.SetInt(kCoinsSpentOnShieldAtLevelStart, coins);
    }

    public static int GetCoinsSpentOnBoostAtLevelStart()
    {
      return PlayerPrefs.GetInt(kCoinsSpentOnBoostAtLevelStart);
    }

    public static void SetCoinsSpentOnBoostAtLevelStart(int coins)
    {
      PlayerPrefs.SetInt(kCoinsSpentOnBoostAtLevelStart, coins);
    }

    public static int GetCoinsSpentOnMaxMultiAtLevelStart()
    {
      return PlayerPrefs.GetInt(kCoinsSpentOnMaxMultiAtLevelStart);
    }

    public static void SetCoinsSpentOnMaxMultiAtLevelStart(int coins)
    {
      PlayerPrefs.SetInt(kCoinsSpentOnMaxMultiAtLevelStart, coins);
    }

    /// <summary>
    /// The "first" and "latest" attribution groups are two parallel sets of eight keys. Every
    /// setter overwrites its key unconditionally, so nothing here stops a "first" value from being
    /// replaced later.
    /// </summary>
    public static int GetAdjustFirstAttributedTrackerActivityKind()
    {
      return PlayerPrefs.GetInt(kAdjustFirstAttributedTrackerActivityKind);
    }

    public static void SetAdjustFirstAttributedTrackerActivityKind(int activityKind)
    {
      PlayerPrefs.SetInt(kAdjustFirstAttributedTrackerActivityKind, activityKind);
    }

    public static string GetAdjustFirstAttributedTrackerActivityKindString()
    {
      return PlayerPrefs.GetString(kAdjustFirstAttributedTrackerActivityKindString);
    }

    public static void SetAdjustFirstAttributedTrackerActivityKindString(string activityKindString)
    {
      PlayerPrefs.SetString(kAdjustFirstAttributedTrackerActivityKindString, activityKindString);
    }

    public static string GetAdjustFirstAttributedTrackerToken()
    {
      return PlayerPrefs.GetString(kAdjustFirstAttributedTrackerToken);
    }

    public static void SetAdjustFirstAttributedTrackerToken(string trackerToken)
    {
      PlayerPrefs.SetString(kAdjustFirstAttributedTrackerToken, trackerToken);
    }

    public static string GetAdjustFirstAttributedTrackerName()
    {
      return PlayerPrefs.GetString(kAdjustFirstAttributedTrackerName);
    }

    public static void SetAdjustFirstAttributedTrackerName(string trackerName)
    {
      PlayerPrefs.SetString(kAdjustFirstAttributedTrackerName, trackerName);
    }

    public static string GetAdjustFirstAttributedNetwork()
    {
      return PlayerPrefs.GetString(kAdjustFirstAttributedNetwork);
    }

    public static void SetAdjustFirstAttributedNetwork(string network)
    {
      PlayerPrefs.SetString(kAdjustFirstAttributedNetwork, network);
    }

    public static string GetAdjustFirstAttributedCampaign()
    {
      return PlayerPrefs.GetString(kAdjustFirstAttributedCampaign);
    }

    public static void SetAdjustFirstAttributedCampaign(string campaign)
    {
      PlayerPrefs.SetString(kAdjustFirstAttributedCampaign, campaign);
    }

    public static string GetAdjustFirstAttributedAdGroup()
    {
      return PlayerPrefs.GetString(kAdjustFirstAttributedAdGroup);
    }

    public static void SetAdjustFirstAttributedAdGroup(string adGroup)
    {
      PlayerPrefs.SetString(kAdjustFirstAttributedAdGroup, adGroup);
    }

    public static string GetAdjustFirstAttributedCreative()
    {
      return PlayerPrefs.GetString(kAdjustFirstAttributedCreative);
    }

    public static void SetAdjustFirstAttributedCreative(string creative)
    {
      PlayerPrefs.SetString(kAdjustFirstAttributedCreative, creative);
    }

    public static int GetAdjustLatestAttributedTrackerActivityKind()
    {
      return PlayerPrefs.GetInt(kAdjustLatestAttributedTrackerActivityKind);
    }

    public static void SetAdjustLatestAttributedTrackerActivityKind(int activityKind)
    {
      PlayerPrefs.SetInt(kAdjustLatestAttributedTrackerActivityKind, activityKind);
    }

    public static string GetAdjustLatestAttributedTrackerActivityKindString()
    {
      return PlayerPrefs.GetString(kAdjustLatestAttributedTrackerActivityKindString);
    }

    public static void SetAdjustLatestAttributedTrackerActivityKindString(string activityKindString)
    {
      PlayerPrefs.SetString(kAdjustLatestAttributedTrackerActivityKindString, activityKindString);
    }

    public static string GetAdjustLatestAttributedTrackerToken()
    {
      return PlayerPrefs.GetString(kAdjustLatestAttributedTrackerToken);
    }

    public static void SetAdjustLatestAttributedTrackerToken(string trackerToken)
    {
      PlayerPrefs.SetString(kAdjustLatestAttributedTrackerToken, trackerToken);
    }

    public static string GetAdjustLatestAttributedTrackerName()
    {
      return PlayerPrefs.GetString(kAdjustLatestAttributedTrackerName);
    }

    public static void SetAdjustLatestAttributedTrackerName(string trackerName)
    {
      PlayerPrefs.SetString(kAdjustLatestAttributedTrackerName, trackerName);
    }

    public static string GetAdjustLatestAttributedNetwork()
    {
      return PlayerPrefs.GetString(kAdjustLatestAttributedNetwork);
    }

    public static void SetAdjustLatestAttributedNetwork(string network)
    {
      PlayerPrefs.SetString(kAdjustLatestAttributedNetwork, network);
    }

    public static string GetAdjustLatestAttributedCampaign()
    {
      return PlayerPrefs.GetString(kAdjustLatestAttributedCampaign);
    }

    public static void SetAdjustLatestAttributedCampaign(string campaign)
    {
      PlayerPrefs.SetString(kAdjustLatestAttributedCampaign, campaign);
    }

    public static string GetAdjustLatestAttributedAdGroup()
    {
      return PlayerPrefs.GetString(kAdjustLatestAttributedAdGroup);
    }

    public static void SetAdjustLatestAttributedAdGroup(string adGroup)
    {
      PlayerPrefs.SetString(kAdjustLatestAttributedAdGroup, adGroup);
    }

    public static string GetAdjustLatestAttributedCreative()
    {
      return PlayerPrefs.GetString(kAdjustLatestAttributedCreative);
    }

    public static void SetAdjustLatestAttributedCreative(string creative)
    {
      PlayerPrefs.SetString(kAdjustLatestAttributedCreative, creative);
    }

    public static int GetLatestPurchasedEnergyFillUnits()
    {
      return PlayerPrefs.GetInt(kLatestPurchasedEnergyFillUnits);
    }

    public static void SetLatestPurchasedEnergyFillUnits(int energyUnits)
    {
      PlayerPrefs.SetInt(kLatestPurchasedEnergyFillUnits, energyUnits);
    }

    public static int GetLifetimeIAPSpendInUSDCents()
    {
      return PlayerPrefs.GetInt(kLifetimeIAPSpendInUSDCents);
    }

    /// <summary>
    /// Amounts are whole cents, so 4.99 USD is stored as 499. As a 32-bit int, the total tops out
    /// at int.MaxValue cents.
    /// </summary>
    public static void SetLifetimeIAPSpendInUSDCents(int centsSpent)
    {
      PlayerPrefs.SetInt(kLifetimeIAPSpendInUSDCents, centsSpent);
    }

    public static int GetContinueCount()
    {
      return PlayerPrefs.GetInt(kContinueCount);
    }

    public static void SetContinueCount(int continueCount)
    {
      PlayerPrefs.SetInt(kContinueCount, continueCount);
    }

    /// <summary>
    /// This key is separate from kLifetimeIAPSpendInUSDCents. This class does not keep the two
    /// totals in step.
    /// </summary>
    public static int GetCumulativeUSDSpendInCents()
    {
      return PlayerPrefs.GetInt(kCumulativeUSDSpendInCents);
    }

    public static void SetCumulativeUSDSpendInCents(int cumulativeSpend)
    {
      PlayerPrefs.SetInt(kCumulativeUSDSpendInCents, cumulativeSpend);
    }

    public static int GetFarthestActiveMapNode()
    {
        return PlayerPrefs.GetInt(kFarthestActiveMapNode);
    }

    public static void SetFarthestActiveMapNode(int node)
    {
        PlayerPrefs.SetInt(kFarthestActiveMapNode, node);
    }

    public static bool GetFarthestMapNodeJustIncreased()
    {
        // An unset key reads the default 0 and gives false. The setter maps true to 1 and false to
        // 0.
        return PlayerPrefs.GetInt(kFarthestMapNodeJustIncreased, 0) == 1;
    }

    public static void SetFarthestMapNodeJustIncreased(bool increased)
    {
        PlayerPrefs.SetInt(kFarthestMapNodeJustIncreased, increased ? 1 : 0);
    }

    public static int GetChunksThisRun() {
      return PlayerPrefs.GetInt(kChunksThisRun);
    }

    public static void SetChunksThisRun(int chunks) {
      PlayerPrefs.SetInt(kChunksThisRun, chunks);
    }

    public static string GetLatestAdZone() {
      return PlayerPrefs.GetString(kLatestAdZone);
    }

    public static void SetLatestAdZone(string adZone) {
      PlayerPrefs.SetString(kLatestAdZone, adZone);
    }

    /// <summary>
    /// This returns the raw int even though the setter takes a bool: 1 after true, and 0 after
    /// false or when never set.
    /// </summary>
    public static int GetLatestAdZoneIsAutoComplete() {
      return PlayerPrefs.GetInt(kLatestAdZoneIsAutoComplete);
    }

    public static void SetLatestAdZoneIsAutoComplete(bool isAutoComplete) {
      PlayerPrefs.SetInt(kLatestAdZoneIsAutoComplete, isAutoComplete ? 1 : 0);
    }

    /// <summary>
    /// Sums the stars of levels 0 to 100 inclusive, which is 101 keys. The loop bounds match
    /// GetGoalStars' range check, so its -1 result is never added. Values written through
    /// SetGoalStars are limited to 0 to 3, which keeps the total between 0 and 303.
    /// </summary>
    public static int GetTotalGoalStars()
    {
        int stars = 0;
        for (int i = 0; i <= 100; ++i)
        {
            stars += GetGoalStars(i);
        }
        return stars;
    }

    public static int GetGoalStars(int level)
    {
        // Out-of-range levels are logged and return -1, which a caller can tell apart from a real
        // 0 stars.
        if (level < 0 || level > 100)
        {
            Debug.LogWarning("SaveGame: GetGoalStars(): Level not in range: " + level);
            return -1;
        }

        // The "000" format pads to three digits: level 7 becomes kGoalPrefix + "007", and level
        // 100 becomes kGoalPrefix + "100".
        string key = kGoalPrefix + level.ToString("000");
        return PlayerPrefs.GetInt(key);
    }

    public static void SetGoalStars(int level, int stars)
    {
        // Both range checks run before any write. Invalid input is logged and the previous value
        // stays as it was.
        if (level < 0 || level > 100)
        {
            Debug.LogWarning("SaveGame: SetGoalStars(): Level not in range: " + level);
            return;
        }
        if (stars < 0 || stars > 3)
        {
            Debug.LogWarning("SaveGame: SetGoalStars(): Stars not in range: " + stars);
            return;
        }

        string key = kGoalPrefix + level.ToString("000");
        PlayerPrefs.SetInt(key, stars);
    }

    public static bool IsGateUnlocked(int gateId)
    {
        // Only gate ids 1 to 4 are valid. Any other id reads as locked without touching
        // PlayerPrefs.
        if (gateId <= 0 || gateId > 4)
            return false;

        // This key does not use the shared prefix; gate 3, for example, is stored as
        // "GateUnlock_3". UnlockGate builds the same text, and the two must match.
        var gateKey = "GateUnlock_" + gateId;
        var retVal = PlayerPrefs.GetInt(gateKey) == 1;
        return retVal; 
    }

    public static void UnlockGate(int gateId)
    {
        // Out-of-range ids are ignored without a log. Unlocking only ever writes 1.
        if (gateId <= 0 || gateId > 4)
            return;

        var gateKey = "GateUnlock_" + gateId;
        PlayerPrefs.SetInt(gateKey, 1); 
    }

    public static int GetRegularCurrencyNumber() {
        return PlayerPrefs.GetInt(kRegularCurrency);
    }

    public static void SetRegularCurrencyNumber(int coins) {
        PlayerPrefs.SetInt(kRegularCurrency, coins);
    }

    public static int GetPremiumCurrencyNumber() {
        return PlayerPrefs.GetInt(kPremiumCurrency);
    }
    public static void SetPremiumCurrencyNumber(int diamonds) {
        PlayerPrefs.SetInt(kPremiumCurrency, diamonds);
    }

    /// <summary>
    /// Copies the current totalDiamonds and totalCoins from MonoSingleton&lt;StatsManager&gt;.inst
    /// into the two currency keys. This overwrites anything stored through SetPremiumCurrencyNumber
    /// or SetRegularCurrencyNumber since. It does not call Save.
    /// </summary>
    public static void SaveAllCurrency() {
        PlayerPrefs.SetInt(kPremiumCurrency, MonoSingleton<StatsManager>.inst.totalDiamonds);
        PlayerPrefs.SetInt(kRegularCurrency, MonoSingleton<StatsManager>.inst.totalCoins);
    }

    public static int GetShieldCount() {
        return PlayerPrefs.GetInt(kShields);
    }

    public static bool HasAShield() {
        // An unset count reads as 0, so a new save has no shield.
        return GetShieldCount() > 0;
    }

    /// <summary>
    /// The sum is written without clamping: 2 shields plus 3 stores 5, and a negative amount
    /// subtracts. UseAShield on a count of 0 stores -1, which HasAShield reports as false.
    /// </summary>
    public static void AddShields(int added) {
        int current = GetShieldCount();
        PlayerPrefs.SetInt(kShields, current + added);
    }

    public static void UseAShield() {
        AddShields(-1);
    }

    public static int GetCumulativeScore() {
        return PlayerPrefs.GetInt(kCumulativeScore);
    }

    public static void SetCumulativeScore(int cumulativeScore) {
        PlayerPrefs.SetInt(kCumulativeScore, cumulativeScore);
    }

    public static int GetCountOfRuns() {
        return PlayerPrefs.GetInt(kCountOfRuns);
    }

    public static void SetCountOfRuns(int count) {
        PlayerPrefs.SetInt(kCountOfRuns, count);
    }

    public static String GetFirstPlayTime() {
        // If the first-play time is empty it is set now, which also overwrites the last login
        // time. The value is then read back, so the first call on a new save returns the current
        // UTC time.
        if (PlayerPrefs.GetString(kFirstPlayTime).Equals(string.Empty)) {
            SetFirstPlayTimeToNow();
        }
        return PlayerPrefs.GetString(kFirstPlayTime);
    }

    public static int GetFirstPlayTimeZone() {
        // This tests the time string, not the zone key. The zone is written in the same
        // SetFirstPlayTimeToNow call, so an empty time also means the zone has not been set.
        if (PlayerPrefs.GetString(kFirstPlayTime).Equals(string.Empty)) {
            SetFirstPlayTimeToNow();
        }
        return PlayerPrefs.GetInt(kFirstPlayTimeZone);
    }

    /// <summary>
    /// Sets the first play time to now. Also updates the last login time to avoid clearing the new user's streak.
    /// </summary>
    public static void SetFirstPlayTimeToNow() {
        // In this format T and Z are literal characters and HH is the 24-hour clock. UtcNow makes
        // the literal Z accurate. This value is returned with its T, unlike the login getters,
        // which replace it.
        PlayerPrefs.SetString(kFirstPlayTime, DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
        // .Hours keeps only the whole-hour part of the local offset at this moment, including
        // daylight saving if it is in effect. A +5:30 offset stores 5, and -9:30 stores -9.
        PlayerPrefs.SetInt(kFirstPlayTimeZone, TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours);
        SetLastLoginTimeToNow();
    }

    public static String GetCurrentLoginTime() {
        // Returns an empty string if never set. Otherwise the T separator becomes a space.
        return PlayerPrefs.GetString(kCurrentLoginTime).Replace("T", " ");
    }

    public static int GetCurrentLoginTimeZone() {
        return PlayerPrefs.GetInt(kCurrentLoginTimeZone);
    }

    /// <summary>
    /// Updates the current login time. Almost always use SetLastLoginTimeToNow(), unless you have a corresponding MigrateCurrentToLastLoginTime().
    /// </summary>
    public static void SetCurrentLoginTimeToNow() {
        PlayerPrefs.SetString(kCurrentLoginTime, DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
        PlayerPrefs.SetInt(kCurrentLoginTimeZone, TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours);
    }

    /// <summary>
    /// Migrates the current login time to last login time, then updates the current login time to now.
    /// </summary>
    public static void MigrateCurrentToLastLoginTime()
    {
        // The current value must be read before SetCurrentLoginTimeToNow overwrites it. The copied
        // string is already space-replaced, so the last login is then stored with a space instead
        // of T. If the current time was never set, the last login becomes empty with zone 0, and
        // the next GetLastLoginTime treats it as missing.
        SetLastLoginTime( GetCurrentLoginTime(), GetCurrentLoginTimeZone() );
        SetCurrentLoginTimeToNow();
    }

    public static String GetLastLoginTime() {
        // An empty last login calls SetFirstPlayTimeToNow. That rewrites the first-play time and
        // its zone as well as the last login. On a new save, the first read here stamps all three
        // with now.
        if (PlayerPrefs.GetString(kLastLoginTime).Equals(string.Empty)) {
            SetFirstPlayTimeToNow();
        }
        return PlayerPrefs.GetString(kLastLoginTime).Replace("T", " ");
    }

    public static int GetLastLoginTimeZone() {
        if (PlayerPrefs.GetString(kLastLoginTime).Equals(string.Empty)) {
            SetFirstPlayTimeToNow();
        }
        return PlayerPrefs.GetInt(kLastLoginTimeZone);
    }

    /// <summary>
    /// Resets the last login time to now. Only use this as a resetter for brand new users.
    /// </summary>
    public static void SetLastLoginTimeToNow() {
        // Uses the same UTC format and whole-hour offset as SetFirstPlayTimeToNow, so the stored
        // text keeps its T until the getter replaces it.
        SetLastLoginTime(DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
            TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours);
    }

    /// <summary>Sets the last login time.</summary>
    public static void SetLastLoginTime(String lastLoginTime, int lastLoginTimeZone) {
        // Both values are stored exactly as given with no format check. Through
        // MigrateCurrentToLastLoginTime the time arrives in the space-separated form.
        PlayerPrefs.SetString(kLastLoginTime, lastLoginTime);
        PlayerPrefs.SetInt(kLastLoginTimeZone, lastLoginTimeZone);
    }

    public static void MarkedAsInstalled() {
        // IsInstall only checks whether the value is non-empty, so any non-empty value would count
        // as installed. "false" is what this writes.
        PlayerPrefs.SetString(kIsInstall, "false");
    }

    public static bool IsInstall() {
        // Returns true until MarkedAsInstalled has run. InitialiseSaveData's DeleteAll makes it
        // true again.
        if (PlayerPrefs.GetString(kIsInstall).Equals(string.Empty)) {
            return true;
        } else {
            return false;
        }
    }

    public static int GetLevel() {
        // kLevelPrefix is used as the whole key; an unset level reads 0.
        return PlayerPrefs.GetInt(kLevelPrefix);
    }

    public static void ResetLevelAndScore() {
        // Storing -1 lets the next SetLevel(0) pass the strictly-greater test. Both values are
        // saved to disk at once.
        PlayerPrefs.SetInt(kLevelPrefix, -1);
        PlayerPrefs.SetInt(kHighScorePrefix, 0);
        PlayerPrefs.Save();
    }

    public static void SetLevel(int level) {
        int oldLevel = GetLevel ();
        // The level only rises. With 3 stored, SetLevel(2) and SetLevel(3) do nothing, while
        // SetLevel(4) stores 4 and saves.
        if (level > oldLevel) {
            PlayerPrefs.SetInt(kLevelPrefix, level);
            PlayerPrefs.Save();
        }
    }

    public static int GetHighScore() {
        return PlayerPrefs.GetInt(kHighScorePrefix);
    }

    public static void SetHighScoreIfGreater(int score) {
        int highScore = GetHighScore();
        // Strictly greater, so an equal score writes nothing. No Save call follows.
        if (score > highScore)
        {
            PlayerPrefs.SetInt(kHighScorePrefix, score);
        }
    }

    public static void SetCostume(string costumeName) {
        PlayerPrefs.SetString(kCostume, costumeName);
    }

    public static string GetCostume() {
      // The fallback removes every space from CharacterCostumeView.DefaultCostume, so "Two Words"
      // would become "TwoWords". Names stored through SetCostume are kept exactly as passed.
      return PlayerPrefs.GetString(kCostume, CharacterCostumeView.DefaultCostume.Replace(" ", string.Empty));
    }

    public static void SetCostumeBought(string costumeName) {
        // The costume name is appended verbatim, so ownership lookups must use the same spelling.
        // The change is saved at once.
        PlayerPrefs.SetInt(kCostumeOwnedPrefix + costumeName, 1);
        PlayerPrefs.Save();
    }

    public static bool GetCostumeBought(string costumeName) {
        // Any non-zero value counts as owned; an unset key gives false.
        return PlayerPrefs.GetInt(kCostumeOwnedPrefix + costumeName, 0) != 0;
    }

		public static int GetCostumeTokens( string costumeName ) {
			var key = kCostumeTokensOwnedPrefix + costumeName;
			var result = PlayerPrefs.GetInt(key);
			return result;
		}

    /// <summary>
    /// This is a read-modify-write followed by a Save. With 4 tokens stored, adding 3 stores 7; a
    /// negative amount subtracts.
    /// </summary>
    public static void AddCostumeTokens( string costumeName, int added ) {
			var key = kCostumeTokensOwnedPrefix + costumeName;
			var num = PlayerPrefs.GetInt(key);
			PlayerPrefs.SetInt(key, num + added);
			PlayerPrefs.Save();
		}

    public static float GetHighDistance() {
        // An unset distance reads 0f. The setter overwrites unconditionally, unlike
        // SetHighScoreIfGreater.
        return PlayerPrefs.GetFloat(kHighDistancePrefix);
    }
    public static void SetHighDistance(float distance) {
        PlayerPrefs.SetFloat(kHighDistancePrefix, distance);
    }

    public static bool GetSoundMuted() {
        return PlayerPrefs.GetInt(kSoundMuted, 0) == 1;
    }

    public static void SetSoundMuted(bool mute)
    {
        // The mute choice is written to disk at once rather than waiting for SaveNow.
        PlayerPrefs.SetInt(kSoundMuted, mute ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static int GetHeadstartLevel()
    {
      return PlayerPrefs.GetInt(kHeadstartLevel);
    }

    public static void SetHeadstartLevel(int level)
    {
      // The upgrade level is saved immediately, as is the shield level below.
      PlayerPrefs.SetInt(kHeadstartLevel, level);
      PlayerPrefs.Save();
    }

  public static int GetShieldLevel()
  {
    return PlayerPrefs.GetInt(kShieldLevel);
  }

  public static void SetShieldLevel(int level)
  {
    PlayerPrefs.SetInt(kShieldLevel, level);
    PlayerPrefs.Save();
  }

  public static bool GetLoggedIntoFacebookOnce()
  {
    // True only for a stored 1. SetLoggedIntoFacebookOnce only ever writes 1, so once set the flag
    // stays true until all data is wiped.
    return PlayerPrefs.GetInt(kLoggedIntoFacebookOnce, 0) == 1;
  }

  public static void SetLoggedIntoFacebookOnce()
  {
    PlayerPrefs.SetInt(kLoggedIntoFacebookOnce, 1);
    PlayerPrefs.Save();
  }

    public static bool GetReturnedFromOfferWallOnce()
    {
        return PlayerPrefs.GetInt(kReturnedFromOfferWallOnce, 0) == 1;
    }

    public static void SetReturnedFromOfferWallOnce()
    {
        PlayerPrefs.SetInt(kReturnedFromOfferWallOnce, 1);
        PlayerPrefs.Save();
    }

  /// <summary>
  /// This differs from ResetLevelAndScore: the level becomes 1, not -1. Because SetLevel needs a
  /// strictly greater value, later calls with 0 or 1 are then ignored. Stars for levels 0 to 100
  /// are cleared through SetGoalStars, whose range checks all pass. Nothing is saved here, and
  /// currency, costumes and gates are left untouched.
  /// </summary>
  public static void Reset()
    {
        PlayerPrefs.SetInt(kLevelPrefix, 1);
        PlayerPrefs.SetInt(kHighScorePrefix, 0);
        for (int i=0; i<=100; ++i)
        {
            SetGoalStars(i, 0);
        }
    }

    static string GetFeaturedArtistTokensId(FeaturedArtist artist)
    {
        // The key is the prefix plus the enum's numeric value padded to four digits; value 12
        // gives "0012". Renumbering the enum would point existing saved tokens at a different
        // artist.
        return kFeaturedArtistTokensPrefix + ((int)artist).ToString("0000");
    }

		public static int GetFeaturedArtistTokens(FeaturedArtist artist)
		{
            // Generic is never stored: it always reads 0 tokens, and both setters ignore it.
            if(artist == FeaturedArtist.Generic)
                return 0;

            string key = GetFeaturedArtistTokensId(artist);
            int result = PlayerPrefs.GetInt(key);
            return result;
		}

        public static void SetFeaturedArtistTokens(FeaturedArtist artist, int tokens)
        {
            if(artist == FeaturedArtist.Generic)
                return;

            string key = GetFeaturedArtistTokensId(artist);
            PlayerPrefs.SetInt(key, tokens);
        }

        /// <summary>
        /// This adds to the stored count, whereas SetFeaturedArtistTokens overwrites it. With 5
        /// stored, adding 2 writes 7. No Save call follows.
        /// </summary>
        public static void AddFeaturedArtistTokens(FeaturedArtist artist, int tokens)
        {
            if (artist == FeaturedArtist.Generic)
                return;

            string key = GetFeaturedArtistTokensId(artist);
            tokens += PlayerPrefs.GetInt(key);
            PlayerPrefs.SetInt(key, tokens);
        }

        static string GetFeaturedArtistCostumeEquippedId(FeaturedArtist artist)
        {
            // This uses the same four-digit padding as the token key but a different prefix, so an
            // artist's token key and equipped key never collide.
            return kFeaturedArtistCostumeEquippedPrefix + ((int)artist).ToString("0000");
        }

        /// <summary>
        /// True only for a stored 1. Generic always returns false without a lookup.
        /// </summary>
        public static bool GetFeaturedArtistCostumeEquipped(FeaturedArtist artist)
        {
            if (artist == FeaturedArtist.Generic)
                return false;

            string key = GetFeaturedArtistCostumeEquippedId(artist);
            int result = PlayerPrefs.GetInt(key);
            return (result == 1);
        }

        /// <summary>
        /// This only ever writes 1. No method in this class clears the flag other than
        /// InitialiseSaveData's DeleteAll.
        /// </summary>
        public static void SetFeaturedArtistCostumeEquipped(FeaturedArtist artist)
        {
            if (artist == FeaturedArtist.Generic)
                return;

            string key = GetFeaturedArtistCostumeEquippedId(artist);
            PlayerPrefs.SetInt(key, 1);
        }
    }
