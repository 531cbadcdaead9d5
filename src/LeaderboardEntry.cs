/*
 * Fills one leaderboard row from a user's data and keeps that data so the row can be matched when
 * the user's picture arrives later.
 */
using UnityEngine;


public class LeaderboardEntry : MonoBehaviour 
{
    public UILabel RankingLabel;
    public UITexture PhotoTexture;
    public UILabel NameLabel;
    public UILabel ScoreLabel;

    [HideInInspector]
    public FacebookUserData UserData;

    public void Populate(int ranking, FacebookUserData userData)
    {
        UserData = userData;

        RankingLabel.text = ranking.ToString() + ".";
        if (UserData.Picture != null) {
            PhotoTexture.mainTexture = UserData.Picture;
		}
        // Shows the first word plus the second word's initial, so "First Second Third" becomes
        // "First S."; a single-word name is shown as is.
        string[] names = UserData.DisplayName.Split(' ');
        NameLabel.text = names[0];
        if (names.Length > 1) {
            // Append last inital to most first names.
            NameLabel.text += " " + names[1][0] + ".";
        }
        ScoreLabel.text = string.Format ("{0:n0}", UserData.Score);
    }
}
