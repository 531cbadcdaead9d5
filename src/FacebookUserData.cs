using UnityEngine;

/// <summary>
/// A data object used for returning Facebook user data.
/// </summary>
public class FacebookUserData
{
    /// <summary>
    /// FB ID of the user.
    /// </summary>
    public string FBID = "me";

    /// <summary>
    /// Name of the user.
    /// </summary>
    public string DisplayName = "Me";

    public int Score;

    public int Level = 1;

    public Texture Picture;
}
