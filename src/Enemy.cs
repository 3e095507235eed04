/*
 * A soldier that shoots the player and can be eaten. Its running flag is set and cleared only by
 * GameController's start, resume, pause and end events. Its target is set by trigger enter and
 * cleared by trigger exit of a Player-tagged object. Update counts frame time and, while both are
 * present, damages the target's PlayerHealth once per interval; FixedUpdate turns it toward the
 * target. An attack press with a target present unsubscribes from further presses and calls its
 * TerrainItem's OnHit.
 */
using UnityEngine;

namespace RALSALIO
{
    /// <summary>
    /// A soldier. While the game runs and the player is inside its trigger, it faces the player
    /// and wounds it every fireInterval seconds; the attack button lets the dinosaur eat it.
    /// </summary>
    public class Enemy : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Health removed per shot. At the defaults this is 5 per second.
        /// </summary>
        [SerializeField] private float damage = 5f;
        [SerializeField] private float fireInterval = 1f;

        private Transform target;
        private Animation mAnimation;
        private bool isGameRunning;
        /// <summary>
        /// Grows only while there is a target and the game is running, and is not reset on exit. If
        /// the player leaves at 0.7 s and comes back, the first shot lands 0.3 s later.
        /// </summary>
        private float timeSinceFire;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            mAnimation = GetComponent<Animation>();
        }

        private void OnEnable()
        {
            // Every subscription here is undone in OnDisable, so a disabled or destroyed enemy no
            // longer receives these static events.
            GameController.OnAttackPress += GameController_OnAttackPress;
            GameController.OnGameStart += GameController_OnGameStartResume;
            GameController.OnGameResume += GameController_OnGameStartResume;
            GameController.OnGamePause += GameController_OnGamePauseEnd;
            GameController.OnGameEnd += GameController_OnGamePauseEnd;
        }

        private void OnDisable()
        {
            GameController.OnAttackPress -= GameController_OnAttackPress;
            GameController.OnGameStart -= GameController_OnGameStartResume;
            GameController.OnGameResume -= GameController_OnGameStartResume;
            GameController.OnGamePause -= GameController_OnGamePauseEnd;
            GameController.OnGameEnd -= GameController_OnGamePauseEnd;
        }

        private void GameController_OnGameStartResume(GameController gc)
        {
            isGameRunning = true;
        }

        private void GameController_OnGamePauseEnd(GameController gc)
        {
            isGameRunning = false;
        }

        private void GameController_OnAttackPress(GameController obj)
        {
            // Only an enemy whose trigger holds the player reacts. Unsubscribing first means a
            // second press does not hit it again.
            if (target)
            {
                GameController.OnAttackPress -= GameController_OnAttackPress;
                TerrainItem item = GetComponent<TerrainItem>();
                if (item)
                    item.OnHit();
            }
        }

        private void Update()
        {
            // isGameRunning starts false, so nothing fires before OnGameStart.
            if (!isGameRunning || !target)
            {
                return;
            }
            timeSinceFire += Time.deltaTime;
            // With an interval of 1, frames adding up to 1.02 s fire once and reset to 0, dropping
            // the extra 0.02 s.
            if (timeSinceFire >= fireInterval)
            {
                timeSinceFire = 0f;
                // Requires the Player-tagged collider's object to carry a PlayerHealth.
                target.GetComponent<PlayerHealth>().TakeDamage(damage);
            }
        }

        private void FixedUpdate()
        {
            if (target)
            {
                transform.LookAt(target);
            }
        }

        private void OnTriggerEnter(Collider col)
        {
            if (col.gameObject.tag == "Player")
            {
                target = col.gameObject.transform;
            }
        }

        private void OnTriggerExit(Collider col)
        {
            if (col.gameObject.tag == "Player")
            {
                target = null;
            }
        }

        #endregion

        #region Public

        public void OnHitByDinosaur()
        {
            // Disabled, it no longer fires, turns or answers game events; triggers still reach it.
            enabled = false;
            // Clearing the target and removing the collider stop further shooting and trigger
            // tracking. The kinematic body keeps physics from pulling it out of the mouth.
            target = null;
            Destroy(GetComponent<BoxCollider>());
            GetComponent<Rigidbody>().isKinematic = true;
            string lastClip = null;
            // Leaves lastClip set to the last state enumerated, and that clip is crossfaded to.
            foreach (AnimationState state in mAnimation)
            {
                lastClip = state.name;
            }
            mAnimation.CrossFade(lastClip);
            // Requires an object tagged Player that has a Player component, and one tagged Mouth.
            Transform player = GameObject.FindGameObjectWithTag("Player").transform;
            player.GetComponent<Player>().Attack();
            transform.SetParent(GameObject.FindGameObjectWithTag("Mouth").transform);
            // Zeroing the local pose after parenting puts it exactly at the Mouth transform, and
            // it moves with the mouth from then on.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        #endregion
    }
}
