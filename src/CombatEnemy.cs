/*
 * Runs the enemy as a state machine: Update polls the current state, and switchState sets up each
 * state's animation and timer on entry. An attack pattern is a list of states walked by
 * nextAction. Any stab action first passes through SIGNAL_ATTACK, which moves the enemy to a
 * random position and flashes random target tiles, and after the signal time it switches to the
 * real attack, which shows daggers through Combat. When the attack timer ends, the daggers are
 * hidden and the next action starts. Below the frenzy threshold a separate pattern and faster
 * timings are used; at zero resolve, outside frenzy, the enemy becomes dizzy.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatEnemy : MonoBehaviour {

	public AnimatedSprite		m_Skin;
	public AnimatedSprite		m_SkinShadow;
	public AttackPattern[]		m_Patterns;
	public AttackPattern		m_PatternFrenzy;
	public float				m_HP = 200;
	public Combat				m_Combat;
	public Sprite				m_DaggerNormal;
	public Sprite				m_DaggerSkull;
	public Sprite				m_DaggerSkullRed;
	public Animation			m_AnimationSpecial;
	public AudioSource			m_AudioKnife;
	public Animation			m_AnimationHit;
	private int					m_CurrentPosition = 1;
	public Transform[]			m_Positions;

	public GameObject			m_AttackLowEffectPrefab;
	public GameObject			m_AttackMidEffectPrefab;
	public GameObject			m_AttackHighEffectPrefab;

	public GameObject currentAttackEffectPrefab {
		get;
		set;
	}

	/// <summary>
	/// Resolve runs from the configured maximum down to 0; isDizzy needs it to be exactly 0.
	/// </summary>
	public float resolveRatio {
		get {
			return m_Resolve / Game.setting("enemy_resolve");
		}
	}

	public int currentPosition {
		get {
			return m_CurrentPosition;
		}
	}

	public bool alive {
		get {
			return state != State.DEFEAT;
		}
	}

	public State state {
		get {
			return m_State;
		}
	}

	public bool isDizzy {
		get {
			if (isFrenzy) {
				return false;
			}
			return m_Resolve == 0;
		}
	}

	public bool isFrenzy {
		get {
			return m_HP < Game.setting("enemy_frenzy_trigger") * MAX_HP;
		}
	}

	void Awake() {
		m_UpdateDepth = GetComponent<UpdateDepth>();
	}

	void Start() {
		m_Resolve = Game.setting("enemy_resolve");
		// The inspector HP becomes the maximum, so the frenzy and 75% checks are relative to the
		// starting health.
		MAX_HP = m_HP;
		m_TargetTiles = new List<int>();
		switchState(State.OPENING);
	}

	public void ResetResolve() {
		m_Resolve = Game.setting("enemy_resolve");
	}

	void Update() {
		if (Game.debugMode && Input.GetKeyDown(KeyCode.I)) {
			m_HP = 0;
		}

		updateState();
	}

	public enum State {
		IDLE,
		SIGNAL_ATTACK,
		ATTACK_STAB,
		ATTACK_STAB_HEAVY,
		OPENING,
		ATTACK_WAIT,
		SELECT_PATTERN,
		PAIN,
		DIZZY,
		ATTACK_FRENZY,
		DEFEAT,
		STOP
	}

	private State m_State;
	private float m_Timer;
	private List<int>	m_TargetTiles;
	private	int m_CurrentAction = -1;
    private AttackPattern m_CurrentPattern;
	private float m_Resolve;
	private float MAX_HP;
	private UpdateDepth m_UpdateDepth;

	/// <summary>
	/// Returns true only on the frame the timer crosses to zero or below. An expired timer keeps
	/// returning false, so every state that waits on a timer must set m_Timer on entry.
	/// </summary>
	private bool testTimer() {
		if (m_Timer > 0) {
			m_Timer -= Time.deltaTime;
			if (m_Timer <= 0) {
				return true;
			}
		}
		return false;
	}

	private void testTimer(State onTimerDone) {
		if (testTimer()) {
			switchState(onTimerDone);
		}
	}

	private void testAnim(State onAnimDone) {
		if (!m_Skin.isPlaying) {
			switchState(onAnimDone);
		}
	}

	private void updateState() {

		switch (state) {
			case State.OPENING: 
				testAnim(State.IDLE);
				break;
			case State.IDLE: 
				if (m_Combat.m_Player.alive) {
					// Stop-on-win is checked before defeat, so with that flag set the enemy stops
					// in place instead of playing its defeat animation.
					if (m_HP == 0 && m_Combat.m_StopOnWin) {
						switchState(State.STOP);
						return;
					}

					if (m_HP == 0) {
						switchState(State.DEFEAT);
						return;
					}

					if (isDizzy) {
						switchState(State.DIZZY);
						return;
					}

					if (!m_Combat.tutorialInProgress) {
						testTimer(State.SELECT_PATTERN);
					}
				}
				break;
			case State.SIGNAL_ATTACK: 
				updatePosition();

				// m_CurrentAction was not advanced, so this enters the actual attack that the
				// signal stood for.
				testTimer(currentAction);
				break;
			case State.ATTACK_STAB: 
			case State.ATTACK_STAB_HEAVY: 
			case State.ATTACK_FRENZY: 
				if (testTimer()) {
					m_Combat.hideDaggers();
					nextAction();
				}
				break;
			case State.ATTACK_WAIT: 
				if (m_HP == 0 && m_Combat.m_StopOnWin) {
					switchState(State.STOP);
					return;
				}

				if (m_HP == 0) {
					switchState(State.DEFEAT);
					return;
				}

				if (isDizzy) {
					switchState(State.DIZZY);
					return;
				}
				
				if (testTimer()) {
					nextAction();
				}
				break;
			case State.PAIN: 
				testTimer(State.SELECT_PATTERN);
				break;
			case State.DIZZY: 
				if (testTimer()) {
					ResetResolve();
					switchState(State.IDLE);
				}
				break;
			case State.DEFEAT: 
				break;
		}
	}

	void updatePosition() {
		Vector3 position = m_Positions[m_CurrentPosition].position;
		// Lerps 30 × deltaTime of the remaining distance each frame, about half the gap per frame
		// at 60 fps. It runs only during the signal state.
		position = Vector3.Lerp(transform.position, position, Time.deltaTime * 30);
		transform.position = position;
        m_UpdateDepth.updateDepth();
	}

	private void doRandomStep() {
		// The new position can equal the old one.
		m_CurrentPosition = Random.Range(0, m_Positions.Length);
	}

	void playAnim(string animation) {
		m_Skin.Play(animation);
		m_SkinShadow.Play(animation);
	}

	void switchState(State newState) {
		m_State = newState;

		switch (state) {
			case State.OPENING: 
				playAnim("opening");
				break;
			case State.STOP: 
				playAnim(isFrenzy ? "idlefrenzy" : "idle");
				break;
			case State.IDLE: 
				playAnim(isFrenzy ? "idlefrenzy" : "idle");
				// The idle time is random between the configured bounds and halved in frenzy.
				m_Timer = Random.Range(Game.setting("enemy_idle_duration_min"), Game.setting("enemy_idle_duration_max"));
				if (isFrenzy) {
					m_Timer *= .5f;
				}
				break;
			case State.SELECT_PATTERN: 
				selectPattern();

				break;
			case State.SIGNAL_ATTACK: 
				doRandomStep();
				// Only a normal stab uses the normal tile count; heavy and frenzy attacks both use
				// the heavy count.
				selectRandomTiles(currentAction == State.ATTACK_STAB ? (int)Game.setting("enemy_attack_tiles") : (int)Game.setting("enemy_heavy_attack_tiles"));
				m_Combat.flashTiles(m_TargetTiles);
				if (isFrenzy) {
					playAnim("stabfrenzy");
					m_Timer = Game.setting("enemy_signal_duration_frenzy");
				} else {
					playAnim("twirl");
					m_Timer = Game.setting("enemy_signal_duration");
				}

				break;
			case State.ATTACK_STAB: 
				m_AudioKnife.Play();
				currentAttackEffectPrefab = m_AttackLowEffectPrefab;
				m_Combat.showDaggers(m_TargetTiles, m_DaggerNormal, Game.setting("enemy_attack_damage"));
				playAnim("stab");
				m_Timer = Game.setting("enemy_attack_duration");

				break;
			case State.ATTACK_STAB_HEAVY: 
				m_AudioKnife.Play();
				currentAttackEffectPrefab = m_AttackMidEffectPrefab;
				m_Combat.showDaggers(m_TargetTiles, m_DaggerSkull, Game.setting("enemy_attack_heavy_damage"));
				playAnim("stab");
				m_Timer = Game.setting("enemy_attack_heavy_duration");
				break;
			case State.ATTACK_FRENZY: 
				m_AudioKnife.Play();
				currentAttackEffectPrefab = m_AttackHighEffectPrefab;
				m_Combat.showDaggers(m_TargetTiles, m_DaggerSkullRed, Game.setting("enemy_attack_frenzy_damage"));
				playAnim("stabfrenzy");
				m_Timer = Game.setting("enemy_attack_frenzy_duration");
				break;
			case State.ATTACK_WAIT: 
				playAnim("idle");
				m_Timer = Game.setting("enemy_attack_wait_duration");
				break;
			case State.PAIN: 
				playAnim("pain");
				m_Timer = 1.6f;
				break;
			case State.DIZZY: 
				// Becoming dizzy grants the player special; the DIZZY update resets resolve when
				// its timer ends.
				m_Combat.addSpecial(Game.setting("player_dizzy_special"));
				playAnim("dizzy");
				m_Timer = Game.setting("enemy_dizzy_duration");
				break;
			case State.DEFEAT: 
				playAnim("defeat");
				break;
		}
	}

	/// <summary>
	/// Picks count distinct tiles from 0–3 by removing each pick from the pool. Clearing keeps the
	/// same list object that Combat may hold.
	/// </summary>
	void selectRandomTiles(int count) {
		m_TargetTiles.Clear();
		List<int> list = new List<int>(new int[]{0,1,2,3});
		for (int n = 0; n < count; n++) {
			int pick = Utils.randomItem<int>(list.ToArray());
			list.Remove(pick);
			m_TargetTiles.Add(pick);
		}
	}

	public void onHit(float damage) {
		damage *= isDizzy? Game.setting ("enemy_dizzy_damage_multiply") : 1;

		Debug.Log("DMG tut " + m_Combat.tutorialInProgress);

		// During the tutorial the damage shown and applied is 0, and resolve and momentum are left
		// alone.
		if (m_Combat.tutorialInProgress) {
			damage = 0;
		} else {
			m_Resolve = Mathf.MoveTowards(m_Resolve, 0, -Game.setting("enemy_damaged_resolve"));
			m_Combat.addMomentum(Game.setting("player_momentum_success_attack"), true);
		}

		Game.Instance.m_CombatUI.ShowDamage(transform.position, damage);
		m_AnimationHit.Play();

		bool wasFrenzy = isFrenzy;
		// HP is compared before and after the hit, so each trigger fires only on the hit that
		// crosses its threshold. With 200 max HP, going from 160 to 140 crosses 150 and fires
		// "combat_enemy_75".
		bool wasAbove75 = m_HP > (MAX_HP * .75f);

		// MoveTowards keeps HP from dropping below 0, which the HP == 0 checks rely on.
		m_HP = Mathf.MoveTowards(m_HP, 0, damage);

		bool isAbove75 = m_HP > (MAX_HP * .75f);

		if (!wasFrenzy && isFrenzy) {
			Game.trigger("combat_enemy_frenzy");
		}

		if(wasAbove75 && !isAbove75){
			Game.trigger("combat_enemy_75");
		}
	}

	AttackPattern currentPattern {
		get {
			return m_CurrentPattern;
		}
	}

	/// <summary>
	/// Ends the pattern and returns to IDLE when it runs out or the player is dead. Stab actions
	/// are redirected to SIGNAL_ATTACK first.
	/// </summary>
	void nextAction() {
		m_CurrentAction++;
		if (m_CurrentAction >= currentPattern.m_Actions.Length || !m_Combat.m_Player.alive) {
			switchState(State.IDLE);
		} else {
			State action = currentAction;
			if (action == State.ATTACK_STAB || action == State.ATTACK_STAB_HEAVY || action == State.ATTACK_FRENZY) {
				action = State.SIGNAL_ATTACK;
			}
			
			switchState(action);
		}
	}

	State currentAction {
		get {
			return currentPattern.m_Actions[m_CurrentAction];
		}
	}

	void selectPattern() {
		if (isFrenzy) {
			m_CurrentPattern = m_PatternFrenzy;
		} else {
			m_CurrentPattern = m_Patterns[Random.Range(0, m_Patterns.Length)];
		}

    	Debug.Log("START PATTERN " + m_CurrentPattern);
    	// Starting at -1 lets nextAction step to the first action, index 0.
    	m_CurrentAction = -1;
    	nextAction();
	}

	[System.Serializable]
	public class AttackPattern {
		public State[] m_Actions;
	}
}
