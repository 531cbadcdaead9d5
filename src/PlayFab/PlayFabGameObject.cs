/*
 * Forwards GCM registration and message callbacks to PlayFabGoogleCloudMessaging; registration
 * results pass either an id or an error, with the other argument null.
 */
using UnityEngine;

namespace PlayFab
{
    public class PlayFabGameObject : MonoBehaviour
    {
        public void GCMRegistered(string id)
        {
            PlayFabGoogleCloudMessaging.registrationComplete(id, null);
        }

        public void GCMRegisterError(string error)
        {
            PlayFabGoogleCloudMessaging.registrationComplete(null, error);
        }

        public void GCMMessageReceived(string message)
        {
            PlayFabGoogleCloudMessaging.messageReceived(message);
        }
    }
}
