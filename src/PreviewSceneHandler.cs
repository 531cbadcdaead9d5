using UnityEngine;

/// <summary>
/// The 3D scene behind the front-end panels: nothing (map), the 3D background (shop) or the
/// background with the player preview (pregame), in front of the regular or featured-artist
/// backdrop.
/// </summary>
public class PreviewSceneHandler : MonoBehaviour
{
	public enum BgTypes
	{
		Regular,
		FeaturedArtist
	}

	public enum Views
	{
		None,
		Background3D,
		PlayerPreview
	}

	public static PreviewSceneHandler Instance { get; private set; }

	public Camera previewCamera;
	public GameObject background3D;
	public GameObject playerPreview;
	public GameObject regularBackground;
	public GameObject featuredArtistBackground;

	public Views view { get; private set; }

	private void Awake()
	{
		Instance = this;
		SetBgType(BgTypes.Regular);
		SetViewNone();
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void SetBgType(BgTypes type)
	{
		NGUITools.SetActive(regularBackground, type == BgTypes.Regular);
		NGUITools.SetActive(featuredArtistBackground, type == BgTypes.FeaturedArtist);
	}

	public void SetViewNone()
	{
		SetView(Views.None);
	}

	public void SetView3DBackground()
	{
		SetView(Views.Background3D);
	}

	public void SetViewPlayerPreview()
	{
		SetView(Views.PlayerPreview);
	}

	/// <summary>
	/// Removes the preview camera for good (before leaving the front end).
	/// </summary>
	public void DestroyView()
	{
		SetView(Views.None);
		if (previewCamera != null)
		{
			Destroy(previewCamera.gameObject);
			previewCamera = null;
		}
	}

	private void SetView(Views newView)
	{
		view = newView;
		NGUITools.SetActive(background3D, newView != Views.None);
		NGUITools.SetActive(playerPreview, newView == Views.PlayerPreview);
		if (previewCamera != null)
		{
			previewCamera.enabled = (newView != Views.None);
		}
	}
}
