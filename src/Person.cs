/*
 * A bystander that loops a random clip from its Animation component and turns to face the player
 * while the player is inside its trigger. If an attack is pressed while the player is in range, it
 * calls OnHit on its TerrainItem. The animation event OnHitByDinosaur then removes its collider
 * and physics, makes the player attack and heal, and attaches the person to the object tagged
 * Mouth.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace RALSALIO{
    public class Person : MonoBehaviour
    {
        #region Properties

        [SerializeField] private float healValue;

        private Transform target;
        private Animation mAnimation;
        private List<string> animations;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            mAnimation = GetComponent<Animation>();
            // Clip names are stored in the Animation component's enumeration order. Fixed indices
            // used later, such as 3 in OnHitByDinosaur, depend on that order.
            animations = new List<string>(mAnimation.GetClipCount());
            foreach(AnimationState state in mAnimation)
            {
                animations.Add(state.name);
            }
        }

        private void Start()
        {
            // The integer Range excludes its upper bound, so any clip can be picked.
            int index = UnityEngine.Random.Range(0, mAnimation.GetClipCount());
            mAnimation.CrossFade(animations[index]);
        }

        private void OnEnable()
        {
            GameController.OnAttackPress += GameController_OnAttackPress;
        }

        private void OnDisable()
        {
            GameController.OnAttackPress -= GameController_OnAttackPress;
        }

        private void GameController_OnAttackPress(GameController obj)
        {
            if (target)
            {
                // Unsubscribes on the first hit so that later presses don't hit again. Removing it
                // again in OnDisable does nothing.
                GameController.OnAttackPress -= GameController_OnAttackPress;
                TerrainItem item = GetComponent<TerrainItem>();
                if(item)
                    item.OnHit();
            }
        }

        #endregion

        #region Public

        //public, so that the AnimationEvent can be attached here
        public void OnHitByDinosaur()
        {
            // Removing the collider stops further trigger events. Clearing target stops LookAt in
            // FixedUpdate, and the kinematic body keeps physics from moving it once it is
            // parented.
            Destroy(GetComponent<BoxCollider>());
            target = null;
            GetComponent<Rigidbody>().isKinematic = true;
            // Requires at least four clips.
            mAnimation.CrossFade(animations[3]);
            Transform player = GameObject.FindGameObjectWithTag("Player").transform;
            player.GetComponent<Player>().Attack();
            player.GetComponent<PlayerHealth>().HealSelf(healValue);
            GameObject mouth = GameObject.FindGameObjectWithTag("Mouth");
            // Zeroing the local pose after parenting places the person exactly at the Mouth
            // transform, so it follows that transform from then on.
            transform.SetParent(mouth.transform);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        private void OnTriggerEnter( Collider col )
        {
            if ( col.gameObject.tag == "Player" )
            {
                target = col.gameObject.transform;
            }
        }

        private void OnTriggerExit( Collider col )
        {
            if ( col.gameObject.tag == "Player" )
            {
                target = null;
            }
        }
        #endregion

        private void FixedUpdate()
        {
            if ( target )
            {
                // LookAt turns all axes, so the person can also tilt toward the target.
                transform.LookAt( target );
            }
        }
    }
}
