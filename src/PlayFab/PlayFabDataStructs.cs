/*
 * Plain data holders: a serializable PlayFab title configuration, and an error record with HTTP
 * status, error code, message and detail lists keyed by name.
 */
using System;
using System.Collections.Generic;
using PlayFab.Internal;
using UnityEngine;

[Serializable]
public class PlayfabGameData
{
    public string TitleId;
    public string CatalogVersion;
    public bool KeepSessionKey;
    public bool SkipLogin;
    public string AuthKey;
}

namespace PlayFab
{
    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
    }
}
