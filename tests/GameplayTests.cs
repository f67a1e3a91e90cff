/*
 * Checks the player side of the Gameplay scene by scripting input through Session and reading
 * scene objects, components, PlayerPrefs and the log. This covers level and costume setup,
 * weapons, movement, camera, aiming, shooting, reloading, vaulting, footsteps, minimap, damage and
 * short-lived effects. Play and TurnAround are shared with EnemyTests: Play seeds PlayerPrefs
 * before opening the scene and then runs 4 seconds, past the 0.3 timeScale of the opening, and
 * TurnAround takes the enemies out of view so a test can act without them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests
{
	/// <summary>The Gameplay scene, past its opening slow motion.</summary>
	public static Session Play(params (string key, object value)[] prefs) => new Session().Prefs(prefs).Open("Gameplay").Run("wait 4");

	/// <summary>A swipe on the swipe area that turns the camera about half a turn, away from the enemies.</summary>
	public static Session TurnAround(Session s) => s.Run("down SwipeArea", "drag SwipeArea 60 0", "wait 1.1", "up SwipeArea", "wait 0.5");

	[Fact]
	public void LevelIsSetUpFromTheSavedLevelAndCostume()
	{
		// Level 20 and costume 2 take effect as the scene opens: the matching level prefab is
		// spawned, the minimap zoom is 8 and the body gets the Jungle material.
		Session s = new Session().Prefs(("Level", 20), ("Costume", 2)).Open("Gameplay");
		Assert.NotNull(s.Find("Level 20(Clone)"));
		Assert.Equal(new Vector3(0, 0, -1), s.Find("Player").transform.position);
		Assert.Equal(8f, s.Get<Minimap>("Minimap")._zoomLevel);
		Assert.Equal("Jungle", s.Get<SkinnedMeshRenderer>("BodyCollider").material.name);
		Assert.False(s.Active("NextButton"));
		// Without Play's wait, the opening runs at timeScale 0.3 under the Gameplay snapshot; 4
		// seconds later normal time and the Normal snapshot return, the dummy camera is gone and
		// the cursor is hidden.
		Assert.Equal(0.3f, Time.timeScale);
		Assert.Contains("audio snapshot: Gameplay", s.Log);
		s.Run("wait 4");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(s.Find("DummyCamera"));
		Assert.Contains("audio snapshot: Normal", s.Log);
		Assert.False(Cursor.visible);
		// The next button shows on level 19 but stays hidden on level 20.
		Assert.True(new Session().Prefs(("Level", 19)).Open("Gameplay").Active("NextButton"));
	}

	[Fact]
	public void SavedWeaponsAreArmedAndSwitched()
	{
		// Gun 2 arms the Deagle and Rifle 5 selects weapon index 5. Reload time 0.5 gives a reload
		// animation speed of 1.5, and the gun damage of 3 is also saved as the enemy bullet
		// damage.
		Session s = Play(("Gun", 2), ("GunClipSize", 4), ("GunReloadTime", 0.5f), ("GunDemageAmmount", 3f), ("Rifle", 5));
		HandleShooting shooting = s.Get<HandleShooting>("Player");
		Assert.True(s.Active("Deagle") && s.Active("Deagle IK"));
		Assert.False(s.Active("G19"));
		Assert.Equal(16, shooting._magzineCount);
		Assert.Equal(0.25f, shooting._fireRate);
		Assert.Equal(1.5f, s.Get<Animator>("Player").GetFloat(Animator.StringToHash("Reload Speed")));
		Assert.Equal(3f, PlayerPrefs.GetFloat("Enemy Bullet Demage"));
		Assert.Same(s.Find("Deagle IK").transform.GetChild(0), s.Get<IKHandler>("Player")._rightHandIKTarget);
		Assert.True(s.Get<Button>("NextWeapon").interactable);
		Assert.False(s.Get<Button>("PreviousWeapon").interactable);
		Assert.Same(s.Get<Animator>("Deagle IK"), shooting._animator);
		// An Animator is added to the AK47 and stored as that weapon's model animator, so the test
		// can see the switch hand it to shooting.
		Animator rifleAnimator = s.Get<WeaponManager>("Player")._weapons[5]._modelAnimator = s.Find("AK47").AddComponent<Animator>();
		// Switching forward sets shooting, the HUD image, the reload clip in effect slot 1 and the
		// IK targets for the AK47, and leaves no next weapon to switch to.
		s.Run("tap Managers OnNextWeapon");
		Assert.Same(rifleAnimator, shooting._animator);
		Assert.True(s.Active("AK47"));
		Assert.False(s.Active("Deagle"));
		Assert.Equal(31, shooting._magzineCount);
		Assert.Equal(0.4f, shooting._fireRate, 4);
		Assert.Equal("Rifle", s.Get<Image>("WeaponImage").sprite.name);
		Assert.Equal("AK47_reload", s.Get<CharacterAudioManager>("Player")._effectList[1]._clip.name);
		Assert.Same(s.Find("AK47 IK").transform.GetChild(3), s.Get<IKHandler>("Player")._overriderLookTarget);
		Assert.False(s.Get<Button>("NextWeapon").interactable);
		s.Run("tap Managers OnPreviousWeapon");
		Assert.True(s.Active("Deagle"));
		Assert.True(s.Get<Button>("NextWeapon").interactable);
		// With default PlayerPrefs, neither switch button is interactable.
		s = new Session().Open("Gameplay");
		Assert.False(s.Get<Button>("NextWeapon").interactable || s.Get<Button>("PreviousWeapon").interactable);
	}

	[Fact]
	public void JoystickMovesThePlayerRelativeToTheCamera()
	{
		// One second of aimed walking reaches speed 1.2–1.5 along +z, with collider friction 0 and
		// drag 4 while moving; standing still brings friction back to 1.
		Session s = Play().Run("axis Vertical 1", "wait 1");
		GameObject player = s.Find("Player");
		Rigidbody body = player.GetComponent<Rigidbody>();
		Assert.InRange(body.velocity.magnitude, 1.2f, 1.5f);
		Assert.True(body.velocity.z > 0);
		Assert.Equal(0f, player.GetComponent<Collider>().material.dynamicFriction);
		Assert.Equal(4f, body.drag);
		TurnAround(s.Run("axis Vertical 0", "wait 0.5"));
		Assert.Equal(1f, player.GetComponent<Collider>().material.dynamicFriction);
		// After the turn has dropped aiming, walking reaches 3.4–3.8, and holding Fire3 as well
		// slows it to 1.7–2.
		s.Run("axis Vertical 1", "wait 1");
		Assert.InRange(body.velocity.magnitude, 3.4f, 3.8f);
		s.Run("axis Fire3 1", "wait 1");
		Assert.InRange(body.velocity.magnitude, 1.7f, 2f);
		s.Run("axis Fire3 0");
		// The player faces the camera arm's horizontal forward within 10 degrees.
		Vector3 cameraForward = s.Find("CameraArm").transform.forward;
		Assert.InRange(Vector3.Angle(player.transform.forward, new Vector3(cameraForward.x, 0, cameraForward.z)), 0f, 10f);
		// Lifting the player 3 units clears the ground check within 0.1 seconds, and drag drops to
		// 0 while airborne.
		player.transform.position += new Vector3(0, 3, 0);
		s.Run("wait 0.1");
		Assert.False(s.Get<StateManager>("Player")._onGround);
		Assert.Equal(0f, body.drag);
	}

	[Fact]
	public void CameraFollowsTurnsZoomsAndPullsInBeforeWalls()
	{
		// At rest the field of view is about 40; firing widens it to 44–45.5 and moves the camera
		// from its rest offset.
		Session s = Play();
		Camera camera = s.Get<Camera>("Main Camera");
		Assert.InRange(camera.fieldOfView, 39.5f, 40.5f);
		Vector3 rest = s.Find("Main Camera").transform.localPosition;
		s.Run("axis Fire1 1", "wait 0.5");
		Assert.InRange(camera.fieldOfView, 44f, 45.5f);
		Assert.NotEqual(rest, s.Find("Main Camera").transform.localPosition);
		// Backing up for 5.6 seconds pulls the arm in to between -1 and 0 on z, while the holder
		// stays within 0.3 of the player.
		s.Run("axis Fire1 0", "axis Vertical -1", "wait 5.6");
		Assert.InRange(s.Find("CameraArm").transform.localPosition.z, -1f, 0f);
		Assert.InRange(Vector3.Distance(s.Find("Camera Holder").transform.position, s.Find("Player").transform.position), 0, 0.3f);
		TurnAround(s.Run("axis Vertical 0"));
		Assert.InRange(s.Find("Camera Holder").transform.eulerAngles.y, 150f, 250f);
		Assert.InRange(camera.fieldOfView, 55f, 60.5f);
		// A 100-unit downward drag ends at 35 degrees of pivot pitch, checked to 2 decimal places.
		s.Run("down SwipeArea", "drag SwipeArea 0 -100", "wait 1", "up SwipeArea");
		Assert.Equal(35f, s.Find("Pivot").transform.localEulerAngles.x, 2);
	}

	[Fact]
	public void AimingFollowsTheTargetsOnGround()
	{
		// At the start the player is aiming at the enemies: the crosshair alpha is 0.75–0.8, look
		// and right-hand IK weights are near 1, and the weapon holder sits on the right shoulder.
		Session s = Play();
		StateManager state = s.Get<StateManager>("Player");
		Assert.True(state._aiming);
		Assert.InRange(s.Get<GUITexture>("CrossHair").color.a, 0.75f, 0.8f);
		Assert.Contains("sound: aim_in", s.Log);
		Assert.InRange(s.Get<IKHandler>("Player")._lookWeight, 0.95f, 1f);
		Assert.InRange(s.Get<Animator>("Player").GetIKPositionWeight(AvatarIKGoal.RightHand), 0.95f, 1f);
		Assert.Equal(s.Find("RightShoulder").transform.position, s.Find("WeaponHolder").transform.position);
		// With no target in view, aiming turns off, the aim-out sound plays, and the crosshair and
		// look weight fade to near 0.
		TurnAround(s).Run("wait 1");
		Assert.False(state._aiming);
		Assert.Contains("sound: aim_out", s.Log);
		Assert.InRange(s.Get<GUITexture>("CrossHair").color.a, 0f, 0.05f);
		Assert.InRange(s.Get<IKHandler>("Player")._lookWeight, 0f, 0.05f);
		// The aim button turns aiming back on within one short wait, even with no target.
		s.Run("tap AimButton pressButton", "wait 0.02");
		Assert.True(state._aiming);
		s = Play();
		// Leaving the ground turns aiming off.
		s.Find("Player").transform.position += new Vector3(0, 3, 0);
		s.Run("wait 0.1");
		Assert.False(s.Get<StateManager>("Player")._aiming);
	}

	[Fact]
	public void ShotsFlyFromTheMagazineAndHitByRay()
	{
		Session s = TurnAround(Play());
		// Behind the wall, its alert trigger reaching out in front of it: the shot passes the trigger and hits the wall.
		s.Find("Enemy1").transform.position = new Vector3(0, 0, -10);
		// A short walk, then firing with the aim button: exactly one shot, a ricochet off the wall
		// and no flesh hit.
		s.Run("axis Vertical 1", "wait 0.3", "axis Vertical 0", "axis Fire1 1", "tap AimButton pressButton", "wait 0.5");
		Assert.Equal(1, s.Count("sound: G19_shot"));
		Assert.Contains("sound: ricochet", s.Log);
		Assert.DoesNotContain("sound: flesh", s.Log);
		// A second later, every pooled bullet and impact effect is flagged available again.
		s.Run("wait 1");
		Assert.DoesNotContain(s.Find("Pool").GetComponentsInChildren<Bullet>(), b => !b._availabilityStatus);
		Assert.DoesNotContain(s.Find("Pool").GetComponentsInChildren<FX_Impact>(), fx => !fx._availabilityStatus);
		// Holding fire for 0.9 seconds fires 4 shots and takes the magazine from 13 to 9, with a
		// flesh hit and an assistance call.
		s = Play(("GunDemageAmmount", 0f)).Run("axis Fire1 1", "wait 0.9", "axis Fire1 0");
		HandleShooting shooting = s.Get<HandleShooting>("Player");
		Assert.Equal(4, s.Count("sound: G19_shot"));
		Assert.Equal(13 - 4, shooting._currentBullets);
		Assert.True(shooting._muzzle.isPlaying);
		Assert.Contains("sound: flesh", s.Log);
		Assert.Contains("sound: need_assistance", s.Log);
	}

	[Fact]
	public void EmptyMagazineClicksThenReloads()
	{
		// With clip size 0 and reload time 0, 12 shots empty the magazine, and the empty click
		// comes before any reload sound.
		Session s = Play(("GunDemageAmmount", 0f), ("GunClipSize", 0), ("GunReloadTime", 0f)).Run("axis Fire1 1");
		HandleShooting shooting = s.Get<HandleShooting>("Player");
		s.Until(() => s.Log.Contains("empty_Gun"), 4);
		Assert.Equal(12, s.Count("sound: G19_shot"));
		Assert.Equal(0, shooting._currentBullets);
		Assert.DoesNotContain("sound: G19_reload", s.Log);
		// The reload starts within 0.3 seconds and sets the count back to 12 as it begins.
		s.Run("wait 0.3");
		Assert.Contains("sound: G19_reload", s.Log);
		Assert.True(s.In("Player", "Reload"));
		Assert.True(s.Get<StateManager>("Player")._reloading);
		Assert.Equal(12, shooting._currentBullets);
		// No shot is fired for the next 1.5 seconds of the reload; shooting resumes once the
		// player is back in locomotion.
		s.Run("wait 1.5");
		Assert.Equal(12, s.Count("sound: G19_shot"));
		s.Run("wait 0.5");
		Assert.True(s.In("Player", "Locomotion Normal"));
		Assert.False(s.Get<StateManager>("Player")._reloading);
		Assert.True(s.Count("sound: G19_shot") > 12);
	}

	[Fact]
	public void FacingAHurdleInRangeVaultsOverIt()
	{
		// Walking toward the hurdle after the turn starts the vault with the player between -3.6
		// and -2.3 on z.
		Session s = TurnAround(Play()).Run("axis Vertical 1");
		s.Until(() => s.In("Player", "Vault"), 4);
		Assert.True(s.In("Player", "Vault"));
		Assert.InRange(s.Find("Player").transform.position.z, -3.6f, -2.3f);
		// A short wait later, the left hand is matched to height 0.65 at z -3.85, over 0.2 to 0.6
		// of the clip's normalized time.
		s.Run("wait 0.1");
		var (position, target, start, end) = s.Get<Animator>("Player").matchedTarget.Value;
		Assert.Equal(AvatarTarget.LeftHand, target);
		Assert.Equal(0.65f, position.y, 3);
		Assert.Equal(-3.85f, position.z, 3);
		Assert.Equal((0.2f, 0.6f), (start, end));
		s.Run("wait 1.2");
		Assert.True(s.In("Player", "Locomotion Normal"));
	}

	[Fact]
	public void FootstepsFollowMovement()
	{
		// 1.2 seconds of aimed walking gives 2 step sounds and run foley at volume 0.
		Session s = Play().Run("axis Vertical 1", "wait 1.2");
		CharacterAudioManager audio = s.Get<CharacterAudioManager>("Player");
		Assert.Equal(2, s.Count("sound: step"));
		Assert.Equal(0f, audio._runFoley.volume, 2);
		// Walking unaimed for the same 1.2 seconds gives 3 or 4 more steps and run foley at 0.8,
		// which the show command's log must report for RunFoley.
		TurnAround(s.Run("axis Vertical 0")).Run("axis Vertical 1", "wait 1.2");
		Assert.Equal(0.8f, audio._runFoley.volume, 2);
		Assert.Matches(@"RunFoley \(.*\), rotation .*, playing run_foley 0\.80\n", s.Run("show").Log.Replace("\r", ""));
		int steps = s.Count("sound: step");
		Assert.InRange(steps - 2, 3, 4);
		// Once walking stops, no more steps are logged and the footstep source is silent.
		s.Run("axis Vertical 0", "wait 1");
		Assert.Equal(steps, s.Count("sound: step"));
		Assert.False(audio._footStep1.isPlaying);
	}

	[Fact]
	public void BlipsSitOnTheMinimapClampedToItsRect()
	{
		// On level 20, before any wait, there are two blips at y 100, with Enemy1 near x 0 and
		// Enemy2 at 35–45.
		Session s = new Session().Prefs(("Level", 20)).Open("Gameplay");
		Blip[] blips = s.Find("Minimap").GetComponentsInChildren<Blip>();
		Assert.Equal(2, blips.Length);
		Vector3 nearest = blips.First(b => b._target.name == "Enemy1").transform.localPosition, other = blips.First(b => b._target.name == "Enemy2").transform.localPosition;
		Assert.InRange(nearest.x, -3f, 3f);
		Assert.Equal(100f, nearest.y);
		Assert.InRange(other.x, 35f, 45f);
		Assert.Equal(100f, other.y);
		// In the default level after Play, the Enemy1 blip sits at y 47–48.1.
		s = Play();
		Assert.InRange(s.Find("Minimap").GetComponentsInChildren<Blip>().First(b => b._target.name == "Enemy1").transform.localPosition.y, 47f, 48.1f);
	}

	[Fact]
	public void HitsRedTheScreenShrinkTheBarAndLoseOnce()
	{
		// With health 15 and enemy bullet damage 5, the first hit scales the bar to 10/15, about
		// 0.667, and tints the damage overlay to alpha 0.15–0.2.
		Session s = Play(("Player Health", 15f), ("Bullet Demage", 5f), ("GunDemageAmmount", 0f)).Run("axis Fire1 1", "wait 0.1", "axis Fire1 0");
		Transform bar = s.Find("HealthBar").transform;
		s.Until(() => bar.localScale.x < 1, 20);
		Assert.Equal(10f / 15, bar.localScale.x, 3);
		float red = s.Get<RawImage>("DamageSprite").color.a;
		Assert.InRange(red, 0.15f, 0.2f);
		Assert.Contains("sound: flesh", s.Log);
		// Three hits of 5 empty the 15 health: the bar reaches 0, the death flag is set, and one
		// ad is logged even a second later.
		s.Until(() => s.Active("LoseDialog"), 30);
		Assert.True(s.Active("LoseDialog"));
		Assert.Equal(0f, bar.localScale.x);
		Assert.True(PlayerHealth._playerDeath);
		s.Run("wait 1");
		Assert.Equal(1, s.Count("ad requested"));
	}

	[Fact]
	public void EffectHelpersReenableTurnAndDestroy()
	{
		// The Fire object keeps turning over 3 seconds.
		Session s = Play(("GunDemageAmmount", 10f));
		Transform fire = s.Find("Fire").transform;
		Quaternion turned = fire.rotation;
		s.Run("wait 3");
		Assert.NotEqual(turned.eulerAngles, fire.rotation.eulerAngles);
		// A lethal shot leaves an active blood projector with no parent. It still exists 5.1
		// seconds after fire was pressed and is destroyed by 5.4 seconds; the == comparison reads
		// a destroyed object as null.
		s.Run("axis Fire1 1", "wait 0.1", "axis Fire1 0", "wait 0.2");
		GameObject blood = s.Find("BloodProjector");
		Assert.True(blood.activeInHierarchy);
		Assert.Null(blood.transform.parent);
		s.Run("wait 4.8");
		Assert.False(blood == null);
		s.Run("wait 0.3");
		Assert.True(blood == null);
	}
}
