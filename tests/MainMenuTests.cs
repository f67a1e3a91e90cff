/*
 * Checks the Main Menu scene. The first part covers how saved progress fills labels, level buttons
 * and derived PlayerPrefs when the menu opens. The rest covers how taps on MainMenu methods select
 * levels, toggle sound, open dialogs, choose, buy and upgrade weapons and costumes, pay out for
 * ads and in-app grants, open links, quit and spin the showcases. Each test seeds PlayerPrefs
 * through Menu before opening, then taps MainMenu methods, some with an argument, and reads back
 * PlayerPrefs, label text, button interactability and the log.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
	static Session Menu(params (string key, object value)[] prefs) => new Session().Prefs(prefs).Open("Main Menu");

	[Fact]
	public void MenuOpensOnTheSavedProgress()
	{
		// With 3 unlocked levels, buttons up to 3 are live and the mark is on level 3. Level is
		// saved as 3, and its reward cash, enemy bullet damage and player health are written as
		// 1500, 7 and 150.
		Session s = Menu(("Unlock Levels", 3), ("Gold", 7), ("Cash", 900), ("Volume", 0f));
		Assert.Equal("Level:3", s.Text("LevelText"));
		Assert.Equal(": 7", s.Text("GoldText"));
		Assert.Equal(": 900", s.Text("CashText"));
		Assert.True(s.Get<Button>("2").interactable);
		Assert.False(s.Get<Button>("4").interactable);
		Assert.True(s.Find("3").transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(3, PlayerPrefs.GetInt("Level"));
		Assert.Equal(1500, PlayerPrefs.GetInt("Reward Cash"));
		Assert.Equal(7f, PlayerPrefs.GetFloat("Bullet Demage"));
		Assert.Equal(150f, PlayerPrefs.GetFloat("Player Health"));
		// Volume 0 is applied to the listener and shown by the sound icon.
		Assert.Equal("SoundOff", s.Get<Image>("SoundIcon").sprite.name);
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(s.Active("G19") && s.Active("AK47"));
		// G19 starts owned, as G19$ = 1, and its gold button is live.
		Assert.Equal(1, PlayerPrefs.GetInt("G19$"));
		Assert.True(s.Get<Button>("GunGold").interactable);
		// After a win on level 20 with 20 already unlocked, the menu still opens on level 20 with
		// its mark set.
		s = new Session().Prefs(("Level", 20), ("Unlock Levels", 20)).Open("Gameplay");
		s.Get<Gamemanager>("Managers").OnGameDecision(Gamemanager.GameDecision.Win);
		s.Open("Main Menu");
		Assert.Equal("Level:20", s.Text("LevelText"));
		Assert.True(s.Find("20").transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void TappingAnUnlockedLevelSelectsItAndUnmarksTheLastOne()
	{
		// Picking level 2 moves the mark from 3 to 2 and sets level 3's tint back to white. It
		// also writes level 2's values: a tenth of the difficulty stars, a 1000 cash reward and
		// enemy bullet damage 6.
		Session s = Menu(("Unlock Levels", 3)).Run("tap MainMenu OnPlayCampaign", "tap MainMenu OnLevelSelection 2");
		Assert.True(s.Find("2").transform.GetChild(0).gameObject.activeSelf);
		Assert.False(s.Find("3").transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(Color.white, s.Get<Image>("3").color);
		Assert.Equal(0.1f, s.Get<Image>("DifficultyStars").fillAmount);
		Assert.Equal(": 1000", s.Text("GainCash"));
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
		Assert.Equal(6f, PlayerPrefs.GetFloat("Bullet Demage"));
	}

	[Fact]
	public void PlayOpensTheSelectionThenLoadsGameplayWithOneAd()
	{
		// The first play tap opens level selection and changes the button sprite to Play; back
		// restores it.
		Session s = Menu().Run("tap MainMenu OnPlayCampaign");
		Assert.True(s.Active("LevelSelection"));
		Assert.Equal("Play", s.Get<Image>("PlayButton").sprite.name);
		s.Run("tap MainMenu OnBack");
		Assert.False(s.Active("LevelSelection"));
		Assert.Equal("Campaign", s.Get<Image>("PlayButton").sprite.name);
		// Three more taps open the selection, start loading and hit the button once more while
		// loading, yet only one ad is logged, and Gameplay loads within 1.1 seconds.
		s.Run("tap MainMenu OnPlayCampaign", "tap MainMenu OnPlayCampaign", "tap MainMenu OnPlayCampaign");
		Assert.True(s.Active("Loading"));
		Assert.Equal(1, s.Count("ad requested"));
		s.Run("wait 1.1");
		Assert.Equal("Gameplay", Engine.SceneName);
	}

	[Fact]
	public void SoundTogglesVolumeAndSilencesTheGame()
	{
		// Turning sound off saves and applies volume 0. The log is cleared before turning it back
		// on, so the check shows that no sound plays when it does.
		Session s = Menu().Run("tap MainMenu OnSound");
		Assert.Equal(0f, PlayerPrefs.GetFloat("Volume"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("SoundOff", s.Get<Image>("SoundIcon").sprite.name);
		s.Output.GetStringBuilder().Clear();
		s.Run("tap MainMenu OnSound");
		Assert.DoesNotContain("sound:", s.Log);
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal("SoundOn", s.Get<Image>("SoundIcon").sprite.name);
	}

	[Fact]
	public void DialogsOpenAndClose()
	{
		// Each opener takes the dialog's name as its argument, and all four stay open together.
		Session s = Menu().Run("tap MainMenu OnSettings SettingsDialog", "tap MainMenu OnGold GoldDialog", "tap MainMenu OnMoney MoneyDialog",
			"tap MainMenu OnCustomize CustomizeDialog");
		Assert.True(s.Active("SettingsDialog") && s.Active("GoldDialog") && s.Active("MoneyDialog") && s.Active("CustomizeDialog"));
		// Weapon change opens the weapon types list, and choosing Rifles replaces it with the
		// rifles dialog.
		s.Run("tap MainMenu OnDialogClose GoldDialog", "tap MainMenu OnWeaponChange");
		Assert.False(s.Active("GoldDialog"));
		Assert.True(s.Active("WeaponTypes"));
		s.Run("tap MainMenu weaponSelectionDialog RiflesDialog");
		Assert.False(s.Active("WeaponTypes"));
		Assert.True(s.Active("RiflesDialog"));
	}

	[Fact]
	public void ChoosingAWeaponShowsItAndFillsItsPanel()
	{
		// An unowned Deagle shows its 6000 cash price with gold locked and leaves Gun at 0.
		Session s = Menu().Run("tap MainMenu selectGun Deagle");
		Assert.True(s.Active("Deagle"));
		Assert.False(s.Active("G19"));
		Assert.Equal("6000", s.Text("GunCashPrice"));
		Assert.False(s.Get<Button>("GunGold").interactable);
		Assert.Equal(0, PlayerPrefs.GetInt("Gun"));
		// Once Deagle$ marks it owned, choosing it saves Gun 2 and offers the 15-gold step in
		// place of the cash one.
		PlayerPrefs.SetInt("Deagle$", 1);
		s.Run("tap MainMenu selectGun Deagle");
		Assert.Equal(2, PlayerPrefs.GetInt("Gun"));
		Assert.Equal("15", s.Text("GunGoldPrice"));
		Assert.True(s.Get<Button>("GunGold").interactable);
		Assert.False(s.Active("GunCash"));
		// With DeagleG also set, upgrades show, and damage level 4 reads Max with the button off
		// and the bar full.
		PlayerPrefs.SetInt("DeagleG", 1);
		PlayerPrefs.SetFloat("Deagleduplevel", 4);
		s.Run("tap MainMenu selectGun Deagle");
		Assert.True(s.Active("GunUpgrades"));
		Assert.Equal("Max", s.Text("GunDamagePrice"));
		Assert.False(s.Get<Button>("GunDamageUpgrade").interactable);
		Assert.Equal(1f, s.Get<Image>("GunDamageBar").fillAmount);
		Assert.Equal("400", s.Text("GunClipPrice"));
		s.Run("tap MainMenu selectRifle M4");
		Assert.Equal("M4", s.Text("RifleName"));
		Assert.Equal("12000", s.Text("RifleCashPrice"));
	}

	[Fact]
	public void BuyingTakesThePriceOnlyWhenThereIsEnough()
	{
		// 5000 cash buys the Beretta, leaving 2000; then 10 gold pays the gold step, leaving 0,
		// and upgrades open.
		Session s = Menu(("Cash", 5000), ("Gold", 10)).Run("tap MainMenu OnWeaponChange", "tap MainMenu weaponSelectionDialog GunsDialog",
			"tap MainMenu selectGun Beretta", "tap MainMenu gunCashPurchaseEvent");
		Assert.Equal(2000, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(1, PlayerPrefs.GetInt("Beretta$"));
		Assert.Equal(": 2000", s.Text("CashText"));
		Assert.Contains("sound: purchase", s.Log);
		s.Run("tap MainMenu gunGoldPurchaseEvent");
		Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
		Assert.True(s.Active("GunUpgrades"));
		// The MP5 purchase fails with the error sound and changes neither cash nor ownership.
		s.Run("tap MainMenu weaponSelectionDialog RiflesDialog", "tap MainMenu selectRifle MP5", "tap MainMenu rifleCashPurchaseEvent");
		Assert.Contains("sound: error", s.Log);
		Assert.Equal(2000, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(0, PlayerPrefs.GetInt("MP5$"));
	}

	[Fact]
	public void UpgradesCostMoreEachLevelUpToMax()
	{
		Session s = Menu(("Cash", 100000), ("AK47$", 1), ("AK47G", 1), ("G19G", 1))
			.Run("tap MainMenu OnWeaponChange", "tap MainMenu weaponSelectionDialog RiflesDialog");
		// Fire-rate upgrades cost 600 more at each level: 600, 1200, 1800 and 2400, 6000 in all,
		// after which the level is 4 and the button reads Max and is off.
		for (int i = 0; i < 4; i++) s.Run("tap MainMenu rifleFireRateUpdateEvent");
		Assert.Equal(100000 - 600 - 1200 - 1800 - 2400, PlayerPrefs.GetInt("Cash"));
		Assert.Equal("Max", s.Text("RifleFireRatePrice"));
		Assert.False(s.Get<Button>("RifleFireRateUpgrade").interactable);
		Assert.Equal(4f, PlayerPrefs.GetFloat("RifleFireRate"));
		// One step of each other rifle upgrade gives damage level 2, with the next step at 1000,
		// clip size 2 and reload time 0.25.
		s.Run("tap MainMenu rifleDemageRateUpdateEvent", "tap MainMenu rifleClipSizeUpdateEvent", "tap MainMenu rifleReloadTimeUpdateEvent");
		Assert.Equal("1000", s.Text("RifleDamagePrice"));
		Assert.Equal(2f, PlayerPrefs.GetFloat("RifleDemageAmmount"));
		Assert.Equal(2, PlayerPrefs.GetInt("RifleClipSize"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("RifleReloadTime"));
		// The same three steps for the gun give the same values, with the clip bar at a quarter.
		s.Run("tap MainMenu weaponSelectionDialog GunsDialog", "tap MainMenu gunClipSizeUpdateEvent", "tap MainMenu gunReloadTimeUpdateEvent", "tap MainMenu gunDemageRateUpdateEvent");
		Assert.Equal(2, PlayerPrefs.GetInt("GunClipSize"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("GunReloadTime"));
		Assert.Equal(2f, PlayerPrefs.GetFloat("GunDemageAmmount"));
		Assert.Equal(0.25f, s.Get<Image>("GunClipBar").fillAmount);
	}

	[Fact]
	public void CostumesAreBoughtWithEnoughCashAndSaved()
	{
		// Desert is the default costume and owned, so it has no buy button.
		Session s = Menu(("Cash", 6000)).Run("tap MainMenu OnCustomize CustomizeDialog");
		Assert.Equal("Desert", s.Text("CostumeName"));
		Assert.False(s.Active("BuyCostume"));
		// Costume 2 costs 10000, more than the 6000 held, so its buy button is off and a tap only
		// logs that.
		s.Run("tap MainMenu selectUniform 2");
		Assert.Equal("10000", s.Text("CostumePrice"));
		Assert.False(s.Get<Button>("BuyCostume").interactable);
		s.Run("tap MainMenu purchaseCostume");
		Assert.Contains("the button is off: purchaseCostume", s.Log);
		Assert.Equal((6000, 0), (PlayerPrefs.GetInt("Cash"), PlayerPrefs.GetInt("Costume#2")));
		// Costume 1 is affordable: buying it spends 5000 of 6000, saves Costume 1, hides the buy
		// button and dresses the model in Urban.
		s.Run("tap MainMenu selectUniform 1");
		Assert.True(s.Get<Button>("BuyCostume").interactable);
		s.Run("tap MainMenu purchaseCostume");
		Assert.Equal(1000, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(1, PlayerPrefs.GetInt("Costume"));
		Assert.False(s.Active("BuyCostume"));
		Assert.Equal("Urban", s.Get<SkinnedMeshRenderer>("Soldier").material.name);
		// Choosing costume 0, which is owned, saves it straight away.
		s.Run("tap MainMenu selectUniform 0");
		Assert.Equal(0, PlayerPrefs.GetInt("Costume"));
	}

	[Fact]
	public void RewardedAdsPayOnlyWhenWatchedToTheEnd()
	{
		// With no ad made ready nothing is paid. MakeReady sets the result of the next ad: a
		// finished gold ad pays 100 gold, skipped and failed cash ads pay nothing, and a finished
		// cash ad pays 10000.
		Session s = Menu().Run("tap MainMenu ShowAdForGold");
		Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
		Advertisement.MakeReady(ShowResult.Finished);
		s.Run("tap MainMenu ShowAdForGold");
		Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
		Advertisement.MakeReady(ShowResult.Skipped);
		s.Run("tap MainMenu ShowAdForCash");
		Advertisement.MakeReady(ShowResult.Failed);
		s.Run("tap MainMenu ShowAdForCash");
		Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
		Advertisement.MakeReady(ShowResult.Finished);
		s.Run("tap MainMenu ShowAdForCash");
		Assert.Equal(10000, PlayerPrefs.GetInt("Cash"));
	}

	[Fact]
	public void InAppGrantsAddToCurrencies()
	{
		// Each in-app grant adds its argument to the balance: 5 plus 250 shows 255.
		Session s = Menu(("Cash", 5)).Run("tap MainMenu OnInAppCashPuchase 250", "tap MainMenu OnInAppGoldPurchase 40");
		Assert.Equal(": 255", s.Text("CashText"));
		Assert.Equal(": 40", s.Text("GoldText"));
	}

	[Fact]
	public void MoreGamesOpenTheirAddresses()
	{
		// Each more-games tap logs the address it opens: the passed one for the first, and a fixed
		// store page for each of the other two.
		Session s = Menu().Run("tap MainMenu OnMoreGames https://example.com/games", "tap MainMenu moreGames1", "tap MainMenu moreGames2");
		Assert.Contains("open URL: https://example.com/games", s.Log);
		Assert.Contains("open URL: https://play.google.com/store/apps/details?id=com.example.moregames.first", s.Log);
		Assert.Contains("open URL: https://play.google.com/store/apps/details?id=com.example.moregames.second", s.Log);
	}

	[Fact]
	public void EscapeOpensTheQuitDialogOnceButNotWhileLoading()
	{
		// Two Escape presses open one quit dialog with one click sound; confirming sets the
		// engine's quit request.
		Session s = Menu().Run("key Escape", "key Escape");
		Assert.True(s.Active("QuitDialog"));
		Assert.Equal(1, s.Count("sound: click"));
		s.Run("tap MainMenu OnQuitNo");
		Assert.False(s.Active("QuitDialog"));
		s.Run("tap MainMenu OnQuitYes");
		Assert.True(Engine.QuitRequested);
		// While loading, after two play taps, Escape opens no quit dialog.
		s = Menu().Run("tap MainMenu OnPlayCampaign", "tap MainMenu OnPlayCampaign", "key Escape");
		Assert.False(s.Active("QuitDialog"));
	}

	[Fact]
	public void ShowcasesSpinAndFollowTheFinger()
	{
		// After a second of idle spin the G19 is at 9–12 degrees of yaw, and 60 drags of 30 units
		// each, about a frame apart, turn it 69–71 degrees further.
		Session s = Menu().Run("wait 1");
		float idle = s.Find("G19").transform.eulerAngles.y;
		Assert.InRange(idle, 9f, 12f);
		s.Run("down GunShowcase");
		for (int i = 0; i < 60; i++) s.Run("drag GunShowcase 30 0", "wait 0.0167");
		s.Run("up GunShowcase");
		Assert.InRange(s.Find("G19").transform.eulerAngles.y - idle, 69f, 71f);
		// The background's y scale is half the 1920-by-1080 aspect ratio: 0.5 × 1.778 ≈ 0.889.
		Assert.Equal(new Vector3(1, 0.5f * 1920 / 1080, 1), s.Find("Background").transform.localScale);
	}
}
