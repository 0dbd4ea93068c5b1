/*
 * Holds a bonus pickup's kind and sprite; Combat indexes m_Icons by kind.
 */
using UnityEngine;

public class CombatBonus : MonoBehaviour {
	public SpriteRenderer	m_Skin;
	public Sprite[]			m_Icons;

	public Kind kind {
		get;
		set;
	}

	public enum Kind {
		HAPPY,
		SAD,
		HARU
	}
}
