/*
 * Drives the combat room end to end through the Play helper. Each test first calls EnterFight,
 * which starts the game, seeds Unity's Random with 7, takes the Town Fight portal and steps past
 * three "(Space)" prompts. The test then presses keys or waits through Play.Keys, or uses
 * Play.StepUntil to step until a condition holds. It checks combat fields, live projectiles,
 * counted output lines such as "? TRIGGER ..." and the screen text. m_Combat keeps the Combat that
 * EnterFight found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CombatTests {
	/// <summary>
	/// Indexed by tile number: tile 1 is reached with "right" and tile 2 with "down", as
	/// ADodgeReachesTheChosenTile checks, so s_Keys[i] + " 3" moves the player to tile i.
	/// </summary>
	static readonly string[] s_Keys = { "up", "right", "down", "left" };
	Combat m_Combat;

	/// <summary>Town's Fight room after the tutorial's three lines.</summary>
	Combat EnterFight() {
		Play.Start();
		// Seeding after Play.Start makes every later Random draw repeat from run to run, which the
		// exact positions and HP values below depend on.
		Random.InitState(7);
		Play.Keys("wait 5");
		RoomList.Instance.LoadPortal(GameObject.Find("Rooms").transform.Find("Fight/Fight"));
		for (int n = 0; n < 3; n++) {
			Play.Until("(Space)");
			Play.Next();
		}
		// Index 0 is taken as the room's only Combat, and the assert confirms the three prompts
		// closed the tutorial before any test acts.
		m_Combat = Object.FindObjectsOfType<Combat>()[0];
		Assert.False(m_Combat.tutorialInProgress);
		return m_Combat;
	}

	[Fact]
	public void ADodgeReachesTheChosenTile() {
		Combat combat = EnterFight();
		Assert.False(Game.player.gameObject.activeSelf);
		Play.Keys("right 3");
		Play.Keys("wait 30");
		Assert.Equal(1, combat.m_Player.currentTile);
		// Vector3 == treats positions closer than 1e-5 as equal, so after 30 waits the dodge must
		// have fully arrived on the tile.
		Assert.Equal(combat.m_Tiles[1].transform.position, combat.m_Player.transform.position);
		Play.Keys("down 3");
		Play.Keys("wait 30");
		Assert.Equal(2, combat.m_Player.currentTile);
	}

	[Fact]
	public void AShotCostsEnergyAndHurtsTheEnemyInItsColumnOnly() {
		Combat combat = EnterFight();
		CombatEnemy enemy = combat.m_Enemy;
		Play.Keys("a");
		// The last argument is a precision of zero decimal places, so energy only has to round to
		// 80 after one shot.
		Assert.Equal(80, combat.energy, 0);
		int column = enemy.currentPosition;
		Play.StepUntil(() => Object.FindObjectsOfType<CombatProjectile>().Length == 0);
		// With seed 7 the first shot ends with the enemy in a column other than 0 and still at its
		// 200 HP.
		Assert.NotEqual(0, enemy.currentPosition);
		Assert.Equal(200, enemy.m_HP);

		// Column 1 maps to "right" and any other column to "down", putting the player under the
		// enemy, so the second shot must take exactly 20 HP.
		Play.Keys(s_Keys[enemy.currentPosition == 1 ? 1 : 2] + " 3");
		Play.Keys("wait 30");
		float hp = enemy.m_HP;
		Play.Keys("a");
		Play.StepUntil(() => Object.FindObjectsOfType<CombatProjectile>().Length == 0);
		Assert.Equal(hp - 20, enemy.m_HP);
	}

	[Fact]
	public void DaggersOnARedTileHurtThePlayerOncePerPain() {
		Combat combat = EnterFight();
		Play.StepUntil(() => combat.m_Enemy.state == CombatEnemy.State.SIGNAL_ATTACK);
		// The red tile is found by its current animation name, and the player moves there only if
		// not already on it.
		int red = System.Array.FindIndex(combat.m_Tiles, x => x.m_Animation.currentAnimation.m_Name == "red");
		if (red != combat.m_Player.currentTile) {
			Play.Keys(s_Keys[red] + " 3");
		}
		Play.StepUntil(() => combat.m_Enemy.state == CombatEnemy.State.ATTACK_WAIT || combat.m_Enemy.state == CombatEnemy.State.IDLE);
		Assert.Equal(1, Play.Count("PLAYER PAIN"));
		Assert.True(combat.m_Player.hpRatio < 1);
		// The screen shows the player's HP as a rounded percent after "| ", for example a ratio of
		// 0.8 as "| 80%".
		Assert.Contains("| " + Mathf.RoundToInt(combat.m_Player.hpRatio * 100) + "%", Program.Screen());
	}

	[Fact]
	public void ABonusAppliesOnce() {
		Combat combat = EnterFight();
		Play.StepUntil(() => combat.m_Bonus.gameObject.activeSelf);
		// The bonus kind is forced to HAPPY so the outcome is fixed: 20 special and the momentum
		// popup.
		combat.m_Bonus.kind = CombatBonus.Kind.HAPPY;
		int tile = System.Array.FindIndex(combat.m_Tiles, x => x.transform.position == combat.m_Bonus.transform.position);
		Play.Keys(s_Keys[tile] + " 3");
		Play.StepUntil(() => combat.m_Player.currentTile == tile);
		Play.Keys("wait 5");
		Assert.False(combat.m_Bonus.gameObject.activeSelf);
		Assert.Equal(20, combat.special);
		Assert.True(Game.Instance.m_CombatUI.m_PopupMomentumUp.gameObject.activeSelf);
	}

	[Fact]
	public void The75PercentAndFrenzyTriggersFireOnceAndTheSpecialLands() {
		Combat combat = EnterFight();
		CombatEnemy enemy = combat.m_Enemy;
		combat.addSpecial(100);
		Assert.Contains("SPECIAL READY (W)", Play.Keys("wait 1"));
		Play.Keys("w");
		Play.Keys("wait 65");
		// The special takes 60 of the enemy's 200 HP, which crosses the 75% line and fires its
		// trigger once.
		Assert.Equal(140, enemy.m_HP);
		Assert.Equal(1, Play.Count("? TRIGGER combat_enemy_75"));

		enemy.onHit(20);
		enemy.onHit(70);
		// 140 - 20 - 70 = 50, which must put the enemy in frenzy; the later hit of 10 must not
		// fire either trigger again.
		Assert.Equal(50, enemy.m_HP);
		Assert.True(enemy.isFrenzy);
		enemy.onHit(10);
		Assert.Equal(1, Play.Count("? TRIGGER combat_enemy_75"));
		Assert.Equal(1, Play.Count("? TRIGGER combat_enemy_frenzy"));
	}

	[Fact]
	public void TheEnemyGetsDizzyWhenItsResolveRunsOutAndTakesDoubleDamage() {
		Combat combat = EnterFight();
		CombatEnemy enemy = combat.m_Enemy;
		for (int n = 0; n < 4; n++) {
			enemy.onHit(1);
		}
		Assert.True(enemy.isDizzy);
		Play.StepUntil(() => enemy.state == CombatEnemy.State.DIZZY);
		Assert.Contains("| DIZZY!", Play.Keys("wait 1"));
		Assert.Equal(30, combat.special);
		enemy.onHit(10);
		// Four hits of 1 leave 196 HP; while dizzy a hit of 10 counts double, so 196 - 20 = 176.
		Assert.Equal(176, enemy.m_HP);
		Play.Keys("wait 190");
		Assert.False(enemy.isDizzy);
		Assert.Equal(CombatEnemy.State.IDLE, enemy.state);
	}

	[Fact]
	public void VictoryShowsItsScreenThenCombatWin() {
		Combat combat = EnterFight();
		// 300 exceeds the enemy's 200 HP, so this single hit ends the fight.
		combat.m_Enemy.onHit(300);
		Play.Until("Lucky hit!");
		Play.Next();
		Play.Until("VICTORY! Press Enter");
		Play.Keys("enter");
		Assert.True(Game.player.gameObject.activeSelf);
		Assert.False(Game.Instance.m_CombatUI.gameObject.activeSelf);
		Assert.Contains("| I give up!", Play.Until("(Space)"));
	}

	[Fact]
	public void DefeatOffersRetryIntoFightOrTheTitleWhoseNewGameStartsOnTheStreet() {
		Combat combat = EnterFight();
		combat.m_Player.onHit(50);
		Play.Keys("wait 2");
		// 0.5 / 0.7 is about 0.714, so the expected pitch is 0.75 + 0.25 * 0.714, about 0.929,
		// checked to 3 decimals.
		Assert.Equal(Mathf.Lerp(.75f, 1, .5f / .7f), Game.Instance.m_Music.m_AudioSource.pitch, 3);
		combat.m_Player.onHit(60);
		string over = Play.Until("GAME OVER");
		Assert.Contains("| > Retry", over);
		Play.Keys("enter");
		Play.Keys("wait 60");
		Assert.Equal("Fight", RoomList.currentRoom.name);
		Combat retry = Object.FindObjectsOfType<Combat>()[0];
		// Retry must build a new Combat rather than reuse the defeated one.
		Assert.NotSame(combat, retry);

		retry.m_Player.onHit(200);
		Play.Until("GAME OVER");
		Assert.Contains("| > Title", Play.Keys("right"));
		Play.Keys("enter");
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		Assert.True(Game.Instance == null);

		// The trigger count is taken before the new game, so the final step waits for exactly one
		// more Street entry.
		int entered = Play.Count("? TRIGGER enter_Town_Street");
		Play.Keys("wait 780");
		Play.Keys("enter");
		Assert.Contains("room Street, player at (0.00, 0.00)", Play.Until("scene Town, room"));
		Play.StepUntil(() => Play.Count("? TRIGGER enter_Town_Street") == entered + 1);
	}
}
