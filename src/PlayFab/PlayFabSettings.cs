// Stand-in for the PlayFab SDK's settings (here beside PlayFabError, which its error handler takes).
using System;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
        public static bool UseDevelopmentEnvironment;
        // Receives errors of calls made without their own error callback.
        public static Action<PlayFabError> GlobalErrorHandler;
    }
}
