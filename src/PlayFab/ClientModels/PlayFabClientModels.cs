#pragma warning disable 1591
#pragma warning disable 1573 // Parameter has no matching param tag in the XML comment (probably the parameter of a partial method)

namespace PlayFab.ClientModels
{
    using System;
    using System.Collections.Generic;
    using PlayFab.Internal;

    /// <summary>
    /// Serialized by hand. The keys in WriteJson and Deserialize must match the backend's JSON
    /// field names exactly, including the lower-case "isBanned".
    /// </summary>
    public class UserTitleInfo : PlayFab.Internal.PlayFabModelBase
    {
        public string DisplayName { get; set; }
        public UserOrigination? Origination { get; set; } // Where this account was created.
        public DateTime Created { get; set; } // When this title first recorded a login for this user.
        public DateTime? LastLogin { get; set; } // When did this player last login.
        public DateTime? FirstLogin { get; set; } // When this title first recorded a login for this user.
        public bool? isBanned { get; set; } // This user has been banned by game administrators.

        /// <summary>
        /// Every property is written, including nulls. Commas are written directly, so a new
        /// property needs its own separator before it.
        /// </summary>
        public override void WriteJson(PlayFab.Serialization.JsonFx.JsonWriter writer) { //No serializable types found in UserTitleInfo
        writer.Writer.Write('{');
        writer.WriteObjectProperty("DisplayName", DisplayName);
        writer.Writer.Write(',');
        writer.WriteObjectProperty("Origination", Origination);
         writer.Writer.Write(',');
        writer.WriteObjectProperty("Created", Created);
        writer.Writer.Write(',');
        writer.WriteObjectProperty("LastLogin", LastLogin);
        writer.Writer.Write(',');
        writer.WriteObjectProperty("FirstLogin", FirstLogin);
        writer.Writer.Write(',');
        writer.WriteObjectProperty("isBanned", isBanned);
            writer.Writer.Write('}');
        }

        public override void Deserialize(Dictionary<string, object> json) {
            DisplayName = JsonUtil.Get<string>(json, "DisplayName");
            Origination = JsonUtil.GetEnum<UserOrigination>(json, "Origination");
            // Created is not nullable. A missing or unreadable "Created" makes .Value throw
            // instead of leaving a default date.
            Created = JsonUtil.GetDateTime(json, "Created").Value;
            LastLogin = JsonUtil.GetDateTime(json, "LastLogin");
            FirstLogin = JsonUtil.GetDateTime(json, "FirstLogin");
            isBanned = JsonUtil.Get<bool?>(json, "isBanned");
        }
    }

    public class ValidateGooglePlayPurchaseRequest : PlayFab.Internal.PlayFabModelBase
    {
        public string ReceiptJson { get; set; } // Raw receipt json from Google Play purchase
        public string Signature { get; set; } // Android purchase signature from Google Play purchase

        public override void WriteJson(PlayFab.Serialization.JsonFx.JsonWriter writer) { //No serializable types found in ValidateGooglePlayPurchaseRequest
        writer.Writer.Write('{');
        writer.WriteObjectProperty("ReceiptJson", ReceiptJson);
        writer.Writer.Write(',');
        writer.WriteObjectProperty("Signature", Signature);
            writer.Writer.Write('}');
        }

        public override void Deserialize(Dictionary<string, object> json) {
            ReceiptJson = JsonUtil.Get<string>(json, "ReceiptJson");
            Signature = JsonUtil.Get<string>(json, "Signature");
        }
    }

    public class ValidateGooglePlayPurchaseResult : PlayFab.Internal.PlayFabModelBase
    {

        /// <summary>
        /// Writes an empty object and reads no fields.
        /// </summary>
        public override void WriteJson(PlayFab.Serialization.JsonFx.JsonWriter writer) { //No serializable types found in ValidateGooglePlayPurchaseResult
        writer.Writer.Write('{');
            writer.Writer.Write('}');
        }

        public override void Deserialize(Dictionary<string, object> json) {
        }
    }

    public class ValidateIOSReceiptRequest : PlayFab.Internal.PlayFabModelBase
    {
        public string ReceiptData { get; set; }
        public string CurrencyCode { get; set; } // ISO 4217 code, as returned by the StoreKit
        public int PurchasePrice { get; set; } // Price of the transaction in whole-cents.

        public override void WriteJson(PlayFab.Serialization.JsonFx.JsonWriter writer) { //No serializable types found in ValidateIOSReceiptRequest
        writer.Writer.Write('{');
        writer.WriteObjectProperty("ReceiptData", ReceiptData);
        writer.Writer.Write(',');
        writer.WriteObjectProperty("CurrencyCode", CurrencyCode);
        writer.Writer.Write(',');
        writer.WriteObjectProperty("PurchasePrice", PurchasePrice);
            writer.Writer.Write('}');
        }

        public override void Deserialize(Dictionary<string, object> json) {
            ReceiptData = JsonUtil.Get<string>(json, "ReceiptData");
            CurrencyCode = JsonUtil.Get<string>(json, "CurrencyCode");
            // JSON numbers arrive as double and the cast truncates toward zero, so 199.9 becomes
            // 199. A missing key throws through .Value.
            PurchasePrice = (int)JsonUtil.Get<double?>(json, "PurchasePrice").Value;
        }
    }

    public class ValidateIOSReceiptResult : PlayFab.Internal.PlayFabModelBase
    {
        public override void WriteJson(PlayFab.Serialization.JsonFx.JsonWriter writer) { //No serializable types found in ValidateIOSReceiptResult
        writer.Writer.Write('{');
            writer.Writer.Write('}');
        }

        public override void Deserialize(Dictionary<string, object> json)
        {
        }
    }
}

#pragma warning restore 1591
#pragma warning restore 1573
