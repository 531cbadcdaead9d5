/*
 * Runs the front-end screens. Each direct child of this object carries a PanelBase, and one of
 * them is shown at a time by matching its object name. Switching screens also switches the map
 * camera and the preview scene to match. Popups wait in a queue, and Update shows the next one
 * only once the current one is gone or inactive. Start resets powerups, wires the Facebook login
 * events, settles the language, and then opens either daily rewards or the map. Instance is set in
 * Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelController : MonoBehaviour
{
	public UIPanel		DailyRewardsPanel;
	public UIPanel		MapPanel;
	public UIPanel		ShopPanel;
	public UIPanel		PregamePanel;
	public UIPanel		PregamePanelFeaturedArtist;

	public GameObject	FacebookButton;
	public GameObject	LeaderboardsButton;
	public GameObject	FacebookAttractDialog;
	public GameObject	FacebookRewardDialog;
	
	public GameObject gateUnlockSuccess;
	public GameObject gateUnlockFail;
	public UILabel GateUnlockCurrentStarsLabel;
	public UILabel GateUnlockStarsNeededLabel;
	
	public GameObject	GateLockedPopup;
	public GameObject	GateUnlockPopup;
	public GameObject	LanguagePopup;
	public GameObject 	GetMoreEnergyPopup;
	public GameObject	LocalNotificationPopup;

	public GameObject 	FTUEVisitShopPopup;
	public GameObject 	FTUEDailyRewardPopup;
	public GameObject 	FTUEFeaturedArtistPopup;

	public AudioClip	m_audioPopUpDialog;

	public UITabGroup			shopTabGroup;
	public CostumeShopController 	costumeShopController;
	public RoadieBoxPanelController RoadiePanelController;

	private MapCamera			mapCameraScript;

	/// <summary>
	/// The popup Update last activated. The next queued popup waits until this one is destroyed or
	/// inactive.
	/// </summary>
	private GameObject currentModalDialog;

	public static PanelController Instance;
	/// <summary>
	/// One PanelBase per direct child, filled in Awake. ShowPanelNamed walks this list.
	/// </summary>
	private List<PanelBase>	panels = new List<PanelBase>();
	/// <summary>
	/// A first-in, first-out queue. A popup queued twice is shown twice, once after the other.
	/// </summary>
	private Queue<GameObject> modalDialogs = new Queue<GameObject>();

	private void		Awake()
	{
		// A duplicate removes only this component, not its game object, and returns before
		// collecting panels.
		if (Instance != null)
		{
			GameObject.Destroy(this);
			return;
		}
		Instance = this;

		// Only direct children are scanned. The break keeps a child that has several PanelBase
		// components from being listed more than once.
		foreach (Transform child in this.transform)
		{
			Component[] components = child.GetComponents<Component>();
			foreach (Component c in components)
			{
				PanelBase panel = c as PanelBase;
				if (panel != null)
				{
					this.panels.Add(panel);
					break;
				}
			}
		}
	}

	public void EnableMapCamera() {
		MapCamera.Instance.enabled = true;
	}

	public void DisableMapCamera() {
		MapCamera.Instance.enabled = false;
	}

	private void Start ()
	{
		MonoSingleton<Game>.inst.ResetPowerups();
		SyncFacebookButtons();
		
		FacebookController facebookController = FacebookController.Instance;
		// Removing before adding leaves at most one subscription of each handler from this
		// component.
		facebookController.LoggedInEvent -= HandleLoggedIntoFacebook;
		facebookController.LoggedInEvent += HandleLoggedIntoFacebook;
		facebookController.LoggedOutEvent -= HandleLoggedOutOfFacebook;
		facebookController.LoggedOutEvent += HandleLoggedOutOfFacebook;

		// Falling back to the language popup happens only while goal 0 has no stars yet.
		bool doAutomaticLanguageDetection = (SaveGame.GetGoalStars(0) == 0);
		DetermineLanguage(doAutomaticLanguageDetection);

		TryShowDailyAwardsPanel();
	}

	private void OnDestroy()
	{
		if (MonoSingleton<Game>.HasInstance())
		{
			FacebookController facebookController = FacebookController.Instance;
			if (facebookController != null)
			{
				// Detach both handlers so the controller stops calling into this destroyed
				// component.
				facebookController.LoggedInEvent -= HandleLoggedIntoFacebook;
				facebookController.LoggedOutEvent -= HandleLoggedOutOfFacebook;
			}
		}
		
		// The check stops a destroyed duplicate from clearing the live singleton.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// A stored language wins. Otherwise the system language is mapped to one of six names, then
	/// stored and applied. For an unmapped language such as Japanese, "English" is stored,
	/// Localization.language is left as it was, and LanguagePopup may be queued.
	/// </summary>
	private void DetermineLanguage(bool showSettingsIfNecessary)
	{
		string newLanguage = PlayerPrefs.GetString("AppLanguage");
		// A missing key reads as empty, so this returns early only once a language has been
		// stored.
		if (newLanguage != string.Empty) {
			Localization.language = newLanguage;
			return;
		}

		switch(Application.systemLanguage)
		{
		default: break;
		case SystemLanguage.English: newLanguage = "English"; break;
		case SystemLanguage.French: newLanguage = "French"; break;
		case SystemLanguage.Italian: newLanguage = "Italian"; break;
		case SystemLanguage.German: newLanguage = "German"; break;
		case SystemLanguage.Spanish: newLanguage = "Spanish"; break;
		case SystemLanguage.Russian: newLanguage = "Russian"; break;
		}
		
		if (newLanguage != string.Empty) {
			PlayerPrefs.SetString("AppLanguage", newLanguage);
			Localization.language = newLanguage;
		} else {			
			PlayerPrefs.SetString("AppLanguage", "English");
			if (showSettingsIfNecessary) {
				ShowModalDialog(LanguagePopup);
			}
		}
	}
	
	/// <summary>
	/// Set only by ShowPanelNamed. It is null when no registered panel had the requested name.
	/// </summary>
	public UIPanel CurrentPanel
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Throws if the rewards panel lacks its controller. Otherwise it opens rewards when one is
	/// unlocked, or the map.
	/// </summary>
	public void TryShowDailyAwardsPanel()
	{
		UIDailyAwardsController dailyAwardsController = DailyRewardsPanel.gameObject.GetComponent<UIDailyAwardsController>();
		if (dailyAwardsController == null)
		{
			throw new UnityException("Could not find UIDailyAwardsController script attached to Daily Awards panel");
		}
		
		if (dailyAwardsController.CheckForUnlockedReward())
		{
			ShowPanel(DailyRewardsPanel);
		}
		else
		{
			ShowMapPanel();
		}
	}

	public void ForceShowDailyAwardsPanel() {
		ShowPanel(DailyRewardsPanel);
	}
	
	public void ShowMapPanel()
	{
		// The shop-closed ad preloaded by ShowShopPanel is played when returning to the map.
		if (Fuse.instance.lastLoadedAd == AdZone.ShopClosedZone) {
			Fuse.ShowAd(AdZone.ShopClosedZone, true);
		}

		ShowPanel(MapPanel);
		PreviewSceneHandler.Instance.SetViewNone();
		
		SetPreviewSceneRegularArtist();
		
		// This must follow ShowPanel, which turns the map camera off.
		EnableMapCamera();
	}
	
	public void ShowMapPanelAfterDelay()
	{
		// The coroutine runs on this component, so destroying it cancels the pending switch.
		StartCoroutine(WaitAndShowMapPanel(0.5f));
	}
	
	private IEnumerator WaitAndShowMapPanel(float delayInSeconds)
	{
		yield return new WaitForSeconds(delayInSeconds);
		ShowMapPanel();
	}
	
	public void ShowShopPanel()
	{
		// Preloading here lets ShowMapPanel play this ad when the shop is left.
		Fuse.PreloadAd(AdZone.ShopClosedZone);

		VelteNor.Analytics.Events.ShopPanelShownEvent shopPanelEvent = new VelteNor.Analytics.Events.ShopPanelShownEvent();
		shopPanelEvent.Send();
		
		ShowPanel(ShopPanel);
		
		SetPreviewSceneRegularArtist();
		ShowPreviewScene3DBackground();
	}
	
	public void ShowPregamePanel()
	{
		ShowPanel(PregamePanel);

		SetPreviewSceneRegularArtist();
		ShowPreviewScenePlayerPreview();
	}
	
	public void ShowPregamePanelFeaturedArtist()
	{
		ShowPanel(PregamePanelFeaturedArtist);

		SetPreviewSceneFeaturedArtist();
		ShowPreviewScenePlayerPreview();
	}
	
	public void SelectFirstTabInShop()
	{
		shopTabGroup.SelectFirstTab();
	}
	
	public void SelectSecondTabInShop()
	{
		shopTabGroup.SelectSecondTab();
	}
	
	public void SelectThirdTabInShop()
	{
		shopTabGroup.SelectThirdTab();
	}
	
	public void ShowPreviewScene3DBackground()
	{
		PreviewSceneHandler.Instance.SetView3DBackground();
		DisableMapCamera();
	}
	
	public void ShowPreviewScenePlayerPreview()
	{
		PreviewSceneHandler.Instance.SetViewPlayerPreview();
		DisableMapCamera();
	}
	
	private void SetPreviewSceneRegularArtist()
	{
		PreviewSceneHandler.Instance.SetBgType(PreviewSceneHandler.BgTypes.Regular);
	}
	
	private void SetPreviewSceneFeaturedArtist()
	{
		PreviewSceneHandler.Instance.SetBgType(PreviewSceneHandler.BgTypes.FeaturedArtist);
	}

	/// <summary>
	/// Tears down the preview view and the map camera, then strips UICamera before the Camera
	/// itself. This requires a Camera somewhere under this object.
	/// </summary>
	public void DestroyAllCameras() {
		PreviewSceneHandler.Instance.DestroyView();
		MapCamera.Instance.DestroyCamera();
		Camera uiCam = GetComponentInChildren<Camera>();
		GameObject.Destroy(uiCam.gameObject.GetComponent<UICamera>());
		GameObject.Destroy(uiCam);
	}
	
	/// <summary>
	/// Matching is by object name, so any registered panels sharing that name all activate.
	/// </summary>
	public void ShowPanel(UIPanel panel)
	{
		ShowPanelNamed(panel.name);
		DisableMapCamera();
	}

	/// <summary>
	/// Nothing appears until a later Update dequeues it.
	/// </summary>
	public void ShowModalDialog(GameObject go)
	{
		modalDialogs.Enqueue(go);
	}
	
	public void ShowGateLockedPopup()
	{
		ShowModalDialog(GateLockedPopup);
	}
	
	/// <summary>
	/// Labels are written at call time. If this is called twice before the popup appears, the popup
	/// is queued twice and both showings display the second call's numbers.
	/// </summary>
	public void ShowGateUnlockPopup(bool unlocked, int gateId, int currentStars, int starsNeeded)
	{
		NGUITools.SetActive(gateUnlockSuccess, unlocked);
		NGUITools.SetActive(gateUnlockFail, !unlocked);
		
		GateUnlockCurrentStarsLabel.text = currentStars.ToString();
		GateUnlockStarsNeededLabel.text = starsNeeded.ToString();
		
		ShowModalDialog(GateUnlockPopup);
	}

	public void ShowGetMoreEnergyPopup() {
		ShowModalDialog(GetMoreEnergyPopup);
	}
	
	public void ShowLocalNotificationPopup() {
		ShowModalDialog(LocalNotificationPopup);
	}

	public void ShowFTUEVistShopPopup() {
		ShowModalDialog(FTUEVisitShopPopup);
	}

	public void ShowFTUEDailyRewardPopup() {
		ShowModalDialog(FTUEDailyRewardPopup);
	}

	public void ShowFTUEFeaturedArtistPopup() {
		ShowModalDialog(FTUEFeaturedArtistPopup);
	}
	
	public void DismissPopup(GameObject popupGameObject)
	{
		// Deactivating the current modal popup lets Update show the next queued one.
		NGUITools.SetActive(popupGameObject, false);
	}
	
	public void DismissPopupAfterDelay(GameObject popupGameObject)
	{
		StartCoroutine(WaitAndDismissPopup(popupGameObject, 0.5f));
	}
	
	private IEnumerator WaitAndDismissPopup(GameObject popupGameObject, float delayInSeconds)
	{
		yield return new WaitForSeconds(delayInSeconds);
		DismissPopup(popupGameObject);
	}
	
	private void ShowPanelNamed(string name)
	{
		// Cleared first, so a name that matches no panel hides every panel and leaves this null.
		CurrentPanel = null;
		
		foreach (PanelBase panel in this.panels)
		{
			GameObject go = panel.gameObject;
			bool active = (go.name == name);
			if (active)
			{
				CurrentPanel = go.GetComponent<UIPanel>();
			}
			NGUITools.SetActive(go, active);
		}
	}

	public bool IsInMapScreen()	{
		return (MapPanel != null && MapPanel.gameObject.activeInHierarchy);
	}
	
	public bool IsInPregameScreen() {
		return (PregamePanel != null && PregamePanel.gameObject.activeInHierarchy) || (PregamePanelFeaturedArtist != null && PregamePanelFeaturedArtist.gameObject.activeInHierarchy);
	}

	private void Update()
	{
		// A destroyed dialog compares equal to null in Unity. At most one popup is dequeued per
		// frame.
		if (currentModalDialog == null || !currentModalDialog.activeInHierarchy) {
			if (modalDialogs.Count > 0) {
				currentModalDialog = modalDialogs.Dequeue();
				NGUITools.SetActive(currentModalDialog, true);
				// Plays on the AudioSource attached to this object.
				audio.PlayOneShot(m_audioPopUpDialog);
			}
		}
	}
	
	public void FacebookLoginOrShowAttractDialog()
	{
		// Players who have never logged in see the attract dialog first. Others go straight to
		// login.
		if (!SaveGame.GetLoggedIntoFacebookOnce()) {
			ShowModalDialog(FacebookAttractDialog);
		} else {
			FacebookController.Instance.LoginToFacebook();
		}
	}

	public void FacebookLogin()
	{
		FacebookController.Instance.LoginToFacebook();
	}
	
	private void HandleLoggedIntoFacebook() {
		SyncFacebookButtons();
	}
	
	private void HandleLoggedOutOfFacebook() {
		SyncFacebookButtons();
	}
	
	public void SyncFacebookButtons()
	{
		// Exactly one of the two buttons is visible, depending on login state.
		NGUITools.SetActive(FacebookButton, !FB.IsLoggedIn);
		NGUITools.SetActive(LeaderboardsButton, FB.IsLoggedIn);
	}
	
	public void ShowFacebookRewardDialog() {
		// Hiding the attract dialog first frees the modal slot when it is the current popup, so
		// the reward dialog can appear on the next frame.
		DismissPopup(FacebookAttractDialog);
		ShowModalDialog(FacebookRewardDialog);
	}
}
