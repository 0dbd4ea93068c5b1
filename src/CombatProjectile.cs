using UnityEngine;

/// <summary>
/// Flies right at m_Speed units per second and resolves once it passes the enemy's x.
/// </summary>
public class CombatProjectile : MonoBehaviour
{

	public float m_Damage = 20;
	public float m_Speed = 160;
	public int targetEnemyPosition { get; set; }
	public Combat combat { get; set; }
	
	// Update is called once per frame
	void Update () {
		transform.Translate (Time.deltaTime * m_Speed, 0, 0);

		if (transform.position.x > combat.m_Enemy.transform.position.x) {

			//if projectile went at correct position, deal damage to target
			if (targetEnemyPosition == combat.m_Enemy.currentPosition)
			{
				combat.showHit (combat.m_Enemy.transform.position);
				combat.m_Enemy.onHit (m_Damage);

				Utils.randomItem(combat.m_AudioImpact).Play();
			}

			Destroy (gameObject);
		}
	}
}
