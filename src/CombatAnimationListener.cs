/*
 * Animation-event receiver: Hit arms the danger zones; OnEnemyHit applies special damage through
 * the player.
 */
using UnityEngine;

public class CombatAnimationListener : MonoBehaviour {
	public Combat			m_Combat;

	public void Hit() {
		m_Combat.onEnemyAttackHit(m_Combat.m_Enemy.currentAttackEffectPrefab);
	}

	public void OnEnemyHit() {
		m_Combat.m_Player.OnEnemyHit(Game.setting("haru_special_damage"), false);
	}
}
