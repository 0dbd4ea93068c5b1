/*
 * Drives the player fighter in combat as a state machine over four tiles. switchState does each
 * state's entry work: skin animation, sounds, costs and timers. Each frame, updateState reads
 * input or waits on a timer or animation before switching on, and updateMovement then eases the
 * player toward a target tile. Enemy damage arrives through onHit, and hits on the enemy pass
 * through OnEnemyHit, which applies a pending hit at most once. Tuning numbers come from
 * Game.setting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CombatPlayer : MonoBehaviour
{

	public enum State
	{
		IDLE,
		MOVE,
		ATTACK_SWING,
		ATTACK_BLAST,
		PAIN,
		ATTACK_SPECIAL,
		VICTORY,
		DEFEAT,
		STOP
	}	

	public Combat m_Combat;

	public AnimatedSprite m_Skin;
	public AudioSource m_Dodge;

	public CombatProjectile m_EnergyBlastTemplate;
	public CombatProjectile m_EnergyBlastPowerTemplate;

	public AudioSource m_AudioEnergy;
	public AudioSource m_AudioEnergyPower;

	public Animation m_SpecialAnimation;

	State m_State;

	int m_CurrentTileIndex;
	int m_TargetTile = -1;
	bool m_CameraSet;
	float m_Timer;
	float m_HP;
	float SMALL_SHOT_COST;

	bool m_PendingEnemyHit;
	bool m_CombatOver;


	public float hpRatio
	{
		get {
			return m_HP / Game.setting("player_hp");
		}
	}

	public State state
	{
		get {
			return m_State;
		}
	}

	public bool alive
	{
		get {
			return !(state == State.DEFEAT);
		}
	}

	public int currentTile
	{
		get {
			return m_CurrentTileIndex;
		}
	}

	// Use this for initialization
	void Start () {
		m_HP = Game.setting ("player_hp");

		SMALL_SHOT_COST = Game.setting ("player_energy_shot_cost");

		switchState (State.IDLE);
	}

	// Update is called once per frame
	void Update () {

		if (m_CameraSet == false) {
			m_CameraSet = true;

			Game.Instance.m_CameraController.Follow (transform, 10000.0f);
		}

		updateState ();
	}

	void testTimer(State onTimerDone) {
		if (m_Timer > 0) {
			m_Timer -= Time.deltaTime;

			if (m_Timer <= 0) {
				switchState (onTimerDone);
			}
		}
	}

	//Returns if Timer is finished
	bool testTimer() {
		// True only on the frame the countdown crosses zero; after that the timer stays at or
		// below zero and this returns false.
		if (m_Timer > 0) 
		{
			m_Timer -= Time.deltaTime;

			if (m_Timer <= 0) 
			{
				return true;
			}
		}
	
		return false;
	}
		
	void updateState() {

		switch (state) 
		{
			case State.IDLE: 
					
				// These checks run in this order, so stopping on a win takes precedence over both
				// victory and defeat.
				if (m_Combat.m_Enemy.state == CombatEnemy.State.STOP && m_Combat.m_StopOnWin) 
				{
					switchState (State.STOP);
					return;
				}

				if (!m_Combat.m_Enemy.alive) {
					switchState (State.VICTORY);
					return;
				}

				// An exact zero works because onHit uses MoveTowards, which stops at 0: 15 HP hit
				// for 20 becomes 0, not -5.
				if (m_HP == 0) {
					switchState (State.DEFEAT);
					return;
				}

				m_SpecialAnimation.gameObject.SetActive (false);
				m_Combat.m_Enemy.m_AnimationSpecial.gameObject.SetActive (false);

				float x = Input.GetAxis ("Horizontal");
				float y = Input.GetAxis ("Vertical");

				if (!Game.Instance.m_Message.isVisible) {
					// Momentum drains by 2 per second while no message is shown.
					m_Combat.addMomentum (-2.0f * Time.deltaTime, false);
				}

				int tile = -1;

				// Horizontal input is checked first, so a diagonal picks left or right; the tiles
				// are 0 up, 1 right, 2 down, 3 left.
				if (x > 0.1) 
				{
					tile = 1;
				} 
				else if (x < -0.1) 
				{
					tile = 3;
				} 
				else if (y > 0.1) 
				{
					tile = 0;
				} 
				else if (y < -0.1) 
				{
					tile = 2;
				}

				// Pressing toward the tile already held starts no move and falls through to the
				// attack keys.
				if (tile != -1 && m_CurrentTileIndex != tile) 
				{
					m_TargetTile = tile;

					m_Dodge.Play ();

					// The picked tile chooses the dodge: right and left are horizontal.
					m_Skin.Play (tile == 1 || tile == 3 ? "dodgehorizontal" : "dodgevertical");

					switchState(State.MOVE);
				} 
				else if ( m_Combat.m_PlayerMoveInDialogue || !m_Combat.tutorialInProgress )
				{
					// The small shot needs energy strictly above its cost.
					if (Input.GetKeyDown (KeyCode.A) && m_Combat.energy > SMALL_SHOT_COST) {
						switchState (State.ATTACK_SWING);
					}
					if (Input.GetKeyDown (KeyCode.S)) {
						switchState (State.ATTACK_BLAST);
					}

					if (Input.GetKeyDown (KeyCode.W) && m_Combat.special >= Game.setting ("player_special_max")) {
						switchState (State.ATTACK_SPECIAL);
					}
				}

				break;

			case State.MOVE:

				// Arrival needs a distance under 1 unit, but updateMovement already takes the
				// target as the current tile within 30 units. Position checks therefore see the
				// new tile before the move ends.
				if (Vector3.Distance (transform.position, m_Combat.m_Tiles [m_TargetTile].transform.position) < 1) {
					m_TargetTile = -1;

					switchState (State.IDLE);
				}

				break;

			case State.ATTACK_SWING:

				testAnim (State.IDLE);
				break;

			case State.ATTACK_BLAST:

				// Applies the smash hit once, after the skin passes frame 16, because OnEnemyHit
				// clears the pending flag.
				if (m_PendingEnemyHit && m_Skin.currentFrameIndex > 16)
				{
					OnEnemyHit (20.0f, true);
				}

				testAnim (State.IDLE);
				break;

			case State.ATTACK_SPECIAL:

				testTimer (State.IDLE);
				break;

			case State.PAIN:

				testTimer (State.IDLE);
				break;

			case State.VICTORY:

				// Waits out the 3 seconds set on entry, then shows the victory screen once.
				if (!Game.Instance.m_CombatUI.m_CombatVictory.gameObject.activeSelf && !m_CombatOver  && testTimer())
				{
					m_CombatOver = true;
					Game.Instance.m_CombatUI.ShowVictory(m_Combat.m_VictoryImage);
				}

				break;

			case State.DEFEAT:

				//wait till animation finish
				if (!Game.Instance.m_CombatUI.m_CombatGameOver.gameObject.activeSelf && !m_CombatOver && !m_Skin.isPlaying)
				{
					m_CombatOver = true;
					Game.Instance.m_CombatUI.ShowGameOver ();
				}

				break;
			case State.STOP:
				if (!m_CombatOver)
				{
					m_CombatOver = true;
					Game.Instance.m_CombatUI.gameObject.SetActive(false);
					m_Combat.OnCombatWin();
				}
				break;
		}

		updateMovement ();
	}

	void updateMovement() {

		//if moving to target tile
		if (m_TargetTile != -1) {

			// Mathf.Lerp clamps its factor to 0..1, so momentum at half the maximum gives a speed
			// halfway between the two settings.
			float speed = Mathf.Lerp (Game.setting ("player_dodge_speed_no_momentum"), Game.setting ("player_dodge_speed_full"), m_Combat.momentum / Game.setting ("player_momentum_max"));

			transform.position = Vector3.Lerp (transform.position, m_Combat.m_Tiles [m_TargetTile].transform.position, Time.deltaTime * speed);

			if (Vector3.Distance (transform.position, m_Combat.m_Tiles [m_TargetTile].transform.position) < 30) {			
				m_CurrentTileIndex = m_TargetTile;
			}
		}
	}

	public void onHit(float damage) {

		if (alive) {
			m_HP = Mathf.MoveTowards (m_HP, 0, damage);

			// Any hit while alive switches to PAIN, which cuts off an attack in progress.
			switchState (State.PAIN);
		}
	}

	public void OnEnemyHit(float damage, bool checkEnemyPosition)
	{
		if (m_PendingEnemyHit)
		{
			bool doHit = true;

			if (checkEnemyPosition)
			{
				//determine in what column the player is
				int column = 1;
				// Tile 0 counts as column 0, tile 2 as column 2, and tiles 1 and 3 as column 1.
				// The hit lands only if that column matches the enemy's position.
				if (currentTile == 0)
				{
					column = 0;
				}
				else if (currentTile == 2)
				{
					column = 2;
				}

				//if player is not in the same column, miss
				if (column != m_Combat.m_Enemy.currentPosition)
				{
					doHit = false;
				}
			}

			if (doHit)
			{
				m_Combat.showHit (m_Combat.m_Enemy.transform.position);
				m_Combat.m_Enemy.onHit (damage);

				Utils.randomItem(m_Combat.m_AudioImpact).Play();
			}


			m_PendingEnemyHit = false;
		}
	}

	void testAnim(State onAnimDone) {
		
		if (m_Skin.isPlaying == false) {

			switchState (onAnimDone);
		}
	}

	void switchState(State newState) {

		m_State = newState;

		switch (state) {
		case State.IDLE:
		case State.STOP:
			
			bool exhausted = hpRatio < Game.setting("player_exhausted_rate");

			m_Skin.Play ( exhausted ? "idleexhausted" : "idle");
			// Entering IDLE or STOP snaps the player exactly onto the current tile.
			transform.position = m_Combat.m_Tiles [m_CurrentTileIndex].transform.position;
			break;

		case State.MOVE:
			break;
		case State.ATTACK_SWING:

			m_AudioEnergy.Play ();

			m_Skin.Play ("swing");

			m_Combat.addEnergy (-SMALL_SHOT_COST);
			m_Combat.spawnProjectile(transform.position, m_EnergyBlastTemplate);
			break;

		case State.ATTACK_BLAST:

			m_AudioEnergyPower.Play ();

			m_Skin.Play ("smash");
			
			m_PendingEnemyHit = true;
			break;

		case State.ATTACK_SPECIAL:

			m_AudioEnergyPower.Play ();

			m_Skin.Play ("special");
			m_Combat.addSpecial (-1000.0f);
			m_SpecialAnimation.gameObject.SetActive (true);
			m_Combat.m_Enemy.m_AnimationSpecial.gameObject.SetActive (true);
			m_SpecialAnimation.Play();
			m_Combat.m_Enemy.m_AnimationSpecial.Play();

			// Leaves a hit pending for OnEnemyHit; the state ends after 5 seconds.
			m_PendingEnemyHit = true;
			m_Timer = 5.0f;
			break;

		case State.PAIN:

			m_Skin.Play ("pain");
			m_Timer = Game.setting ("player_pain_duration");
			break;

		case State.VICTORY:
			
			m_Skin.Play ("victory");
			m_Timer = 3;
			break;

		case State.DEFEAT:
			
			m_Skin.Play ("defeat");
			break;
		}	
	}
	
}
