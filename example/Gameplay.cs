// The example host's Gameplay scene: the player, the camera rig, the managers, the pool, the HUD and one
// level prefab per level, each with its enemies under their Central Mind.
using System;
using System.Linq;
using System.Reflection;
using SWS;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
	public const int PlayerLayer = 8;

	static void BuildGameplay()
	{
		Transform hud = Obj("HUD").transform;
		Add<Text>("Kill", hud).gameObject.tag = "Kill";
		RawImage damage = Add<RawImage>("DamageSprite", hud);
		damage.color = new Color(1, 0, 0, 0);
		damage.gameObject.tag = "Demage Sprite";
		Obj("HealthBar", hud).tag = "Health Bar";
		GUITexture crossHair = Add<GUITexture>("CrossHair", hud);
		crossHair.color = new Color(1, 1, 1, 0);
		crossHair.gameObject.tag = "Cross Hair";
		GameObject minimap = Obj("Minimap", hud);
		minimap.tag = "Minimap";
		minimap.AddComponent<RectTransform>().rect = new Rect(-100, -100, 200, 200);
		Minimap map = minimap.AddComponent<Minimap>();
		Set(Add<SwipeManager>("SwipeArea", hud), ("_horizontalAxis", "Horizontal"), ("_verticalAxis", "Vertical"), ("_senstivity", 0.1f));
		Add<ButtonHandlerPressed>("AimButton", hud);

		GameObject player = BuildPlayer();
		map._target = player.transform;

		// The camera rig: the holder turns the yaw, the pivot the tilt, the arm sets the distance.
		GameObject holder = Obj("Camera Holder");
		holder.tag = "Camera Holder";
		Transform pivot = Obj("Pivot", holder.transform).transform;
		pivot.localPosition = new Vector3(0.7f, 1.6f, 0);
		Transform arm = Obj("CameraArm", pivot).transform;
		arm.localPosition = new Vector3(0, 0, -2);
		GameObject camera = Obj("Main Camera", arm);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Set(camera.AddComponent<ShakeCamera>(), ("_positionShakeRange", new Vector3(0.02f, 0.02f, 0.02f)));
		Set(holder.AddComponent<CameraFollow>(), ("_playerTag", "Player"), ("_mainCameraTag", "MainCamera"), ("_cameraTurnSpeed", 0.5f),
			("_cameraFollowSpeed", 10f), ("_turnSmoothing", 0.1f), ("_minXRotation", -35f), ("_manXRotation", 35f),
			("_lookAtEnemy", true), ("_smoothTargetRotation", 5f));
		Set(holder.AddComponent<TargetingManager>(), ("_viewPortPointXMin", 0.3f), ("_viewPortPointXMax", 0.7f),
			("_viewPortPointYMin", 0.3f), ("_viewPortPointYMax", 0.7f));

		GameObject managers = Obj("Managers");
		managers.tag = "Managers";
		managers.AddComponent<Hashes>();
		managers.AddComponent<MouseLock>();
		Transform dialogs = Obj("Dialogs", hud, false).transform;
		Transform win = Obj("WinDialog", dialogs, false).transform, lose = Obj("LoseDialog", dialogs, false).transform;
		GameObject saveOptions = Obj("SaveOptions", lose, false);
		Carry(Add<Button>("SaveYes", saveOptions.transform), "Managers", "OnSaveYes");
		Carry(Add<Button>("SaveNo", saveOptions.transform), "Managers", "OnSaveNo");
		Type levelProperties = typeof(Gamemanager).GetNestedType("LevelProperties", BindingFlags.NonPublic);
		Array properties = Array.CreateInstance(levelProperties, 20);
		for (int i = 0; i < 20; i++)
			properties.SetValue(Set(Activator.CreateInstance(levelProperties, true), ("_playerPosition", new Vector3(0, 0, -(i % 2))), ("_minimapZoomLevel", 4f + i / 4)), i);
		Set(managers.AddComponent<Gamemanager>(), ("_dialogs", dialogs.gameObject), ("_winDialog", win.gameObject), ("_loseDialog", lose.gameObject),
			("_pauseDialog", Obj("PauseDialog", dialogs, false)), ("_quitDialog", Obj("QuitDialog", dialogs, false)),
			("_nextButton", Carry(Add<Button>("NextButton", win), "Managers", "OnNext").gameObject), ("_winRewardCash", Add<Text>("RewardCash", win)),
			("_saveActionOptions", saveOptions), ("_gameOverOptions", Obj("GameOverOptions", lose, false)),
			("_buttonClick", Art<AudioClip>("click")), ("_goldPurchaseSound", Art<AudioClip>("gold")),
			("_gameplay", Art<AudioMixerSnapshot>("Gameplay")), ("_pausedState", Art<AudioMixerSnapshot>("Paused")),
			("_localMaterials", Costumes.Select(Art<Material>).ToArray()),
			("_levels", Enumerable.Range(1, 20).Select(Level).ToArray()), ("_localLevelProperties", properties));
		Set(managers.AddComponent<GunChangeManager>(), ("_nextButton", Carry(Add<Button>("NextWeapon", hud), "Managers", "OnNextWeapon")),
			("_previousButton", Carry(Add<Button>("PreviousWeapon", hud), "Managers", "OnPreviousWeapon")),
			("_localWeaponImages", Add<Image>("WeaponImage", hud)), ("_pistolSprite", Art<Sprite>("Pistol")), ("_rifleSprite", Art<Sprite>("Rifle")));

		GameObject pool = Obj("Pool");
		pool.tag = "Pool";
		GameObject bullet = Obj("Bullet");
		Set(bullet.AddComponent<Bullet>(), ("_bulletLifeTime", 2f), ("_bulletSpeed", 60f), ("_bulletImpactForce", 1f), ("_collisionMasking", (LayerMask)(-1)));
		Set(pool.AddComponent<Pool>(), ("_bulletPrefab", Engine.Prefab(bullet)), ("_bulletImpactPrefab", Impact("Spark", "ricochet")),
			("_bloodPrefab", Impact("BloodSplash", "flesh")), ("_bulletsInstances", 20), ("_impactInstances", 5), ("_bloodInstances", 5));

		// After the managers, so its slow motion outlasts Gamemanager's reset of time.
		Set(Add<DummyCamera>("DummyCamera"), ("_dActivationTime", 1f), ("_slowTime", 0.3f),
			("_slowMotion", Art<AudioMixerSnapshot>("SlowMotion")), ("_normal", Art<AudioMixerSnapshot>("Normal")));
	}

	static GameObject Impact(string name, string clip)
	{
		GameObject fx = Obj(name);
		fx.AddComponent<AudioSource>();
		fx.AddComponent<ParticleSystem>();
		Set(fx.AddComponent<FX_Impact>(), ("_lifeInterval", 1f), ("_localClip", new[] { Art<AudioClip>(clip + "1"), Art<AudioClip>(clip + "2") }));
		return Engine.Prefab(fx);
	}

	static GameObject Child(string name, Transform parent, Vector3 position, string tag = "Untagged", bool active = true)
	{
		GameObject g = Obj(name, parent, active);
		g.transform.localPosition = position;
		g.tag = tag;
		g.layer = parent == null ? 0 : parent.gameObject.layer;
		return g;
	}

	static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger = false)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static AudioSource Source(string name, Transform parent) => Child(name, parent, Vector3.zero).AddComponent<AudioSource>();

	static GameObject BuildPlayer()
	{
		GameObject player = Obj("Player");
		player.tag = "Player";
		player.layer = PlayerLayer;
		Transform p = player.transform;
		Box(player, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
		player.AddComponent<Rigidbody>();
		Box(Child("BodyCollider", p, Vector3.zero, "BodyCollider"), new Vector3(0, 0.9f, 0), new Vector3(0.4f, 1.6f, 0.4f))
			.gameObject.AddComponent<SkinnedMeshRenderer>();
		Child("RightShoulder", p, new Vector3(0.25f, 1.45f, 0));
		Child("Hit Filter", p, new Vector3(0, 1.2f, 0), "Hit Filter");
		foreach (Vector3 miss in new[] { new Vector3(1.5f, 1.2f, 0), new Vector3(-1.5f, 1.2f, 0), new Vector3(0, 2.4f, 0), new Vector3(1, 0.3f, 1) })
			Child("Hit Location", p, miss, "Hit Locations");

		RuntimeAnimatorController controller = new RuntimeAnimatorController()
			.AddState("Locomotion Normal")
			.AddState("Vault", 1.2f, "Locomotion Normal", null)
			.AddState("Reload", 2f, "Locomotion Normal", "Reload Speed", new CloseReload_AnimBehaviour())
			.AddTransition("Locomotion Normal", "Vault", "Vault")
			.AddTransition("Locomotion Normal", "Reload", "Reload");
		player.AddComponent<Animator>().runtimeAnimatorController = controller;

		player.AddComponent<StateManager>();
		Set(player.AddComponent<InputHandler>(), ("_cameraAimingZ", -1.2f), ("_aimingFOV", 40f), ("_normalFOV", 60f));
		Set(player.AddComponent<PlayerMovement>(), ("_runSpeed", 16f), ("_walkSpeed", 8f), ("_aimSpeed", 6f), ("_speedMultiplier", 1f),
			("_rotateSpeed", 10f), ("_turnSpeed", 5f));
		Set(player.AddComponent<HandleAnimation>(), ("_vaultEndTime", 0.6f), ("_vaultStartTime", 0.2f), ("_valutXOffset", 0.5f),
			("_vaultDistance", 2f), ("_hurdleLittleOffet", 0.05f), ("_vaultingMinRange", 0.3f), ("_vaultingMaxRange", 1.5f), ("_enableVault", true));
		Set(player.AddComponent<HandleShooting>(), ("_crossHairMinTrans", 0f), ("_crossHairMaxTrans", 0.8f), ("_crossHairFadeIn", 5f),
			("_crossHairFadeOut", 5f), ("_aiminSound", Art<AudioClip>("aim_in")), ("_aimoutSound", Art<AudioClip>("aim_out")));

		Transform weaponHolder = Child("WeaponHolder", p, new Vector3(0.25f, 1.45f, 0)).transform;
		WeaponManager weapons = player.AddComponent<WeaponManager>();
		Set(weapons, ("_localWeaponChangeSound", Art<AudioClip>("weapon_change")));
		for (int i = 0; i < Weapons.Length; i++)
		{
			Transform model = Child(Weapons[i], weaponHolder, new Vector3(0, 0, 0.3f)).transform;
			GameObject muzzle = Child("Muzzle", model, new Vector3(0, 0, 0.4f));
			muzzle.AddComponent<ParticleSystem>();
			muzzle.AddComponent<FPSRandomRotateAngle>();
			Transform ik = Child(Weapons[i] + " IK", weaponHolder, Vector3.zero).transform;
			ik.gameObject.AddComponent<Animator>();
			weapons._weapons.Add(new WeaponManager.WeaponReferenceBase
			{
				_weaponID = Weapons[i], _weaponModel = model.gameObject, _ikHolder = ik.gameObject,
				_rightHandTarget = Child("RightHand", ik, new Vector3(0, -0.1f, 0.1f)).transform,
				_leftHandTarget = Child("LeftHand", ik, new Vector3(-0.1f, -0.1f, 0.4f)).transform,
				_leftHandTargetRest = Child("LeftHandRest", ik, new Vector3(-0.3f, -0.5f, 0)).transform,
				_lookTarget = i < 3 ? null : Child("Sight", ik, new Vector3(0, 0.1f, 0.6f)).transform,
				_muzzle = muzzle.GetComponent<ParticleSystem>(), _bulletSpawner = Child("BulletSpawner", model, new Vector3(0, 0, 0.45f)).transform,
				_weaponStats = new WeaponManager.WeaponStats
				{
					_maxBullets = i < 3 ? 12 : 30, _currentBullets = i < 3 ? 12 : 30, _fireRate = i < 3 ? 0.25f : 0.1f,
					_shootSound = Art<AudioClip>(Weapons[i] + "_shot"), _reloadSound = Art<AudioClip>(Weapons[i] + "_reload")
				},
				_moveToRest = i < 3
			});
		}
		Set(player.AddComponent<IKHandler>(), ("_bodyWeight", 0.3f), ("_headWeight", 0.8f), ("_clampWeight", 0.5f), ("_weaponHolder", weaponHolder));
		AudioSource foley = Source("RunFoley", p);
		foley.volume = 0.8f;
		foley.clip = Art<AudioClip>("run_foley");
		foley.loop = true;
		Set(player.AddComponent<CharacterAudioManager>(), ("_gunSounds", Source("GunSounds", p)), ("_runFoley", foley),
			("_walkThreshold", 0.5f), ("_runThreshold", 0.3f), ("_footStep1", Source("Footsteps", p)),
			("_footStepsClips", new[] { Art<AudioClip>("step1"), Art<AudioClip>("step2") }), ("_effectSource", Source("Effects", p)),
			("_effectList", new[] { Effect("empty_Gun"), Effect("reload") }));
		Set(player.AddComponent<PlayerHealth>(), ("_demageDecreaseRate", 2f), ("_demageInflictRate", 0.2f));
		return player;
	}

	static CharacterAudioManager.AudioClipList Effect(string name) => new CharacterAudioManager.AudioClipList { _name = name, _clip = Art<AudioClip>(name) };

	/// <summary>Level n: ground, a metal wall and a hurdle behind the player, a metal crate, effects, and the enemies under
	/// their Central Mind, tougher with each level.</summary>
	static GameObject Level(int n)
	{
		Transform level = Obj("Level " + n).transform;
		Box(Child("Ground", level, Vector3.zero), new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
		Box(Child("MetalWall", level, new Vector3(0, 1.5f, -8), "Metal"), Vector3.zero, new Vector3(12, 3, 0.5f));
		Box(Child("Crate", level, new Vector3(3, 0.8f, 8), "Metal"), Vector3.zero, new Vector3(1.6f, 1.6f, 1));
		Box(Child("Hurdle", level, new Vector3(0, 0.4f, -4), "Hurdle"), Vector3.zero, new Vector3(2, 0.8f, 0.3f));
		GameObject fire = Child("Fire", level, new Vector3(6, 0, 4));
		fire.AddComponent<ParticleSystem>();
		fire.AddComponent<FPSParticleSystemScaler>();
		fire.AddComponent<FPSDemoReactivator>();
		fire.AddComponent<FPSRandomRotateAngle>();
		Set(Child("SpawnMarker", level, Vector3.zero).AddComponent<DummyPosition>(), ("_size", 0.3f));

		GameObject mind = Child("Central Mind", level, Vector3.zero, "Central Mind");
		mind.AddComponent<AudioSource>();
		Set(mind.AddComponent<CentralMind>(), ("_enemiesToKill", 2), ("_gameOverInterval", 2f),
			("_gameStartEnemyClips", new[] { Art<AudioClip>("radio_start1"), Art<AudioClip>("radio_start2") }), ("_enemySighted", Art<AudioClip>("enemy_sighted")));
		BuildEnemy("Enemy1", mind.transform, 3 + n, Path(level, "GuardPost", new Vector3(0, 0, 12)), false);
		BuildEnemy("Enemy2", mind.transform, 3 + n, Path(level, "PatrolRoute", new Vector3(5, 0, 15), new Vector3(8, 0, 15), new Vector3(8, 0, 18)), true);
		return Engine.Prefab(level.gameObject);
	}

	static PathManager Path(Transform level, string name, params Vector3[] points)
	{
		PathManager path = Child(name, level, Vector3.zero).AddComponent<PathManager>();
		path.waypoints = points.Select((point, i) => Child("Waypoint" + i, path.transform, point).transform).ToArray();
		return path;
	}

	static RuntimeAnimatorController _enemyController;

	/// <summary>The enemies' states: stop and moving states drive the spline, alert holds the route, turns and shoots.</summary>
	static RuntimeAnimatorController EnemyController() => new RuntimeAnimatorController()
		.AddState("Idle", Set(new AnimatorWaypointController(), ("_stopState", true), ("_idleInterval", 2f)))
		.AddState("Walk", 4f, "Idle", null, Set(new AnimatorWaypointController(), ("_movementSpeed", 1.5f)))
		.AddState("Alert Sprint", 1.5f, "Alert", null, Set(new AnimatorWaypointController(), ("_stopState", true), ("_movementSpeed", 4f)))
		.AddState("Alert", Set(new SetLocalRotation(), ("_rotationalSmoothing", 5f)), new CharacterToRest())
		.AddState("Shoot", Set(new ShootingDecision(), ("_shootingOptions", new[] { "Burst", "Single" })))
		.AddState("Burst", 1f, "Alert", null, Set(new ShootingFX_Control(), ("_localAudioClip", Art<AudioClip>("burst")),
			("_awakeningTime", 0.1f), ("_repetitionInterval", 0.15f), ("_repetitionStatus", true)))
		.AddState("Single", 0.6f, "Alert", null, Set(new ShootingFX_Control(), ("_localAudioClip", Art<AudioClip>("single")), ("_awakeningTime", 0.2f)))
		.AddState("Rest", new CharacterToRest())
		.AddTransition("Idle", "Walk", "Patrol")
		.AddTransition("Idle", "Alert", "Alert", true)
		.AddTransition("Walk", "Alert Sprint", "Alert", true)
		.AddTransition("Alert", "Shoot", "Shoot")
		.AddTransition("Shoot", "Burst", "Burst")
		.AddTransition("Shoot", "Single", "Single")
		.AddTransition(null, "Rest", "Idle");

	static void BuildEnemy(string name, Transform mind, float health, PathManager path, bool dynamic)
	{
		GameObject enemy = Child(name, mind, path.waypoints[0].localPosition, "Enemy");
		Transform e = enemy.transform;
		Box(enemy, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
		Box(enemy, new Vector3(0, 1, 0), new Vector3(6, 2, 6), true);
		enemy.AddComponent<AudioSource>();
		enemy.AddComponent<Animator>().runtimeAnimatorController = _enemyController ??= EnemyController();
		splineMove spline = enemy.AddComponent<splineMove>();
		spline.pathContainer = path;
		GameObject mesh = Child("Mesh", e, new Vector3(0, 1, 0));
		mesh.AddComponent<SkinnedMeshRenderer>();
		mesh.AddComponent<RenderingHandler>();
		GameObject blood = Child("BloodProjector", e, new Vector3(0, 0.01f, 0), active: false);
		Set(blood.AddComponent<AutoDestroy>(), ("_interval", 5f));
		GameObject light = Child("ShootingLight", e, new Vector3(0.25f, 1.4f, 0.5f), active: false);
		ParticleSystem particles = Child("MuzzleParticles", e, new Vector3(0.25f, 1.4f, 0.5f)).AddComponent<ParticleSystem>();
		Transform spawn = Child("BulletSpawn", e, new Vector3(0.25f, 1.4f, 0.5f)).transform;
		GameObject ragdoll = Child("Ragdoll", e, new Vector3(0, 0.9f, 0), active: false);
		Child("AimPoint", e, new Vector3(0, 1.3f, 0));
		GameObject blip = Child("Blip", e, Vector3.zero);
		blip.AddComponent<RectTransform>();
		Set(blip.AddComponent<Blip>(), ("_target", e));
		Set(enemy.AddComponent<Enemy>(), ("_enemyMaxHealth", health), ("_localEnemyType", dynamic ? Enemy.Enemy_Type.Dynamic : Enemy.Enemy_Type.Static),
			("_localAlertPosition", dynamic ? Enemy.Enemy_Alert_Position.Standing : Enemy.Enemy_Alert_Position.Crouching),
			("_localBloodProjector", blood), ("_shootingInterval", 1.5f), ("_shootImpactFactor", 5f), ("_shootingLight", light),
			("_localParticleSystem", particles), ("_bulletSpawnPoint", spawn), ("_bulletHitPositions", new Transform[3]),
			("_fireAssistanceclip", Art<AudioClip>("need_assistance")), ("_mapBlipReference", blip.GetComponent<Blip>()),
			("_doll", new Enemy.EnemyRagDoll { _ragRigidBody = ragdoll.AddComponent<Rigidbody>(), _ragDollReference = ragdoll }));
	}
}
