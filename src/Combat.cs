/*
 * Runs one combat encounter on four tiles and holds the player's momentum, special and energy. The
 * enemy drives an attack by calling flashTiles, then showDaggers, which stores the red tiles and
 * damage and places a bonus on a tile the player is not standing on. onEnemyAttackHit, reached
 * from the animation listener, arms the danger zones. From then on Update hurts the player each
 * frame they stand on a red tile and are in none of the excluded states, until hideDaggers disarms
 * the zones and clears the bonus. Update also collects the bonus when the player steps onto its
 * tile, and recharges energy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combat : MonoBehaviour {
	public CombatTile[] m_Tiles;
	public CombatPlayer m_Player;
	public CombatEnemy m_Enemy;
	public Animation m_DaggerAnimationTemplate;
	public ParticleSystem m_HitTemplate;
	public ParticleSystem m_ImpactTemplate;
	public ParticleSystem m_ParticlesBonus;
	public ParticleSystem m_ParticlesAntibonus;
	public AudioSource[] m_AudioImpact;
	public CombatBonus m_Bonus;

	public Dialogue m_Tutorial;
	public Room m_CombatRoom;

	public Transform m_PoisonEffectTemplate;

	public bool		m_PlayerMoveInDialogue = true;
	public bool		m_StopOnWin;
	public Sprite	m_VictoryImage;

	private PoolGameObjects<Animation> m_Daggers;
	private List<int> m_RedTiles;
	private float	m_DaggersDamage;
	/// <summary>
	/// Index of the tile holding the bonus, or -1 when no bonus is shown.
	/// </summary>
	private int		m_BonusTile = -1;
	private float	m_Momentum;
	private float	m_Special;
	private float	m_Energy;

	private bool m_DangerZonesActive;

	private PoolGameObjects<Transform>	m_PoisonEffects;

	void Awake() {
		m_Daggers = new PoolGameObjects<Animation>(m_DaggerAnimationTemplate);
		m_PoisonEffects = new PoolGameObjects<Transform>(m_PoisonEffectTemplate);
		m_HitTemplate.gameObject.SetActive(false);
		m_RedTiles = new List<int>();
	}

	void Start() {

		// Start hides the world player; OnCombatWin shows it again.
		m_Momentum = Game.setting("player_momentum_default");
		m_Special = Game.setting("player_special_default");
		m_Energy = Game.setting("player_energy_max");
		Game.Instance.m_Player.gameObject.SetActive(false);

		Game.Instance.m_CombatUI.Show(this);

	}

	public bool tutorialInProgress {
		get {
			return m_Tutorial.isPlaying;
		}
	}

	/// <summary>
	/// True only when the combat is set to stop on a win and the enemy has reached its STOP state.
	/// </summary>
	public bool combatStopped {
		get {
			return m_StopOnWin && m_Enemy.state == CombatEnemy.State.STOP;
		}
	}

	public void OnCombatWin() {
		Game.Instance.m_Player.gameObject.SetActive(true);
		Game.trigger("combat_win");
	}

	void Update() {
		// Because m_BonusTile is -1 when no bonus is shown, this only matches while a bonus is on
		// the board. hideBonus then clears it, so it is collected once.
		if (m_Player.currentTile == m_BonusTile) {
			switch (m_Bonus.kind) {
				case CombatBonus.Kind.HAPPY:
					playParticles(m_Tiles[m_BonusTile].transform.position, m_ParticlesBonus);
					addMomentum(Game.setting("bonus_happy_momentum"), true);
					addSpecial(Game.setting("bonus_happy_special"));
					break;
				case CombatBonus.Kind.SAD: 
					playParticles(m_Tiles[m_BonusTile].transform.position, m_ParticlesAntibonus);
					addMomentum(Game.setting("bonus_sad_momentum"), true);
					addSpecial(Game.setting("bonus_sad_special"));
					break;
				case CombatBonus.Kind.HARU: 
					playParticles(m_Tiles[m_BonusTile].transform.position, m_ParticlesBonus);
					addEnergy(Game.setting("bonus_haru_energy"));
					break;
			}

			hideBonus();
		}

		if (m_DangerZonesActive) {
			testPlayerDangerZones();
		}

		// Energy recharges toward its maximum at the configured rate per second.
		m_Energy = Mathf.MoveTowards (m_Energy, Game.setting("player_energy_max"), Time.deltaTime * Game.setting("player_energy_charge_speed"));
	}

	void LateUpdate() {
		// Above 70% health the pitch is 1. Below that it falls linearly to 0.75 at zero health;
		// for example, a ratio of 0.35 gives 0.875.
		float musicPitch = 1;
		if (m_Player.hpRatio < .7f) {
			musicPitch = Mathf.Lerp(.75f, 1, m_Player.hpRatio / .7f);
		}
		Game.Instance.m_Music.musicPitch = musicPitch;	
	}

	void playParticles(Vector2 position, ParticleSystem particles) {
		particles.transform.position = new Vector3(position.x, position.y, particles.transform.position.z);
		particles.gameObject.SetActive(true);
		// Stopping before playing restarts the system even if it is still playing from an earlier
		// pickup.
		particles.Stop();
		particles.Play();
	}

	/// <summary>
	/// Players in pain, defeat or a special attack take no damage, which stops a hit from repeating
	/// every frame once the player is in pain.
	/// </summary>
	void testPlayerDangerZones() {
		if (
			m_RedTiles.Contains(m_Player.currentTile) && 
			(m_Player.state != CombatPlayer.State.PAIN) && 
			(m_Player.state != CombatPlayer.State.DEFEAT) &&
			(m_Player.state != CombatPlayer.State.ATTACK_SPECIAL)
		) {
			Utils.randomItem<AudioSource>(m_AudioImpact).Play();
			Debug.Log("PLAYER PAIN");

			m_Player.onHit(m_DaggersDamage);
			Game.Instance.m_CombatUI.ShowDamage(m_Player.transform.position, m_DaggersDamage);
			addMomentum(Game.setting("player_damaged_momentum"), true);
			// A hit on the player restores the enemy's resolve unless the enemy is already dizzy.
			if (!m_Enemy.isDizzy) {
				m_Enemy.ResetResolve();
			}
			showHit(m_Player.transform.position);
		}
	}

	public void showHit(Vector2 position) {
		GameObject hit = GameObject.Instantiate(m_HitTemplate.gameObject);
		hit.gameObject.SetActive(true);
		hit.transform.SetParent(m_HitTemplate.transform.parent);

		hit.transform.position = position;
		// Each hit effect is a fresh copy, destroyed after 2 seconds.
		GameObject.Destroy(hit.gameObject, 2);
	}

	void setBonus() {
		// Chooses among tile indices 0–3, leaving out the player's current tile.
		List<int> list = new List<int>(new int[]{0,1,2,3});
		list.Remove(m_Player.currentTile);
		m_BonusTile = Utils.randomItem<int>(list.ToArray());
		m_Bonus.transform.position = m_Tiles[m_BonusTile].transform.position;
		m_Bonus.gameObject.SetActive(true);
		// Range(0, 3) yields 0, 1 or 2, one for each bonus kind. The icon array is indexed in the
		// same order.
		m_Bonus.kind = (CombatBonus.Kind)UnityEngine.Random.Range(0, 3);

		if (m_Bonus.kind == CombatBonus.Kind.HAPPY || m_Bonus.kind == CombatBonus.Kind.HARU) {
			m_Tiles[m_BonusTile].m_Animation.Play("bonusblue");
		}

		m_Bonus.m_Skin.sprite = m_Bonus.m_Icons[(int)m_Bonus.kind];
	}

	void hideBonus() {

		if (m_BonusTile != -1) {
			m_Tiles[m_BonusTile].m_Animation.Play("idle");
		}

		m_BonusTile = -1;
		m_Bonus.gameObject.SetActive(false);
	}

	/// <summary>
	/// A zero value counts as a decrease for the popup. The result is clamped between 0 and the
	/// configured maximum.
	/// </summary>
	public void addMomentum(float value, bool showPopup = true) {
		if (showPopup) {
			if (value > 0) {
				Game.Instance.m_CombatUI.showPopupMomentumUp();
			} else {
				Game.Instance.m_CombatUI.showPopupMomentumDown();
			}

		}
		m_Momentum = Mathf.Clamp(m_Momentum + value, 0, Game.setting("player_momentum_max"));
	}

	public float momentum {
		get {
			return m_Momentum;
		}
	}

	public float energy {
		get {
			return m_Energy;
		}
	}

	public float special {
		get {
			return m_Special;
		}
	}

	/// <summary>
	/// Only a positive change shows a popup; the value is clamped between 0 and the maximum energy.
	/// </summary>
	public void addEnergy(float value) {
		if (value > 0){
			Game.Instance.m_CombatUI.showPopupEnergyUp();
		}
		m_Energy = Mathf.Clamp(m_Energy + value, 0, Game.setting("player_energy_max"));
	}

	public void addSpecial(float value) {
		m_Special = Mathf.Clamp(m_Special + value, 0, Game.setting("player_special_max"));
	}

	public void showImpact(Vector2 position) {
		GameObject effectPrefab = m_ImpactTemplate.gameObject;
		// The enemy's current attack effect replaces the default impact when one is set.
		if (m_Enemy.currentAttackEffectPrefab != null) {
			effectPrefab = m_Enemy.currentAttackEffectPrefab;
		}

		GameObject hit = GameObject.Instantiate(effectPrefab);
		hit.gameObject.SetActive(true);
		hit.transform.SetParent(effectPrefab.transform.parent);

		hit.transform.position = position;
		GameObject.Destroy(hit.gameObject, 2);
	}

	public void flashTiles(List<int> redTiles) {
		for (int n = 0; n < m_Tiles.Length; n++) {
			m_Tiles[n].m_Animation.Play(redTiles.Contains(n) ? "red" : "blue");
		}
	}

	/// <summary>
	/// m_RedTiles now refers to the caller's list, not a copy, so later changes the caller makes to
	/// that list are seen here. Daggers come from the pool, one per red tile.
	/// </summary>
	public void showDaggers(List<int> redTiles, Sprite sprite, float damage) {
		m_DaggersDamage = damage;
		m_RedTiles = redTiles;
		m_Daggers.hideAll();
		for (int n = 0; n < redTiles.Count; n++) {
			Animation dagger = m_Daggers.getItem(n);
			dagger.gameObject.SetActive(true);
			dagger.GetComponentInChildren<SpriteRenderer>().sprite = sprite;
			dagger.transform.position = m_Tiles[redTiles[n]].transform.position;
			dagger.Play();
		}

		setBonus();
	}

	/// <summary>
	/// With a prefab, each red tile gets a new copy, destroyed after 3 seconds. Without one, pooled
	/// poison effects are reused by index.
	/// </summary>
	public void onEnemyAttackHit(GameObject effectPrefab = null) {
		m_DangerZonesActive = true;
		m_PoisonEffects.hideAll();
		for (int n = 0; n < m_RedTiles.Count; n++) {
			Transform effect = null;

			if (effectPrefab != null) {
				effect = Utils.duplicate(effectPrefab, null).transform;
				GameObject.Destroy(effect.gameObject, 3);
			} else {
				effect = m_PoisonEffects.getItem(n);
			}


			effect.transform.position = m_Tiles[m_RedTiles[n]].transform.position;
			effect.gameObject.SetActive(true);
			effect.GetComponentInChildren<ParticleSystem>().Play();
		}
	}

	public void hideDaggers() {
		// Disarming the zones first ends per-frame damage checks before the impacts play.
		m_DangerZonesActive = false;

		bool wasHit = m_Player.state == CombatPlayer.State.PAIN;
		if (wasHit) {
			addMomentum(Game.setting("player_damaged_momentum"), true);
		}
		for (int i = 0; i < m_RedTiles.Count; i++) {
			showImpact(m_Tiles[m_RedTiles[i]].transform.position);
		}

		m_Daggers.hideAll();
		hideBonus();
	}

	/// <summary>
	/// The template must carry UpdateDepth and CombatProjectile components. The projectile aims at
	/// enemy position 0 or 2 when the player is on tile 0 or 2, and at 1 otherwise.
	/// </summary>
	public void spawnProjectile(Vector2 origin, CombatProjectile template) {
		GameObject goObj = GameObject.Instantiate(template.gameObject);
		goObj.gameObject.SetActive(true);
		goObj.transform.position = origin;
		goObj.GetComponent<UpdateDepth>().updateDepth();
		CombatProjectile projectile = goObj.GetComponent<CombatProjectile>();
		projectile.combat = this;

		projectile.targetEnemyPosition = 1;
		if (m_Player.currentTile == 0) {
			projectile.targetEnemyPosition = 0;
		} else if (m_Player.currentTile == 2) {
			projectile.targetEnemyPosition = 2;
		}
	}

}
