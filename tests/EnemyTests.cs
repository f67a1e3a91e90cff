/*
 * Drives the Gameplay scene with Session scripts of input commands and timed waits. It then checks
 * enemy behaviour and the match's end states against scene objects, the static targeting lists and
 * button state, PlayerPrefs, and the log of sounds, ads and audio snapshots. Each test seeds
 * PlayerPrefs before the scene opens, usually through GameplayTests.Play, and some assign a fresh
 * Session to s partway through to check a second setup from scratch. With GunDemageAmmount at 0,
 * shots alert the enemies while leaving them in the scene for later checks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	/// <summary>
	/// Opens the way GameplayTests does, so enemy tests start from the same point after the
	/// opening.
	/// </summary>
	static Session Play(params (string key, object value)[] prefs) => GameplayTests.Play(prefs);

	/// <summary>
	/// An enemy counts as shooting while its animator is in any of these three firing states; this
	/// catches a shot from Enemy2, whose line to the player is blocked.
	/// </summary>
	static bool Shooting(Session s, string enemy) => s.In(enemy, "Shoot") || s.In(enemy, "Burst") || s.In(enemy, "Single");

	[Fact]
	public void LockOnTurnsToTheNearestVisibleUnblockedEnemy()
	{
		// Waits only 2 seconds instead of Play's 4, and lock-on is expected to have happened
		// within that time.
		Session s = new Session().Open("Gameplay").Run("wait 2");
		GameObject near = s.Find("Enemy1"), behindCrate = s.Find("Enemy2");
		// Both enemies are in view, so both are listed as available; filtering then keeps only
		// Enemy1, because Enemy2 stands behind a crate.
		Assert.True(TargetingManager._localAvailableTargets.ContainsKey(near) && TargetingManager._localAvailableTargets.ContainsKey(behindCrate));
		Assert.Equal(new[] { near }, TargetingManager._filteredTargets.Keys.ToArray());
		Assert.Equal(1f, ButtonHandlerPressed._buttonState);
		// The camera holder must face child 6 of the enemy within 1 degree. The direction is
		// flattened to the horizontal plane, so a height difference between the camera and that
		// child does not count.
		Vector3 toTarget = near.transform.GetChild(6).position - s.Find("Main Camera").transform.position;
		Assert.InRange(Vector3.Angle(s.Find("Camera Holder").transform.forward, new Vector3(toTarget.x, 0, toTarget.z)), 0f, 1f);
		// Turning about half a turn away takes both enemies out of view, which empties both target
		// lists and returns the shared button state from 1 to 0.
		GameplayTests.TurnAround(s);
		Assert.Empty(TargetingManager._localAvailableTargets);
		Assert.Empty(TargetingManager._filteredTargets);
		Assert.Equal(0f, ButtonHandlerPressed._buttonState);
	}

	[Fact]
	public void TriggerOrHitAlertsEveryEnemyOnce()
	{
		// Walking forward without firing: the first alert must come from walking into Enemy1's
		// trigger, which happens with the player between 8.6 and 9 on z.
		Session s = Play().Run("axis Vertical 1");
		s.Until(() => s.Get<Animator>("Enemy1").GetBool(Hashes._alertHash), 10);
		Assert.InRange(s.Find("Player").transform.position.z, 8.6f, 9f);
		// One alert spreads to both enemies, and the sighting sound plays once; the assistance
		// call, which the shot case below does produce, stays silent.
		Assert.True(s.Get<Animator>("Enemy2").GetBool(Hashes._alertHash));
		Assert.Equal(1, s.Count("sound: enemy_sighted"));
		Assert.Equal(0, s.Count("sound: need_assistance"));
		// Second case: a shot that does no damage alerts both enemies within 0.3 seconds. An extra
		// second then shows that the sighting and assistance sounds each play once and do not
		// repeat.
		s = Play(("GunDemageAmmount", 0f)).Run("axis Fire1 1", "wait 0.3");
		Assert.True(s.Get<Animator>("Enemy1").GetBool(Hashes._alertHash) && s.Get<Animator>("Enemy2").GetBool(Hashes._alertHash));
		s.Run("wait 1");
		Assert.Equal(1, s.Count("sound: enemy_sighted"));
		Assert.Equal(1, s.Count("sound: need_assistance"));
	}

	[Fact]
	public void PatrolStopsWalksAndSprintsWhenAlerted()
	{
		Session s = Play();
		Transform walker = s.Find("Enemy2").transform;
		SWS.splineMove spline = walker.GetComponent<SWS.splineMove>();
		Assert.True(s.In("Enemy2", "Idle"));
		Assert.Equal(new Vector3(5, 0, 15), walker.position);
		// Enemy2 starts idle at (5, 0, 15), then walks its spline at speed 1.5; after one second
		// of walking it has moved about 1.5 on x, to 6.3–6.7.
		s.Until(() => s.In("Enemy2", "Walk"), 2).Run("wait 1");
		Assert.Equal(1.5f, spline.speed);
		Assert.InRange(walker.position.x, 6.3f, 6.7f);
		// A stop on the route must leave the position unchanged for a whole second.
		s.Until(() => s.In("Enemy2", "Idle"), 4);
		Vector3 stopped = walker.position;
		s.Run("wait 1");
		Assert.Equal(stopped, walker.position);
		// A shot while Enemy2 walks switches it to the alert sprint at speed 4; over 0.5 seconds
		// that is 2 units, hence the 1.8–2.1 range.
		s.Until(() => s.In("Enemy2", "Walk"), 2).Run("axis Fire1 1", "wait 0.3", "axis Fire1 0");
		Assert.True(s.In("Enemy2", "Alert Sprint"));
		Assert.Equal(4f, spline.speed);
		Vector3 sprinting = walker.position;
		s.Run("wait 0.5");
		Assert.InRange(Vector3.Distance(sprinting, walker.position), 1.8f, 2.1f);
		// Once the sprint ends in Alert, the enemy holds its position for at least 3 seconds.
		s.Until(() => s.In("Enemy2", "Alert"), 2);
		Vector3 holding = walker.position;
		s.Run("wait 3");
		Assert.Equal(holding, walker.position);
	}

	[Fact]
	public void AlertedEnemiesTurnAndShootOnlyWithAClearLine()
	{
		// A harmless shot alerts both enemies.
		Session s = Play(("GunDemageAmmount", 0f)).Run("axis Fire1 1", "wait 0.3", "axis Fire1 0");
		bool blockedShot = false;
		// Each frame's Enemy2 check is ORed into blockedShot, so even one frame of Enemy2 firing
		// is remembered after it leaves that state.
		s.Until(() => (blockedShot |= Shooting(s, "Enemy2")) || s.In("Enemy1", "Burst") || s.In("Enemy1", "Single"), 12);
		// Enemy1 must have turned to about 180 degrees of yaw before its first burst or single
		// shot.
		Assert.InRange(s.Find("Enemy1").transform.eulerAngles.y, 179f, 181f);
		// The shot sound is awaited separately, for up to a second, and either the burst or the
		// single sound counts.
		s.Until(() => s.Log.Contains("sound: burst") || s.Log.Contains("sound: single"), 1);
		Assert.True(s.Log.Contains("sound: burst") || s.Log.Contains("sound: single"));
		Assert.True(s.Find("ShootingLight").activeInHierarchy);
		Assert.True(s.Get<ParticleSystem>("MuzzleParticles").isPlaying);
		// Eight more seconds of watching Enemy2, still collecting into the same flag, must show no
		// shot from behind its cover, and Enemy2 must still be in Alert.
		s.Until(() => (blockedShot |= Shooting(s, "Enemy2")), 8);
		Assert.False(blockedShot);
		Assert.True(s.In("Enemy2", "Alert"));
	}

	[Fact]
	public void KilledEnemiesFallBleedAndCountTowardTheWin()
	{
		// Damage 2 with the trigger held kills Enemy1 within 5 seconds, after which Find no longer
		// returns it.
		Session s = Play(("GunDemageAmmount", 2f)).Run("axis Fire1 1");
		s.Until(() => s.Find("Enemy1") == null, 5);
		Assert.Null(s.Find("Enemy1"));
		// Carriage returns are stripped so that the check for a line reading 2 holds with either
		// line ending.
		Assert.Contains("2\n", s.Log.Replace("\r", ""));
		Assert.Equal("Enemies1/2", s.Text("Kill"));
		// The ragdoll is left without a parent and moving forward with z velocity above 1, and the
		// blood is projected just above the ground at the enemy's spot, (0, 0.01, 12).
		GameObject ragdoll = s.Find("Ragdoll");
		Assert.Null(ragdoll.transform.parent);
		Assert.True(ragdoll.GetComponent<Rigidbody>().velocity.z > 1);
		Assert.Equal(new Vector3(0, 0.01f, 12), s.Find("BloodProjector").transform.position);
		// One minimap blip remains, the one for Enemy2.
		Assert.Single(s.Find("Minimap").GetComponentsInChildren<Blip>());
		// A one-second turn brings Enemy2 into range. Once the count reads 2 of 2, the win dialog
		// is still hidden 1.5 seconds later and shown 0.6 seconds after that, so it opens between
		// 1.5 and 2.1 seconds after the last kill.
		s.Run("axis Horizontal 1", "wait 1", "axis Horizontal 0");
		s.Until(() => s.Text("Kill") == "Enemies2/2", 10).Run("wait 1.5");
		Assert.Equal("Enemies2/2", s.Text("Kill"));
		Assert.False(s.Active("WinDialog"));
		s.Run("wait 0.6");
		Assert.True(s.Active("WinDialog"));
	}

	[Fact]
	public void WinStopsTimeAndPaysTheReward()
	{
		// Worked reward: cash 100 plus the 700 reward makes 800, gold 3 plus 2 makes 5, and the
		// first win raises Unlock Levels to 2.
		Session s = Play(("Reward Cash", 700), ("Cash", 100), ("Gold", 3), ("GunDemageAmmount", 10f)).Run("axis Fire1 1");
		s.Until(() => s.Find("Enemy1") == null, 5).Run("axis Horizontal 1", "wait 1", "axis Horizontal 0");
		s.Until(() => s.Active("WinDialog"), 12);
		Assert.True(s.Active("Dialogs") && s.Active("WinDialog"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("audio snapshot: Paused", s.Log);
		// Exactly one ad is logged for the win.
		Assert.Equal(1, s.Count("ad requested"));
		Assert.Equal(": 700", s.Text("RewardCash"));
		Assert.Equal((800, 5, 2), (PlayerPrefs.GetInt("Cash"), PlayerPrefs.GetInt("Gold"), PlayerPrefs.GetInt("Unlock Levels")));
		// At level 3 with 5 levels already unlocked, two wins in a row must not lower the unlock
		// count or pay twice: Unlock Levels stays 5 and Gold only goes from 0 to 2.
		s = Play(("Level", 3), ("Unlock Levels", 5));
		s.Get<Gamemanager>("Managers").OnGameDecision(Gamemanager.GameDecision.Win);
		s.Get<Gamemanager>("Managers").OnGameDecision(Gamemanager.GameDecision.Win);
		Assert.Equal((5, 2), (PlayerPrefs.GetInt("Unlock Levels"), PlayerPrefs.GetInt("Gold")));
	}

	[Fact]
	public void LoseOffersARevivePaidInGold()
	{
		// Health 5 lets the alerted enemies kill the player quickly; with 5 gold the lose dialog
		// offers the revive options instead of game over.
		Session s = Play(("Player Health", 5f), ("Gold", 5), ("GunDemageAmmount", 0f)).Run("axis Fire1 1", "wait 0.1", "axis Fire1 0");
		s.Until(() => s.Active("LoseDialog"), 30);
		Assert.True(s.Active("SaveOptions"));
		Assert.False(s.Active("GameOverOptions"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, s.Count("ad requested: Heyzap"));
		// Reviving spends all 5 gold, refills the health bar to full scale and resumes time.
		s.Run("tap Managers OnSaveYes");
		Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
		Assert.Equal(1f, s.Find("HealthBar").transform.localScale.x);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(s.Active("Dialogs") || s.Active("LoseDialog"));
		// With the gold spent, the second death shows the game-over options.
		s.Until(() => s.Active("LoseDialog"), 30);
		Assert.True(s.Active("GameOverOptions"));
		// Declining the revive with 9 gold switches to game over; 4 gold never shows the revive at
		// all, so the revive needs at least 5 gold.
		s = Play(("Gold", 9));
		s.Get<Gamemanager>("Managers").OnGameDecision(Gamemanager.GameDecision.Lose);
		s.Run("tap Managers OnSaveNo");
		Assert.False(s.Active("SaveOptions"));
		Assert.True(s.Active("GameOverOptions"));
		s = Play(("Gold", 4));
		s.Get<Gamemanager>("Managers").OnGameDecision(Gamemanager.GameDecision.Lose);
		Assert.False(s.Active("SaveOptions"));
		Assert.True(s.Active("GameOverOptions"));
	}

	[Fact]
	public void PauseStopsTimeWithOneAdUntilResumed()
	{
		// The second pause tap, made while already paused, logs no extra ad; after resuming,
		// pausing again logs a second one.
		Session s = Play().Run("tap Managers OnPause", "tap Managers OnPause");
		Assert.True(s.Active("PauseDialog"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, s.Count("ad requested: StartApp"));
		s.Run("tap Managers OnResume");
		Assert.False(s.Active("Dialogs"));
		Assert.Equal(1f, Time.timeScale);
		s.Run("tap Managers OnPause");
		Assert.Equal(2, s.Count("ad requested: StartApp"));
	}

	[Fact]
	public void EscapeOpensTheQuitDialogOnce()
	{
		// Two Escape presses open one quit dialog with one click sound and stop time.
		Session s = Play().Run("key Escape", "key Escape");
		Assert.True(s.Active("QuitDialog"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, s.Count("sound: click"));
		s.Run("tap Managers OnQuitNo");
		Assert.False(s.Active("QuitDialog"));
		Assert.Equal(1f, Time.timeScale);
		// Quitting goes through the Splash scene and reaches Main Menu after about 3.1 more
		// seconds.
		s.Run("key Escape", "tap Managers OnQuitYes", "wait 0.02");
		Assert.Equal("Splash", Engine.SceneName);
		s.Run("wait 3.1");
		Assert.Equal("Main Menu", Engine.SceneName);
		// Backing out of the quit dialog during the lose dialog must leave the lose dialog up and
		// time stopped, not resume play.
		s = Play();
		s.Get<Gamemanager>("Managers").OnGameDecision(Gamemanager.GameDecision.Lose);
		s.Run("key Escape", "tap Managers OnQuitNo");
		Assert.True(s.Active("Dialogs") && s.Active("LoseDialog"));
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void NextMainMenuAndRestartChangeScenes()
	{
		// OnNext after a win at level 3 saves level 4 and loads Main Menu. The short waits give
		// each scene change time to happen.
		Session s = Play(("Level", 3));
		s.Get<Gamemanager>("Managers").OnGameDecision(Gamemanager.GameDecision.Win);
		s.Run("tap Managers OnNext", "wait 0.02");
		Assert.Equal(4, PlayerPrefs.GetInt("Level"));
		Assert.Equal("Main Menu", Engine.SceneName);
		// OnMainMenu from the pause dialog loads Splash and restores timeScale to 1, and OnRestart
		// reloads Gameplay with the level 1 prefab when no level is saved.
		s = Play().Run("tap Managers OnPause", "tap Managers OnMainMenu", "wait 0.02");
		Assert.Equal("Splash", Engine.SceneName);
		Assert.Equal(1f, Time.timeScale);
		s = Play().Run("tap Managers OnRestart", "wait 0.02");
		Assert.Equal("Gameplay", Engine.SceneName);
		Assert.NotNull(s.Find("Level 1(Clone)"));
	}
}
