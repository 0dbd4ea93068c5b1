// The example's Fight room: the four-tile combat against the robber.
using UnityEngine;

public static partial class Scenes {

	/// <summary>
	/// Creates a child at the parent's origin, inactive unless asked, and returns only the
	/// ParticleSystem added to it, so callers hold the particles and not the object.
	/// </summary>
	static ParticleSystem Particles(string name, Transform parent, bool active = false) {
		return Make(name, parent, 0, 0, active).AddComponent<ParticleSystem>();
	}

	/// <summary>An effect prefab: an inactive object with particles in a child.</summary>
	static GameObject Effect(string name, Transform parent) {
		// The outer object starts inactive while its particle child is active, so the whole effect
		// stays hidden until the outer object alone is switched on.
		GameObject effect = Make(name, parent, 0, 0, false);
		Particles("Particles", effect.transform, true);
		return effect;
	}

	/// <summary>
	/// Builds an inactive template with a sprite, depth sorting and a CombatProjectile; damage is
	/// the only value set, for example 20 for Blast and 40 for PowerBlast below.
	/// </summary>
	static CombatProjectile Projectile(string name, Transform parent, float damage) {
		GameObject go = Make(name, parent, 0, 0, false);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<UpdateDepth>();
		CombatProjectile projectile = go.AddComponent<CombatProjectile>();
		projectile.m_Damage = damage;
		return projectile;
	}

