/*
 * Holds the animated sprite shown on one combat tile.
 */
using UnityEngine;

public class CombatTile : MonoBehaviour {

	public AnimatedSprite m_Animation;

}
