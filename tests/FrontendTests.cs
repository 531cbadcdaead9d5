/*
 * Drives the front-end scene through TestHost.Run and through Program.Apply command strings of the
 * form "Class.Method" or "Class.Method=argument". It checks that PanelController shows one panel
 * at a time and that popups wait in a queue. It also checks how the app language is chosen, when
 * the daily award panel appears and what collecting it pays, and that a second PanelController
 * does not take over from the first.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FrontendTests
{
	[Fact]
	public void TheFrontEndShowsOnePanelAndOpensQueuedDialogsInOrder()
	{
		TestHost.Fresh();
		// The scene runs for 0.5 s of simulated time, long enough for its startup logic to pick
		// the first panel.
		TestHost.Run(Scenes.FrontendScene, 0.5f);
		PanelController panels = PanelController.Instance;

		// A fresh save unlocks the first daily award; Facebook is logged out.
		Assert.Same(panels.DailyRewardsPanel, panels.CurrentPanel);
		Assert.True(panels.FacebookButton.activeSelf);
		// While logged out of Facebook, the login button is shown and the leaderboards button is
		// hidden.
		Assert.False(panels.LeaderboardsButton.activeSelf);

		Program.Apply("PanelController.ShowShopPanel");
		Assert.Same(panels.ShopPanel, panels.CurrentPanel);
		// Opening the shop hides the previous panel and turns off the map camera.
		Assert.False(panels.DailyRewardsPanel.gameObject.activeSelf);
		Assert.False(MapCamera.Instance.enabled);
		Assert.Contains(VelteNor.Analytics.Events.GenericEvent.sentEvents, e => e.eventName == "shop_panel_shown");
		Program.Apply("PanelController.SelectSecondTabInShop");
		// Switching tabs logs one line for the tab being shown and one for the tab being hidden.
		Assert.Contains("OnShowTab: DiamondsTab", EngineHost.log);
		Assert.Contains("OnHideTab: CoinsTab", EngineHost.log);

		Program.Apply("PanelController.ShowGateLockedPopup");
		Program.Apply("PanelController.ShowGetMoreEnergyPopup");
		// Both popups are requested before any time passes. Only the first one opens, the second
		// waits, and opening the popup starts a sound.
		EngineHost.Run(0.1f);
		Assert.True(panels.GateLockedPopup.activeSelf);
		Assert.False(panels.GetMoreEnergyPopup.activeSelf);
		Assert.True(panels.audio.isPlaying);

		Program.Apply("PanelController.DismissPopupAfterDelay=GateLockedPopup");
		// Still shown after 0.4 s but gone by 0.6 s, so the dismiss delay lies between the two.
		// When the first popup closes, the queued popup opens.
		EngineHost.Run(0.4f);
		Assert.True(panels.GateLockedPopup.activeSelf);
		EngineHost.Run(0.2f);
		Assert.False(panels.GateLockedPopup.activeSelf);
		Assert.True(panels.GetMoreEnergyPopup.activeSelf);

		// Leaving the shop shows the ad it preloaded and brings back the map camera.
		Program.Apply("PanelController.ShowMapPanel");
		Assert.Same(panels.MapPanel, panels.CurrentPanel);
		Assert.True(MapCamera.Instance.enabled);
		// Going back to the map panel also clears the preview scene's view.
		Assert.Equal(PreviewSceneHandler.Views.None, PreviewSceneHandler.Instance.view);
		Assert.Contains(AdZone.ShopClosedZone, Fuse.instance.shownAds);

		// A second controller removes itself and leaves the first one in charge.
		new GameObject("Second").AddComponent<PanelController>();
		// One step gives the new controller its startup, which is where it removes itself.
		EngineHost.Step();
		Assert.Same(panels, PanelController.Instance);
	}

	[Theory]
	[InlineData("German", SystemLanguage.French, "German", false)]
	[InlineData(null, SystemLanguage.Russian, "Russian", false)]
	[InlineData(null, SystemLanguage.Japanese, "English", true)]
	public void TheLanguageComesFromTheSaveThenTheSystemElseThePopup(string saved, SystemLanguage system, string expected, bool popup)
	{
		TestHost.Fresh();
		try
		{
			// Rows whose saved value is null write no AppLanguage key at all, so the language has
			// to come from the system setting or the popup.
			if (saved != null)
			{
				PlayerPrefs.SetString("AppLanguage", saved);
			}
			EngineHost.systemLanguage = system;
			// Localization.language is static, so it is set before the run and restored in the
			// finally block. Otherwise one row's language would leak into the next row and into
			// other tests.
			Localization.language = "English";
			TestHost.Run(Scenes.FrontendScene, 0.5f);

			Assert.Equal(expected, PlayerPrefs.GetString("AppLanguage"));
			Assert.Equal(expected, Localization.language);
			// Row by row: the saved German wins over the French system setting. Russian with
			// nothing saved is taken and saved. Japanese falls back to English and shows the
			// language popup.
			Assert.Equal(popup, PanelController.Instance.LanguagePopup.activeSelf);
		}
		finally
		{
			Localization.language = "English";
		}
	}

	[Theory]
	[InlineData(0, 2, "MapPanel", 2)]
	[InlineData(1, 2, "DailyRewardsPanel", 3)]
	[InlineData(3, 2, "DailyRewardsPanel", 0)]
	public void TheDailyAwardShowsOnTheFirstStartupOfADay(int daysAgo, int lastIndex, string panel, int index)
	{
		TestHost.Fresh();
		DateTime last = DateTime.Now.Date.AddDays(-daysAgo);
		// The last startup date is saved as year:month:day without zero padding.
		PlayerPrefs.SetString("MusicDash.LastStartupDateTime", last.Year + ":" + last.Month + ":" + last.Day);
		SaveGame.SetLastDailyAwardIndex(lastIndex);
		TestHost.Run(Scenes.FrontendScene, 0.5f);

		Assert.Equal(panel, PanelController.Instance.CurrentPanel.name);
		Assert.Equal(panel == "MapPanel", MapCamera.Instance.enabled);
		// A startup on the same day (0 days ago) goes straight to the map and leaves index 2
		// alone. A startup the next day advances the index from 2 to 3. After a gap of 3 days the
		// index starts over at 0.
		Assert.Equal(index, SaveGame.GetLastDailyAwardIndex());
	}

	[Fact]
	public void CollectingTheDailyAwardPaysItOnceAndShowsTheMap()
	{
		TestHost.Fresh();
		TestHost.Run(Scenes.FrontendScene, 0.5f);
		// Left on the panel, the award is shown again when the front end loads again that day.
		TestHost.Run(Scenes.FrontendScene, 0.5f);
		UIDailyAwardsController daily = PanelController.Instance.DailyRewardsPanel.GetComponent<UIDailyAwardsController>();
		Assert.Equal("DailyRewardsPanel", PanelController.Instance.CurrentPanel.name);
		// The label shows the coins and gems for the first day's award.
		Assert.Equal(daily.coinsPerDay[0] + " / " + daily.gemsPerDay[0], daily.rewardLabel.text);
		daily.Collect();
		// The second Collect pays nothing more; the coin total checked below equals exactly one
		// day's coins.
		daily.Collect();

		Assert.Equal("MapPanel", PanelController.Instance.CurrentPanel.name);
		// Read back from the saved file.
		EngineHost.Reset();
		Assert.Equal(daily.coinsPerDay[0], SaveGame.GetRegularCurrencyNumber());
	}
}
