/*
 * Draws the combat HUD from the Combat object passed to Show. Show has to come before the first
 * Update, because every frame reads the enemy, player, momentum, energy and special values through
 * m_Combat. Bars ease toward their target fill with MoveTowards, so a sudden change in combat
 * values shows as a short slide. Damage numbers come from a pool of Popup copies built in Awake.
 * Victory, game-over and the small stat popups are switched on only by explicit calls.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * Shows the combat state: dizzy meter, momentum, energy and special bars and the player's hp.
 */
public class CombatUI : MonoBehaviour
{
    public Image m_EnemyDizzyBar;
    
    public Image m_PlayerMomentumBar;
    public Image m_PlayerSpecialBar;
    public Image m_PlayerEnergyBar;
    public Text m_PlayerHPLabel;
    public Image m_HaruGlow;

    public GameObject m_EnemyResolve;

    public Popup m_DamagePopupTemplate;
    public RectTransform m_DamagePopupContainer;
    public RectTransform m_EnemyDizzy;
    public RectTransform m_CombatVictory;
    public RectTransform m_CombatGameOver;
    public RectTransform m_Container;
    public Image m_VictoryImage;

    public Animation m_PopupMomentumUp;
    public Animation m_PopupMomentumDown;
    public Animation m_PopupEnergyUp;

    private Combat m_Combat;
    private PoolGameObjects<Popup> m_DamagePopups;



    private void Awake()
    {
        m_DamagePopups = new PoolGameObjects<Popup>(m_DamagePopupTemplate);
    }

    public void Show(Combat combat)
    {
        m_Combat = combat;
        gameObject.SetActive(true);
    }

    public Combat combat
    {
        get { return m_Combat; }
    }

    public void ShowVictory(Sprite sprite)
    {
        m_CombatVictory.gameObject.SetActive(true);
        m_VictoryImage.sprite = sprite;
    }

    public void ShowGameOver()
    {
        Debug.Log("GAME OVER ======================");
        m_CombatGameOver.gameObject.SetActive(true);
    }

    public void ShowDamage(Vector2 worldPosition, float damage)
    {
        // Reuses the first popup whose object is inactive; when all are in use, the pool is asked
        // for index items.Count, one past the last existing entry.
        Popup popup = m_DamagePopups.items.Find( x => !x.gameObject.activeSelf );
        if (!popup)
        {
            popup = m_DamagePopups.getItem(m_DamagePopups.items.Count);
        }
        // Only positive damage is scaled and jittered: an input of 2 shows somewhere between 80
        // and 250, while zero or negative values are shown as given.
        if(damage > 0)
            damage = damage * Random.Range(40f, 50f) + Random.Range(0f, 150f);
        popup.gameObject.SetActive(true);
        popup.m_Text.text = Mathf.RoundToInt(damage).ToString();
        popup.Reset();
        // Converts the world point to a screen point through the main camera, then to
        // container-local space; the null camera is what Unity expects for a screen-space overlay
        // canvas.
        Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint(Game.Instance.m_MainCamera, worldPosition);
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_DamagePopupContainer, screenPosition, null, out localPoint);
        popup.m_RectTransform.anchoredPosition = localPoint;
    }

    public void showPopupMomentumUp()
    {
        showPopup(m_PopupMomentumUp);
    }

    public void showPopupMomentumDown()
    {
        showPopup(m_PopupMomentumDown);
    }

    public void showPopupEnergyUp()
    {
        showPopup(m_PopupEnergyUp);
    }

    private void showPopup(Animation popup)
    {
        popup.gameObject.SetActive(true);
        popup.Play();
    }

    void Update()
    {
        // Moves at one full bar per second toward the enemy's resolve ratio.
        m_EnemyDizzyBar.fillAmount = Mathf.MoveTowards(m_EnemyDizzyBar.fillAmount, m_Combat.m_Enemy.resolveRatio, Time.deltaTime * 1);

        m_EnemyDizzy.gameObject.SetActive(m_Combat.m_Enemy.state == CombatEnemy.State.DIZZY);

        // An hpRatio of 0.456 shows as 46%.
        m_PlayerHPLabel.text = Mathf.RoundToInt(m_Combat.m_Player.hpRatio * 100) + "%";

        // Momentum maps into the 0.133 to 0.846 fill range, so half of player_momentum_max gives
        // 0.4895; at 0.5 fill per second a sweep across that whole range takes about 1.4 seconds.
        m_PlayerMomentumBar.fillAmount = Mathf.MoveTowards(m_PlayerMomentumBar.fillAmount,
            Mathf.Lerp(0.133f, 0.846f, m_Combat.momentum / Game.setting("player_momentum_max")), Time.deltaTime * 0.5f);

        m_PlayerEnergyBar.fillAmount = Mathf.MoveTowards(m_PlayerEnergyBar.fillAmount,
            Mathf.Lerp(0.133f, 0.846f, m_Combat.energy / Game.setting("player_energy_max")), Time.deltaTime * 1);

        m_PlayerSpecialBar.fillAmount = Mathf.MoveTowards(m_PlayerSpecialBar.fillAmount,
            Mathf.Lerp(0.007f, 0.993f, m_Combat.special / Game.setting("player_special_max")), Time.deltaTime * 1);

        m_HaruGlow.gameObject.SetActive(m_Combat.special >= Game.setting("player_special_max"));
    }
}
