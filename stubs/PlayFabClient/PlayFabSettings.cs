// Stand-in for the PlayFab SDK's settings (compiled into the game's assembly, beside PlayFabError, which its error handler takes).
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
