/*
 * Tracks player health, including a maximum raised by upgrades, and shows it on a fill bar. Hits
 * play a flashing background and a pulsing icon, and heals pulse the icon. Damage is passed to
 * Player.TakeDamage, and the first drop to zero or below calls Die on Player and on the
 * GameController found by tag.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace RALSALIO{
    public class PlayerHealth : UnityEngine.MonoBehaviour
    {
        #region Properties
        public float startingHealth     = 100f;
        public float upgradeHealth      = 30f;

        [UnityEngine.SerializeField] private Image BackgroundImage;
        [UnityEngine.SerializeField] private UnityEngine.Color startingColor;
        [UnityEngine.SerializeField] private float timeDurationOfFading = 0.2f;
        [UnityEngine.SerializeField] private float alphaToAchieve = 0.2f;
        public float currentHealth { get; private set; }
        [UnityEngine.SerializeField] private Image bar;
        [UnityEngine.SerializeField] private UnityEngine.Transform icon;

        private Player player;
        private bool isAlreadyDied;
        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            player = GetComponent<Player>();
        }

        private void Start()
        {
            // For example, 100 + 30 * 2 gives 160. This value is then the maximum for healing and
            // the full-bar ratio.
            startingHealth += upgradeHealth * MyPrefs.GetHealthUpgrade();
            currentHealth = startingHealth;
            Update_UI();
        }

        #endregion

        #region public

        public void TakeDamage(float damageValue)
        {
            currentHealth -= damageValue;
            Update_UI();
            // Player reacts only when idle, but health is reduced either way.
            player.TakeDamage();

            BackgroundImage.DOKill();   //to ensure that animation does not get overlapped if damage is too fast
            // Resetting the color before fading means each hit starts from full color. Four Yoyo
            // loops fade out and back twice.
            BackgroundImage.color = startingColor;
            BackgroundImage.DOFade(alphaToAchieve, timeDurationOfFading).SetEase(Ease.InOutBack).SetLoops(4, LoopType.Yoyo);

            icon.DOKill();
            // The scale is reset for the same reason, so the pulse always starts at 1.
            icon.localScale = UnityEngine.Vector3.one;
            icon.DOScale(1.3f, timeDurationOfFading).SetEase(Ease.InOutBack).SetLoops(4, LoopType.Yoyo);
            // isAlreadyDied makes the death calls run only once, even if later hits drop health
            // further.
            if (currentHealth <= 0 && !isAlreadyDied)
            {
                isAlreadyDied = true;
                GetComponent<Player>().Die();
                UnityEngine.GameObject.FindGameObjectWithTag("GameController").transform.GetComponent<GameController>().Die();
            }
        }

        public void HealSelf(float healingValue)
        {
            // Healing stops at the maximum, startingHealth.
            currentHealth = UnityEngine.Mathf.Min(currentHealth + healingValue, startingHealth);
            // Same pulse as a hit, using OutBack easing.
            icon.DOKill();
            icon.localScale = UnityEngine.Vector3.one;
            icon.DOScale(1.3f, timeDurationOfFading).SetEase(Ease.OutBack).SetLoops(4, LoopType.Yoyo);
            Update_UI();
        }
        #endregion

        #region private

        private void Update_UI()
        {
            if (bar != null)
            {
                // The fill fraction is current over maximum, so 80 / 160 tweens the bar to 0.5
                // over 0.5 s. A missing bar is skipped.
                float progress = currentHealth / startingHealth;
                bar.DOKill();
                bar.DOFillAmount(progress, 0.5f);
            }
        }
        #endregion
    }
}