	/// <summary>An Animation whose clip calls a CombatAnimationListener method at a time.</summary>
	static Animation Listened(GameObject go, Combat combat, string clip, float length, float time, string method) {
		// The clip gets one event at the given time that names a method, and the
		// CombatAnimationListener on the same object receives that call with its Combat already
		// set. For example, "special" lasts 2 seconds and calls OnEnemyHit at 1 second.
		Animation animation = go.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = clip, length = length };
		animation.clip.AddEvent(new AnimationEvent { time = time, functionName = method });
		go.AddComponent<CombatAnimationListener>().m_Combat = combat;
		return animation;
	}

	/// <summary>
	/// Builds the inactive Fight room at x 4000 with a camera limit 256 wide. It shares the given
	/// quest, and every combat part is wired to one Combat before the room is returned to
	/// buildRooms.
	/// </summary>
	static Room buildFight(Transform rooms, Dialogue quest) {
		Room room = Room("Fight", rooms, 4000, false, 256);
		room.m_Quest = quest;
		// The room's single portal sits at the room's own origin.
		room.m_Portals = new Transform[] { Portal("Fight", room.transform, 0) };
		Transform t = room.transform;

		// Combat and each fighter point at each other (m_Player with m_Combat, m_Enemy with
		// m_Combat), so both sides can reach the other.
		Combat combat = Make("Combat", t).AddComponent<Combat>();
		combat.m_CombatRoom = room;
		combat.m_VictoryImage = Blank("Victory");
		// Offsets (x, y) in the order up, right, down, left; Program's s_Tiles uses the same
		// order, so tile 1 at (30, 0) prints as "right".
		float[,] tiles = { { 0, 30 }, { 30, 0 }, { 0, -30 }, { -30, 0 } };
		combat.m_Tiles = new CombatTile[4];
		for (int i = 0; i < 4; i++) {
			GameObject tile = Make("Tile" + i, t, tiles[i, 0], tiles[i, 1]);
			combat.m_Tiles[i] = tile.AddComponent<CombatTile>();
			// Each tile loops idle and bonusblue and has red and blue to play once; Frames gives
			// these 30 FPS, so 60 frames last 2 seconds.
			combat.m_Tiles[i].m_Animation = Frames(tile, "idle,bonusblue", "red:60,blue:60");
		}

		GameObject hero = Make("Hero", t);
		hero.AddComponent<UpdateDepth>();
		CombatPlayer player = hero.AddComponent<CombatPlayer>();
		combat.m_Player = player;
		player.m_Combat = combat;
		// Once-played moves also run at 30 FPS, so smash with 20 frames lasts about 0.67 seconds
		// and defeat with 30 frames lasts 1 second.
		player.m_Skin = Frames(hero, "idle,idleexhausted", "dodgehorizontal:6,dodgevertical:6,swing:10,smash:20,special:30,pain:10,defeat:30,victory:30");
		player.m_Dodge = Sound("Dodge", hero.transform);
		player.m_AudioEnergy = Sound("Energy", hero.transform);
		player.m_AudioEnergyPower = Sound("EnergyPower", hero.transform);
		player.m_EnergyBlastTemplate = Projectile("Blast", t, 20);
		player.m_EnergyBlastPowerTemplate = Projectile("PowerBlast", t, 40);
		// The special animation lives on its own inactive object; halfway through its 2-second
		// clip it calls OnEnemyHit on the combat.
		player.m_SpecialAnimation = Listened(Make("Special", t, 0, 0, false), combat, "special", 2, 1, "OnEnemyHit");

		// The robber starts at (150, 0), the same place as the Middle position below.
		GameObject robber = Make("Robber", t, 150, 0);
		robber.AddComponent<UpdateDepth>();
		CombatEnemy enemy = robber.AddComponent<CombatEnemy>();
		combat.m_Enemy = enemy;
		enemy.m_Combat = combat;
		string looping = "idle,idlefrenzy,dizzy";
		string once = "opening:30,twirl:10,stab:10,stabfrenzy:10,pain:10,defeat:30";
		enemy.m_Skin = Frames(robber, looping, once);
		// The shadow gets the same looping and one-shot names as the skin, so any animation named
		// for the skin also exists on the shadow.
		enemy.m_SkinShadow = Frames(Make("Shadow", robber.transform), looping, once);
		// Two ordinary patterns, each a list of states in order, with the frenzy pattern kept in
		// its own field.
		enemy.m_Patterns = new CombatEnemy.AttackPattern[] {
			new CombatEnemy.AttackPattern { m_Actions = new CombatEnemy.State[] { CombatEnemy.State.ATTACK_STAB, CombatEnemy.State.ATTACK_WAIT, CombatEnemy.State.ATTACK_STAB } },
			new CombatEnemy.AttackPattern { m_Actions = new CombatEnemy.State[] { CombatEnemy.State.ATTACK_STAB_HEAVY, CombatEnemy.State.ATTACK_WAIT } }
		};
		enemy.m_PatternFrenzy = new CombatEnemy.AttackPattern { m_Actions = new CombatEnemy.State[] { CombatEnemy.State.ATTACK_FRENZY, CombatEnemy.State.ATTACK_WAIT, CombatEnemy.State.ATTACK_FRENZY } };
		// Positions run high, middle, low, matching Program's s_Rows, which is indexed by the
		// enemy's currentPosition.
		enemy.m_Positions = new Transform[] { Make("High", t, 150, 30).transform, Make("Middle", t, 150, 0).transform, Make("Low", t, 150, -30).transform };
		enemy.m_DaggerNormal = Blank("Dagger");
		enemy.m_DaggerSkull = Blank("DaggerSkull");
		enemy.m_DaggerSkullRed = Blank("DaggerSkullRed");
		// EnemySpecial has "specialHit" as its default clip and starts inactive; EnemyHit below
		// gets no default clip at all.
		enemy.m_AnimationSpecial = Clips(Make("EnemySpecial", t, 150, 0, false), "specialHit");
		enemy.m_AnimationHit = Clips(Make("EnemyHit", robber.transform), null);
		enemy.m_AudioKnife = Sound("Knife", robber.transform);
		enemy.m_AttackLowEffectPrefab = Effect("AttackLow", t);
		enemy.m_AttackMidEffectPrefab = Effect("AttackMid", t);
		enemy.m_AttackHighEffectPrefab = Effect("AttackHigh", t);

		GameObject dagger = Make("Daggers", t, 0, 0, false);
		// The daggers template starts inactive; its clip lasts 1 second and calls Hit at 0.5
		// seconds, and a Blade child carries the sprite.
		combat.m_DaggerAnimationTemplate = Listened(dagger, combat, "daggers", 1, 0.5f, "Hit");
		Make("Blade", dagger.transform).AddComponent<SpriteRenderer>();
		combat.m_HitTemplate = Particles("Hit", t);
		combat.m_ImpactTemplate = Particles("Impact", t);
		combat.m_ParticlesBonus = Particles("BonusParticles", t);
		combat.m_ParticlesAntibonus = Particles("AntibonusParticles", t);
		combat.m_PoisonEffectTemplate = Effect("Poison", t).transform;
		// Two impact sounds are given as an array.
		combat.m_AudioImpact = new AudioSource[] { Sound("Impact1", t), Sound("Impact2", t) };

		// The bonus starts inactive; Program reports it only while it is active and sits exactly
		// on a tile's position.
		GameObject bonus = Make("Bonus", t, 0, 0, false);
		combat.m_Bonus = bonus.AddComponent<CombatBonus>();
		combat.m_Bonus.m_Skin = bonus.AddComponent<SpriteRenderer>();
		combat.m_Bonus.m_Icons = new Sprite[] { Blank("Happy"), Blank("Sad"), Blank("Haru") };

		// The tutorial dialogue starts by itself and reads Tutorial.json from the data folder
		// through Asset.
		Dialogue tutorial = Make("Tutorial", t).AddComponent<Dialogue>();
		tutorial.m_InkJSONAsset = Asset("Tutorial.json");
		tutorial.m_AutoStart = true;
		combat.m_Tutorial = tutorial;
		return room;
	}
}
