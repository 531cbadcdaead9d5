/*
 * Builds an on-screen debug menu from nested Menu objects and draws it with Unity's immediate-mode
 * GUI. CreateMenus makes a root Menu, files every button and switch under a title path, and
 * FindMenu creates any missing submenus along that path. Update toggles the menu on a corner
 * touch, and ActivateDebugMenu stops game time, pauses the track and disables UI colliders;
 * DeactivateDebugMenu undoes this. OnGUI draws a full-screen backdrop, a BACK or EXIT button and
 * then Menu.current, a static field that the submenu and BACK buttons reassign. Each entry calls a
 * private action that edits save data or calls game singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using VelteNor.Analytics.Events;

public class DebugMenu : MonoBehaviour {
	#region Constants.

	/// <summary>
	/// Every NormalButton, SwitchButton and MenuButton is drawn at this width and BUTTON_HEIGHT,
	/// and each row advances the layout by BUTTON_HEIGHT plus BUTTON_SPACE, 70 pixels.
	/// </summary>
	private const float BUTTON_WIDTH = 500f;
	private const float BUTTON_HEIGHT = 60f;
	private const float BUTTON_SPACE = 10f;
	private const int BUTTON_FONT_SIZE = 30;
	private const float BUTTON_X = 40f; // Button horizontal (X) position.

	/// <summary>
	/// Side of the square BACK/EXIT button in the top-left corner, and the height reserved for the
	/// title row, so menu rows start below both.
	/// </summary>
	private const float NAV_BUTTON_SIZE = 120f;

	private const int TITLE_FONT_SIZE = 60;

	#endregion

	#region Variables.

	/// <summary>
	/// True while the menu is open; OnGUI draws nothing and Update skips its pause check while this
	/// is false.
	/// </summary>
	private bool m_on;

	/// <summary>
	/// Top-level UIRoot objects, gathered on first activation and reset to null on level load so
	/// the next activation gathers them again.
	/// </summary>
	private List <GameObject> m_uiObjects;
	/// <summary>
	/// Only the colliders this menu turned off, so DeactivateDebugMenu re-enables those and leaves
	/// colliders that were already disabled alone.
	/// </summary>
	private List <Collider> m_uiColliders;

	/// <summary>
	/// Flipped by both HideUi and ShowUi; the UI switch calls them in turn, which keeps it matching
	/// the objects' active state.
	/// </summary>
	private bool m_uiHidden;

	/// <summary>
	/// Set by the Pause Game switch; while true, closing the menu leaves timeScale at zero and the
	/// game paused.
	/// </summary>
	private bool m_gamePaused;

	private bool m_showAudioMix;

	/// <summary>
	/// Non-null exactly while the DeviceInfo component added by ShowDeviceInfo is meant to exist;
	/// IsDeviceInfoShown tests it.
	/// </summary>
	private DeviceInfo m_deviceInfoScript;

	/// <summary>
	/// Root of the menu tree; AddButton and AddSwitch resolve their paths from it, so CreateMenus
	/// must set it first.
	/// </summary>
	private Menu m_rootMenu;

	/// <summary>
	/// Each allow flag gates one input check in Update; a check runs only when its flag is set in
	/// the inspector.
	/// </summary>
	[SerializeField]
	private bool m_allowKeyboardActivation = true;

	[SerializeField]
	private bool m_allowMouseActivation = true;

	[SerializeField]
	private bool m_allowTouchActivation = true;

	#endregion

	#region Nested classes and structs.

	/// <summary>
	/// One page of the menu: a title, a parent link used by BACK, and three lists drawn in a fixed
	/// order of submenus, then switches, then plain buttons.
	/// </summary>
	public class Menu {
		/// <summary>
		/// Shared by all instances, this is the page OnGUI draws; submenu clicks and BACK replace
		/// it.
		/// </summary>
		public static Menu current;

		private string m_title;
		private Menu m_parent;

		private List <MenuButton> m_submenus;
		private List <NormalButton> m_buttons;
		private List <SwitchButton> m_switches;

		/// <summary>
		/// Running y position while Show lays out rows, rebuilt from the top on every call.
		/// </summary>
		private float m_y;

		public Menu (string title) {
			m_title = title;
			m_parent = null;

			m_submenus = new List <MenuButton>();
			m_buttons = new List <NormalButton>();
			m_switches = new List <SwitchButton>();
		}

		public string title {
			get { return m_title; }
		}

		public Menu parent {
			get { return m_parent; }
			set { m_parent = value; }
		}

		/// <summary>
		/// Draws the title in magenta at y 20 and 120 high, then starts rows at 140 plus a 10 gap,
		/// so the first row sits at 150. Each group adds another 10 gap first: with two submenus
		/// they sit at 150 and 220, m_y becomes 290, and the first switch sits at 300.
		/// GUI.contentColor is saved and restored so the colors used here do not tint later GUI
		/// calls.
		/// </summary>
		public void Show () {
			// Backing current content color.
			Color colorBacked = GUI.contentColor;

			// Title.
			GUIStyle titleStyle = new GUIStyle ("label");
			titleStyle.fontSize = TITLE_FONT_SIZE;
			titleStyle.fontStyle = FontStyle.Bold;
			titleStyle.alignment = TextAnchor.MiddleCenter;
			GUI.contentColor = Color.magenta;
			// Preserve vertical height of Navigation buttons.
			GUI.Label(new Rect (0, 0 + (2 * BUTTON_SPACE), Screen.width, NAV_BUTTON_SIZE), m_title, titleStyle);

			// Runner.
			m_y = NAV_BUTTON_SIZE + (2 * BUTTON_SPACE);

			// Submenus.
			m_y += BUTTON_SPACE;

			GUI.contentColor = Color.green;
			foreach (var subMenu in m_submenus) {
				// A click only retargets the static current page; the new page is drawn from the
				// next OnGUI pass.
				if (subMenu.Show(BUTTON_X, m_y)) {
					current = subMenu.menu;
				}

				m_y += BUTTON_HEIGHT + BUTTON_SPACE;
			}

			// Switches.
			m_y += BUTTON_SPACE;

			GUI.contentColor = Color.yellow;
			foreach (var switchButton in m_switches) {
				switchButton.Show(BUTTON_X, m_y);

				m_y += BUTTON_HEIGHT + BUTTON_SPACE;
			}

			// Buttons.
			m_y += BUTTON_SPACE;

			GUI.contentColor = Color.white;
			foreach (var button in m_buttons) {
				button.Show(BUTTON_X, m_y);

				m_y += BUTTON_HEIGHT + BUTTON_SPACE;
			}

			// Restoring current content color.
			GUI.contentColor = colorBacked;
		}

		/// <summary>
		/// Walks a title path one level at a time, creating any submenu not yet present. For
		/// ("Economy", "Coins") it finds or makes Economy under this menu, then Coins under
		/// Economy, and returns Coins. An empty path returns this menu, so entries with no path
		/// land on the root.
		/// </summary>
		public Menu FindMenu (params string[] path) {
			// If no path, assume this is the proper submenu.
			if (path.Length == 0) {
				return this;
			}

			// Parsing top component of path.
			string title = path[0];

			// FindChild returns the first submenu with this title, so repeating a path reuses the
			// page instead of adding a duplicate.
			Menu child = FindChild(title);
			if (child == null) {
				// If no matching submenu found, make one.
				var subMenu = new MenuButton(new Menu(title));
				// The parent link is what lets OnGUI show BACK instead of EXIT on this page.
				subMenu.menu.parent = this;
				m_submenus.Add(subMenu);

				child = subMenu.menu;
			}

			// Resolving child folder path.
			path = path.RemoveAt<string>(0);

			// Recursion stops when the remaining path is empty.
			return child.FindMenu(path);
		}

		private Menu FindChild (string title) {
			foreach (var child in m_submenus) {
				if (child.title == title) {
					return child.menu;
				}
			}

			return null;
		}

		public void AddButton (string title, System.Action action) {
			m_buttons.Add(new NormalButton(title, action));
		}

		/// <summary>
		/// Stores the pair of labels and actions; SwitchButton decides on each draw which label
		/// shows and which action a click runs.
		/// </summary>
		public void AddSwitch (string titleOn, string titleOff, Condition condition, System.Action actionOn, System.Action actionOff) {
			m_switches.Add(new SwitchButton(titleOn, titleOff, condition, actionOn, actionOff));
		}
	}

	/// <summary>
	/// A labelled button that runs its action on the frame it is clicked; a null action makes the
	/// click do nothing.
	/// </summary>
	private class NormalButton {
		private string m_title;

		private System.Action m_action;

		public NormalButton (string title, System.Action action) {
			m_title = title;

			m_action = action;
		}

		public string title {
			get { return m_title; }
		}

		public void Show (float x, float y) {
			// Skinning button.
			GUIStyle buttonStyle = new GUIStyle ("button");
			buttonStyle.fontSize = BUTTON_FONT_SIZE;

			// Button.
			bool clicked = GUI.Button(new Rect (x, y, BUTTON_WIDTH, BUTTON_HEIGHT), m_title, buttonStyle);

			// Handling button input.
			if (clicked && m_action != null) {
				m_action();
			}
		}
	}

	/// <summary>
	/// A two-state button whose label follows a Condition that is checked on every draw, so it
	/// reflects outside changes as well as its own clicks.
	/// </summary>
	private class SwitchButton {
		private string m_titleOn;
		private string m_titleOff;
		private Condition m_condition;

		private System.Action m_actionOn;
		private System.Action m_actionOff;

		public SwitchButton (string titleOn, string titleOff, Condition condition, System.Action actionOn, System.Action actionOff) {
			m_titleOn = titleOn;
			m_titleOff = titleOff;
			m_condition = condition;

			m_actionOn = actionOn;
			m_actionOff = actionOff;
		}

		/// <summary>
		/// While the condition is true it shows titleOn and a click runs actionOff; otherwise it
		/// shows titleOff and a click runs actionOn. For god mode, with the player invulnerable the
		/// label is "Disable God Mode" and a click calls DisableGodMode.
		/// </summary>
		public void Show (float x, float y) {
			// Skinning button.
			GUIStyle buttonStyle = new GUIStyle ("button");
			buttonStyle.fontSize = BUTTON_FONT_SIZE;

			// Button.
			if (m_condition()) {
				bool clicked = GUI.Button(new Rect (x, y, BUTTON_WIDTH, BUTTON_HEIGHT), m_titleOn, buttonStyle);

				// Handling button input.
				if (clicked && m_actionOff != null) {
					m_actionOff();
				}
			} else {
				bool clicked = GUI.Button(new Rect (x, y, BUTTON_WIDTH, BUTTON_HEIGHT), m_titleOff, buttonStyle);

				// Handling button input.
				if (clicked && m_actionOn != null) {
					m_actionOn();
				}
			}
		}
	}

	private class MenuButton {
		private Menu m_menu;

		public MenuButton (Menu menu) {
			m_menu = menu;
		}

		public string title {
			// A null menu gives the label "Untitled" instead of throwing.
			get { return (m_menu == null) ? "Untitled" : m_menu.title; }
		}

		public Menu menu {
			get { return m_menu; }
			set { m_menu = value; }
		}

		/// <summary>
		/// Draws the submenu title between angle brackets and only reports the click; Menu.Show
		/// does the navigation.
		/// </summary>
		public bool Show (float x, float y) {
			// Skinning button.
			GUIStyle buttonStyle = new GUIStyle ("button");
			buttonStyle.fontSize = BUTTON_FONT_SIZE;

			// Button.
			bool clicked = GUI.Button(new Rect (x, y, BUTTON_WIDTH, BUTTON_HEIGHT), "< " + title + " >", buttonStyle);

			return clicked;
		}
	}

	/// <summary>
	/// Test used by SwitchButton to pick its state; it runs during OnGUI, so it should be quick and
	/// have no side effects.
	/// </summary>
	public delegate bool Condition ();

	#endregion

	#region Construction and destruction.

	void Awake () {
		Destroy(this);
	}

	#endregion

	#region Methods.

	// Detecting keyboard press, mouse click and touch.

	// Check for keyboard press.
	bool IsSignaledByKeyboard () {
		return false;
	}

	// Check for mouse click.
	bool IsSignaledByMouse () {
		return false;
	}

	// Check for device touch.
	bool IsSignaledByTouches () {
		// True on the frame the first touch ends or is cancelled within 80 pixels of both the
		// right edge and the top, since Unity touch positions count y up from the bottom.
		return (
			Input.touchCount > 0 &&
			(
				Input.touches[0].phase == TouchPhase.Ended ||
				Input.touches[0].phase == TouchPhase.Canceled
			) &&
			Input.touches[0].position.x > Screen.width - 80 &&
			Input.touches[0].position.y > Screen.height - 80
		);
	}


	// Activation & deactivation.

	void ActivateDebugMenu () {
		m_on = true;

		// UI roots are gathered only when the list is null, which happens at first use and again
		// after each level load.
		if (m_uiObjects == null) {
			// Collect UI roots.
			m_uiObjects = new List <GameObject>();
			foreach (GameObject go in FindObjectsOfType(typeof(GameObject))) {
				// Keeps only scene roots, with no parent, that carry a UIRoot component.
				if (!go.transform.parent && go.GetComponent <UIRoot>()) {
					m_uiObjects.Add(go);
				}
			}
		}

		// Disable collisions.
		m_uiColliders = new List<Collider>();
		// The collider list is rebuilt on every activation, so each close restores only what the
		// latest open disabled.
		foreach (GameObject go in m_uiObjects) {
			foreach (Collider collider in go.GetComponentsInDescendants <Collider>()) {
				if (collider.enabled) {
					collider.enabled = false;
					m_uiColliders.Add(collider);
				}
			}
		}

		// Stop the game.
		Time.timeScale = 0f;
		// The game and track are paused only when a track exists and the game is not already
		// paused; timeScale is zeroed in every case.
		if (Track.HasInstance() && !Game.inst.Paused) {
			Game.inst.Paused = true;
			Track.inst.Pause();
		}
	}

	/// <summary>
	/// Closes the menu; Update calls it when the menu is toggled off and OnGUI calls it from the
	/// EXIT button.
	/// </summary>
	void DeactivateDebugMenu () {
		// Restore collisions.
		foreach (Collider collider in m_uiColliders) {
			collider.enabled = true;
		}

		// Resume the game.
		if (!m_gamePaused) {
			// Skipped while the Pause Game switch is on, so the game stays frozen after the menu
			// closes.
			Time.timeScale = 1f;
			if (Track.HasInstance()) {
				Game.inst.Paused = false;
				Track.inst.UnPause();
			}
		}

		m_on = false;
	}

	/// <summary>
	/// Path titles name nested submenus from the root, and the button is appended to the deepest
	/// one.
	/// </summary>
	void AddButton (string title, System.Action action, params string[] path) {
		Menu menu = m_rootMenu.FindMenu(path);

		menu.AddButton(title, action);
	}

	void AddSwitch (string titleOn, string titleOff, Condition condition, System.Action actionOn, System.Action actionOff, params string[] path) {
		Menu menu = m_rootMenu.FindMenu(path);

		menu.AddSwitch(titleOn, titleOff, condition, actionOn, actionOff);
	}

	/// <summary>
	/// Unity calls this after a scene load; the UI roots of the old scene are dropped so activation
	/// gathers the new ones.
	/// </summary>
	private void OnLevelWasLoaded (int level) {
		// Clear uiObjects list so it will be refreshed after level load.
		m_uiObjects = null;
	}

	void Update () {
		// Do not do anything while game is paused... but do when the debug menu is on.
		if (!m_on &&
			(Time.timeScale == 0f || (Track.HasInstance() && Track.inst.timeScale == 0f))) {
			// While the game is paused, by timeScale or by the track's own time scale, the menu
			// cannot be opened, but it can still be closed.
			return;
		}

		// On/off.
		if ((m_allowKeyboardActivation && IsSignaledByKeyboard()) ||
			(m_allowMouseActivation && IsSignaledByMouse()) ||
			(m_allowTouchActivation && IsSignaledByTouches())) {
			// m_on flips here, and the matching activate or deactivate call then sets it to the
			// same value again.
			m_on = !m_on;

			if (m_on) {
				ActivateDebugMenu();
			} else {
				DeactivateDebugMenu();
			}
		}
	}

	void OnGUI () {
		if (!m_on) return;

		// An empty box covering the whole screen acts as the menu backdrop behind the buttons.
		GUI.Box(new Rect (0, 0, Screen.width, Screen.height), string.Empty);

		GUIStyle navigBtnStyle = new GUIStyle ("button");
		navigBtnStyle.fontSize = BUTTON_FONT_SIZE;

		Rect r = new Rect (0, 0, NAV_BUTTON_SIZE, NAV_BUTTON_SIZE);
		// Pages below the root get BACK, which moves to the parent; the root gets EXIT, which
		// closes the menu.
		if (Menu.current.parent != null) {
			if (GUI.Button(r, "BACK", navigBtnStyle)) {
				Menu.current = Menu.current.parent;
			}
		} else {
			if (GUI.Button(r, "EXIT", navigBtnStyle)) {
				m_on = false;
				DeactivateDebugMenu();
			}
		}

		// Any action run during this draw, such as EXIT, has already taken effect before the page
		// is drawn.
		Menu.current.Show();
	}


	// Money actions.
	private void Add100Coins () {
		AddCoins(100);
	}

	private void Add1000Coins () {
		AddCoins(1000);
	}

	private void Add10000Coins () {
		AddCoins(10000);
	}

	private void Add100000Coins () {
		AddCoins(100000);
	}

	private void Add1000000Coins () {
		AddCoins(1000000);
	}

	/// <summary>
	/// Reads, adds to and writes back the saved regular currency, then makes StatsManager reload
	/// from the save so the shown value matches.
	/// </summary>
	private void AddCoins (int coins) {
		SaveGame.SetRegularCurrencyNumber(SaveGame.GetRegularCurrencyNumber() + coins);

		StatsManager.inst.RefreshFromSave();
	}


	private void Add1Gem () {
		AddGems(1);
	}

	private void Add10Gems () {
		AddGems(10);
	}

	private void Add100Gems () {
		AddGems(100);
	}

	private void Add1000Gems () {
		AddGems(1000);
	}

	private void Add10000Gems () {
		AddGems(10000);
	}

	private void Add100000Gems () {
		AddGems(100000);
	}

	/// <summary>
	/// Same read-add-write as AddCoins, but for premium currency.
	/// </summary>
	private void AddGems (int gems) {
		SaveGame.SetPremiumCurrencyNumber(SaveGame.GetPremiumCurrencyNumber() + gems);

		StatsManager.inst.RefreshFromSave();
	}


	// Weekly goal actions.
	private void AddWeeklyGoalProgress () {
		Game.inst.AddWeeklyGoalPoint();
	}

	private void AchieveWeeklyGoal () {
		Game.inst.AchieveWeeklyGoal();
	}

	private void ClearWeeklyGoalProgress () {
		Game.inst.ClearWeeklyGoalPoints();
	}

	private void ClearWeeklyGoalRewarded () {
		Game.inst.ClearWeeklyGoalRewarded();
	}


	// Map actions.

	private void StarHighestLevel (int stars) {
		// Changes stars only on the farthest active map node the save reports.
		int node = SaveGame.GetFarthestActiveMapNode();

		SaveGame.SetGoalStars(node, stars);
	}

	private void OneStarHighestLevel () {
		StarHighestLevel(1);
	}

	private void TwoStarHighestLevel () {
		StarHighestLevel(2);
	}

	private void ThreeStarHighestLevel () {
		StarHighestLevel(3);
	}

	private void TwoStarAllStarredLevels () {
		// Covers level indices 0 to 99 and skips levels with zero stars; levels that had three
		// stars drop to two.
		for (int level = 0; level < 100; level += 1) {
			if (SaveGame.GetGoalStars(level) != 0) {
				SaveGame.SetGoalStars(level, 2);
			}
		}
	}

	private void ThreeStarAllStarredLevels () {
		for (int level = 0; level < 100; level += 1) {
			if (SaveGame.GetGoalStars(level) != 0) {
				SaveGame.SetGoalStars(level, 3);
			}
		}
	}

	private void RestartFrontend () {
		Game.inst.QuitToFrontend();
	}


	// In-game actions.

	private bool IsGodModeOn () {
		// Outside a run there is no Player instance, so the switch reads off and both setters do
		// nothing.
		if (!Player.HasInstance()) return false;

		return Player.inst.godMode;
	}

	private void EnableGodMode () {
		if (!Player.HasInstance()) return;

		Player.inst.godMode = true;
	}

	private void DisableGodMode () {
		if (!Player.HasInstance()) return;

		Player.inst.godMode = false;
	}

	private void IncreaseMultiplier () {
		if (!StatsManager.HasInstance()) return;

		StatsManager.inst.IncrementMultiplier();
	}

	private void ActivateMultiplierDoubler () {
		if (!StatsManager.HasInstance()) return;

		StatsManager.inst.ActivateMultiplierDoubler();
	}

	private void AddScore (int score) {
		if (!StatsManager.HasInstance()) return;

		// The requested score is divided by the effective multiplier with integer division before
		// it goes to the popup counter: 1000 at a multiplier of 4 passes 250, and 1000 at 3 passes
		// 333.
		score = score / StatsManager.inst.effectiveMultiplier;

		StatsManager.inst.UpdateScorePopupCounter(score);
	}

	private void Add1000Score () {
		AddScore(1000);
	}

	private void Add2000Score () {
		AddScore(2000);
	}

	private void Add5000Score () {
		AddScore(5000);
	}

	private void Add10000Score () {
		AddScore(10000);
	}

	private void AddRoadieBox () {
		RoadieBoxManager.Instance.AddAPrize();
	}

	private void Add10RoadieBoxes () {
		// Calls AddAPrize ten times, one prize per call.
		for (int index = 0; index < 10; index++) {
			RoadieBoxManager.Instance.AddAPrize();
		}
	}

	private void ReloadCurrentLevel () {
		Game.inst.ReloadCurrentLevel();
	}

	
	// Device Resolution actions.

	private void SetScreenResolution75 () {
		// Scales from the current size, so repeated use compounds: 1920 by 1080 becomes 1440 by
		// 810, then 1080 by 607. Requests fullscreen at 60 Hz and reloads the level.
		Screen.SetResolution((int) (Screen.width * 0.75f), (int) (Screen.height * 0.75f), true, 60);

		Game.inst.ReloadCurrentLevel();
	}

	private void SetScreenResolution50 () {
		Screen.SetResolution((int) (Screen.width * 0.5f), (int) (Screen.height * 0.5f), true, 60);

		Game.inst.ReloadCurrentLevel();
	}


	// Bending actions.

	private bool IsTrackBendingOn () {
		return Track.inst.enableBending;
	}

	private void EnableTrackBending () {
		Track.inst.enableBending = true;
	}

	private void DisableTrackBending () {
		Track.inst.enableBending = false;
	}


	// Audio Mix actions.
	private bool IsAudioMixShown () {
		return m_showAudioMix;
	}

	private void ShowAudioMix () {
		m_showAudioMix = true;
	}

	private void HideAudioMix () {
		m_showAudioMix = false;
	}


	// Track List actions.

	private void ReplaceNextDifficultyEasy () {
		Game.inst.gameMode.ReplaceNextTracksDifficulty(TrackChunkDifficulty.Easy);
	}

	private void ReplaceNextDifficultyMedium () {
		Game.inst.gameMode.ReplaceNextTracksDifficulty(TrackChunkDifficulty.Medium);
	}

	private void ReplaceNextDifficultyHard () {
		Game.inst.gameMode.ReplaceNextTracksDifficulty(TrackChunkDifficulty.Hard);
	}

	private void ReplaceNextEnvironmentBF () {
		Game.inst.gameMode.ReplaceNextTracksEnvironment(ChunkScenery.BF);
	}

	private void ReplaceNextEnvironmentRS () {
		Game.inst.gameMode.ReplaceNextTracksEnvironment(ChunkScenery.RS);
	}

	private void ReplaceNextEnvironmentSNOW () {
		Game.inst.gameMode.ReplaceNextTracksEnvironment(ChunkScenery.SNOW);
	}

	private void ReplaceNextEnvironmentTRON () {
		Game.inst.gameMode.ReplaceNextTracksEnvironment(ChunkScenery.TRON);
	}

	private void ReplaceNextEnvironmentZL () {
		Game.inst.gameMode.ReplaceNextTracksEnvironment(ChunkScenery.ZL);
	}


	// Misc. actions.

	private void ResetFacebookScore () {
		// The score is reset before the logout attempt, and the empty catch lets QuitToFrontend
		// run even if logout throws.
		FacebookController.Instance.ResetScore();
		
        try
        {
            FacebookController.Instance.LogoutOfFacebook();
        }
        catch { }
        
		Game.inst.QuitToFrontend();
	}

	private void ResetAchievements () {
		Achievements.ResetAllAchievements();
	}

	/// <summary>
	/// Marks the costume currently selected in the shop's costume controller as bought in the save.
	/// </summary>
	private void GrantCurrentCostume () {
		CostumeShopController shopController = PanelController.Instance.costumeShopController;
		SaveGame.SetCostumeBought(shopController.GetSelectedCostumePrefabFileName());
	}

	private void GrantSuperRoadieBox () {
		// Sets the roadie panel's super box node, then activates the panel and plays its alpha
		// tween forward so it shows.
		PanelController.Instance.RoadiePanelController.SetSuperRoadieBoxNode(97);
		PanelController.Instance.RoadiePanelController.gameObject.SetActive(true);
		PanelController.Instance.RoadiePanelController.gameObject.GetComponent <TweenAlphaTransition>().PlayForward();
	}

	private bool IsInHighDetail () {
		return (Game.inst.DetailLevel == Game.DetailLevels.HighDetail);
	}

	private void SetHighDetail () {
		Game.inst.DetailLevel = Game.DetailLevels.HighDetail;
	}

	private void SetLowDetail () {
		Game.inst.DetailLevel = Game.DetailLevels.LowDetail;
	}


	// Transition actions.
	private void SimulateReturnToMap () {
		Game.inst.QuitToFrontend();
	}

	private void SimulateReplayGame () {
		Game.inst.QuitToFrontendPregame();
	}


	// Energy System.
	private void DrainOneLevelEnergy () {
		EnergySystem.inst.DrainOneLevel();
	}

	private void ExhaustEnergy () {
		EnergySystem.inst.Exhaust();
	}

	private void RefillOneLevelEnergy () {
		EnergySystem.inst.RefillOneLevel();
	}

	private void FullyRefillEnergy () {
		EnergySystem.inst.FullyRefill();
	}


	// Featured Artist.
	private void AddFeaturedArtistTokens (int tokens) {
		for (int tokenCount = 0; tokenCount < tokens; tokenCount++) {
			FeaturedArtistManager.inst.AddToken();
		}
	}

	private void Add1FeaturedArtistToken () {
		AddFeaturedArtistTokens(1);
	}

	private void Add5FeaturedArtistTokens () {
		AddFeaturedArtistTokens(5);
	}

	private void Add10FeaturedArtistTokens () {
		AddFeaturedArtistTokens(10);
	}

	private void Add25FeaturedArtistTokens () {
		AddFeaturedArtistTokens(25);
	}

	private void Add100FeaturedArtistTokens () {
		AddFeaturedArtistTokens(100);
	}

	private void UnlockMasterOfTidesCostume () {
		SaveGame.SetCostumeBought("JalmeriaPirate");
	}

	private void UnlockCrystallizeCostume () {
		SaveGame.SetCostumeBought("JalmeriaHood");
	}

	private void UnlockRoundtableRivalsCostume () {
		SaveGame.SetCostumeBought("JalmeriaGoggles");
	}

	private void UnlockShatterMeCostume () {
		SaveGame.SetCostumeBought("JalmeriaBallet");
	}

	private void ResetFeaturedArtistTokens () {
		FeaturedArtist artist = FeaturedArtistManager.inst.currentArtist;

		SaveGame.SetFeaturedArtistTokens(artist, 0);

		Game.inst.QuitToFrontend();
	}


	// Debug On-Screen Text.
	private bool IsDeviceInfoShown () {
		return m_deviceInfoScript != null;
	}

	private void ShowDeviceInfo () {
		// The returned component is kept so HideDeviceInfo can destroy it and the switch can test
		// it.
		m_deviceInfoScript = this.AddComponent <DeviceInfo>();
	}

	private void HideDeviceInfo () {
		// Clearing the field right after Destroy makes IsDeviceInfoShown report false at once.
		Destroy(m_deviceInfoScript);
		m_deviceInfoScript = null;
	}


	// Localizing application.
	private void SetLanguageToEnglish () {
		SetLanguage("English");
	}

	private void SetLanguageToFrench () {
		SetLanguage("French");
	}

	private void SetLanguageToItalian () {
		SetLanguage("Italian");
	}

	private void SetLanguageToGerman () {
		SetLanguage("German");
	}

	private void SetLanguageToSpanish () {
		SetLanguage("Spanish");
	}

	private void SetLanguageToBrazilianPortuguese () {
		SetLanguage("Brazilian Portuguese");
	}

	private void SetLanguageToRussian () {
		SetLanguage("Russian");
	}

	private void SetLanguage (string language) {
		// Stores the choice under the AppLanguage preference key, then returns to the frontend.
		PlayerPrefs.SetString("AppLanguage", language);

		Game.inst.QuitToFrontend();
	}


	// Analytics telemetry control.
	private bool IsTelemetrySent () {
		// The telemetry switch reads and sets this static flag on GenericEvent directly.
		return GenericEvent.allowSend;
	}

	private void DisableTelemetrySend () {
		GenericEvent.allowSend = false;
	}

	private void EnableTelemetrySend () {
		GenericEvent.allowSend = true;
	}


	// UI hide/show.
	private bool IsUiHidden () {
		return m_uiHidden;
	}

	private void HideUi () {
		// Uses the UI roots gathered by ActivateDebugMenu, which runs before any menu button can
		// be clicked.
		foreach (GameObject go in m_uiObjects) {
			go.SetActive(false);
		}

		m_uiHidden = !m_uiHidden;
	}

	private void ShowUi () {
		foreach (GameObject go in m_uiObjects) {
			go.SetActive(true);
		}

		m_uiHidden = !m_uiHidden;
	}


	// Hide debug texts.
	private bool IsDebugTextsShown () {
		return Game.inst.showDebugTexts;
	}

	private void ShowHideDebugTexts () {
		// One toggle serves both states, so CreateMenus passes it as both switch actions.
		Game.inst.showDebugTexts = !Game.inst.showDebugTexts;
	}


	// Game time actions.
	private bool IsGamePaused () {
		return m_gamePaused;
	}

	/// <summary>
	/// Only flips the flag; its effect comes when the menu closes and DeactivateDebugMenu checks
	/// it.
	/// </summary>
	private void PauseResumeGame () {
		m_gamePaused = !m_gamePaused;
	}

	private void ClearDebugConsole () {
		DebugConsole.Clear();
	}


	// Debug Menu creation.

	private void CreateMenus () {
		// The root is both the tree that the add calls fill and the first page shown.
		m_rootMenu = new Menu ("Debug Menu");
		Menu.current = m_rootMenu;

		// The menu layout is decided from whether a track exists when this runs: Map and Weekly
		// Goal appear only outside a run, In Game and Track List only during one.
		bool playing = (Track.HasInstance());

		// Economy.
		AddButton("Add 100 Coins", Add100Coins, "Economy", "Coins");
		AddButton("Add 1000 Coins", Add1000Coins, "Economy", "Coins");
		AddButton("Add 10000 Coins", Add10000Coins, "Economy", "Coins");
		AddButton("Add 100000 Coins", Add100000Coins, "Economy", "Coins");
		AddButton("Add 1000000 Coins", Add1000000Coins, "Economy", "Coins");

		AddButton("Add 1 Diamond", Add1Gem, "Economy", "Diamonds");
		AddButton("Add 10 Diamonds", Add10Gems, "Economy", "Diamonds");
		AddButton("Add 100 Diamonds", Add100Gems, "Economy", "Diamonds");
		AddButton("Add 1000 Diamonds", Add1000Gems, "Economy", "Diamonds");
		AddButton("Add 10000 Diamonds", Add10000Gems, "Economy", "Diamonds");
		AddButton("Add 100000 Diamonds", Add100000Gems, "Economy", "Diamonds");

		if (!playing) {
			// Map.
			AddButton("1-star Highest Level", OneStarHighestLevel, "Map");
			AddButton("2-star Highest Level", TwoStarHighestLevel, "Map");
			AddButton("3-star Highest Level", ThreeStarHighestLevel, "Map");
			AddButton("2-star All Starred Levels", TwoStarAllStarredLevels, "Map");
			AddButton("3-star All Starred Levels", ThreeStarAllStarredLevels, "Map");

			AddButton("Restart Frontend", RestartFrontend, "Map");

			// Weekly goal.
			AddButton("Add Weekly Goal Progress", AddWeeklyGoalProgress, "Weekly Goal");
			AddButton("Achieve Weekly Goal", AchieveWeeklyGoal, "Weekly Goal");
			AddButton("Clear Weekly Goal Progress", ClearWeeklyGoalProgress, "Weekly Goal");
			AddButton("Clear Weekly Goal Rewarded", ClearWeeklyGoalRewarded, "Weekly Goal");
		}

		// Energy System.
		AddButton("Drain One Level Energy", DrainOneLevelEnergy, "Energy System");
		AddButton("Exhaust Energy", ExhaustEnergy, "Energy System");
		AddButton("Refill One Level Energy", RefillOneLevelEnergy, "Energy System");
		AddButton("Fully Refill Energy", FullyRefillEnergy, "Energy System");

		// Misc.
		AddButton("Reset My Facebook Score", ResetFacebookScore, "Misc.");
		AddButton("Reset My Achievements", ResetAchievements, "Misc.");
		AddButton("Grant Current Costume", GrantCurrentCostume, "Misc.");
		AddButton("Grant A General Super Roadie Box", GrantSuperRoadieBox, "Misc.");

		AddSwitch("Change Detail (Currently High)", "Change Detail (Currently Low)", IsInHighDetail, SetHighDetail, SetLowDetail, "Misc.");

		// The resolution text is read once here, so the label keeps the size from when the menus
		// were built.
		AddButton("Screen Res (" + ScreenResolution.GetResolutionString() + ") to 75%", SetScreenResolution75, "Misc.");
		AddButton("Screen Res (" + ScreenResolution.GetResolutionString() + ") to 50%", SetScreenResolution50, "Misc.");

		// With telemetry on, the label reads "Disable Telemetry Send" and a click calls
		// DisableTelemetrySend.
		AddSwitch("Disable Telemetry Send", "Enable Telemetry Send", IsTelemetrySent, EnableTelemetrySend, DisableTelemetrySend, "Misc.");

		// Transition.
		AddButton("Simulate Return To Map", SimulateReturnToMap, "Transition");
		AddButton("Simulate Replay Game", SimulateReplayGame, "Transition");

		if (playing) {
			// In Game.
			AddSwitch("Disable God Mode", "Enable God Mode", IsGodModeOn, EnableGodMode, DisableGodMode, "In Game");
			AddSwitch("Disable Track Bending", "Enable Track Bending", IsTrackBendingOn, EnableTrackBending, DisableTrackBending, "In Game");

			AddButton("Increase Multiplier", IncreaseMultiplier, "In Game");
			AddButton("Activate Multiplier Doubler", ActivateMultiplierDoubler, "In Game");

			AddButton("Add 1000 Score", Add1000Score, "In Game");
			AddButton("Add 2000 Score", Add2000Score, "In Game");
			AddButton("Add 5000 Score", Add5000Score, "In Game");
			AddButton("Add 10000 Score", Add10000Score, "In Game");

			AddButton("Add 1 Roadie Box", AddRoadieBox, "In Game");
			AddButton("Add 10 Roadie Boxes", Add10RoadieBoxes, "In Game");

			AddButton("Reload Current Level", ReloadCurrentLevel, "In Game");

			// Track List.
			AddButton("Replace Next Difficulty - Easy", ReplaceNextDifficultyEasy, "Track List");
			AddButton("Replace Next Difficulty - Medium", ReplaceNextDifficultyMedium, "Track List");
			AddButton("Replace Next Difficulty - Hard", ReplaceNextDifficultyHard, "Track List");

			AddButton("Replace Next Environment - BF", ReplaceNextEnvironmentBF, "Track List");
			AddButton("Replace Next Environment - RS", ReplaceNextEnvironmentRS, "Track List");
			AddButton("Replace Next Environment - SNOW", ReplaceNextEnvironmentSNOW, "Track List");
			AddButton("Replace Next Environment - TRON", ReplaceNextEnvironmentTRON, "Track List");
			AddButton("Replace Next Environment - ZL", ReplaceNextEnvironmentZL, "Track List");
		}

		// Featured Artist.
		AddButton("Add 1 Featured Artist Token", Add1FeaturedArtistToken, "Featured Artist");
		AddButton("Add 5 Featured Artist Tokens", Add5FeaturedArtistTokens, "Featured Artist");
		AddButton("Add 10 Featured Artist Tokens", Add10FeaturedArtistTokens, "Featured Artist");
		AddButton("Add 25 Featured Artist Tokens", Add25FeaturedArtistTokens, "Featured Artist");
		AddButton("Add 100 Featured Artist Tokens", Add100FeaturedArtistTokens, "Featured Artist");

		AddButton("Reset Featured Artist Tokens", ResetFeaturedArtistTokens, "Featured Artist");

		AddButton("Unlock Costume - Master Of Tides", UnlockMasterOfTidesCostume, "Featured Artist");
		AddButton("Unlock Costume - Crystallize", UnlockCrystallizeCostume, "Featured Artist");
		AddButton("Unlock Costume - Roundtable Rivals", UnlockRoundtableRivalsCostume, "Featured Artist");
		AddButton("Unlock Costume - Shatter Me", UnlockShatterMeCostume, "Featured Artist");

		// Debug On-Screen Text.
		AddSwitch("Hide Device Info", "Show Device Info", IsDeviceInfoShown, ShowDeviceInfo, HideDeviceInfo, "On-Screen Debugging");

		// Localization
		AddButton("Set Language To English", SetLanguageToEnglish, "Localization");
		AddButton("Set Language To French", SetLanguageToFrench, "Localization");
		AddButton("Set Language To Italian", SetLanguageToItalian, "Localization");
		AddButton("Set Language To German", SetLanguageToGerman, "Localization");
		AddButton("Set Language To Spanish", SetLanguageToSpanish, "Localization");
		AddButton("Set Language To Brazilian Portuguese", SetLanguageToBrazilianPortuguese, "Localization");
		AddButton("Set Language To Russian", SetLanguageToRussian, "Localization");

		// Screenshot.
		AddSwitch("Show UI", "Hide UI", IsUiHidden, HideUi, ShowUi, "Screenshot");
		// This switch and the one below use the same toggle for both actions, so a click flips the
		// state whichever label shows.
		AddSwitch("Hide Debug Texts", "Show Debug Texts", IsDebugTextsShown, ShowHideDebugTexts, ShowHideDebugTexts, "Screenshot");
		AddSwitch("Resume Game", "Pause Game", IsGamePaused, PauseResumeGame, PauseResumeGame, "Screenshot");
		AddButton("Clear Debug Logs", ClearDebugConsole, "Screenshot");

		// Other.
		AddButton("Complete Tutorial", CompleteTutorial);
		AddButton("Reset All & Complete Tutorial", ResetAllAndCompleteTutorial);
		AddButton("Reset All Save Data", ResetAllSaveData);
	}

	/// <summary>
	/// Gives level 0 three stars and sets the current level to 1 before returning to the frontend.
	/// </summary>
	private void CompleteTutorial () {
		SaveGame.SetGoalStars(0, 3);
		GoalManager.inst.currentLevel = 1;

		Game.inst.QuitToFrontend();
	}

	/// <summary>
	/// Reinitialises the save and refreshes stats from it before marking the tutorial done, so the
	/// three stars and level 1 apply to the fresh save.
	/// </summary>
	private void ResetAllAndCompleteTutorial () {
		SaveGame.InitialiseSaveData();

		StatsManager.inst.RefreshFromSave();

		SaveGame.SetGoalStars(0, 3);
		GoalManager.inst.currentLevel = 1;

		Game.inst.ResetWeeklyGoal();

		Game.inst.QuitToFrontend();
	}

	/// <summary>
	/// Unlike ResetAllAndCompleteTutorial, this sets the current level to 0 and loads the
	/// SplashLoader scene by name instead of quitting to the frontend.
	/// </summary>
	private void ResetAllSaveData () {
		SaveGame.InitialiseSaveData();
		GoalManager.inst.currentLevel = 0;

		Game.inst.ResetWeeklyGoal();

		Application.LoadLevel("SplashLoader");
	}

	#endregion
}
