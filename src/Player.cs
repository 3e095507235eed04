/*
 * Controls the player character. Joystick handlers scale the input into movingVec and choose a
 * walking, running or idle state. SetStateAndAnim decides whether a state change is allowed and
 * plays the matching clip by index. FixedUpdate turns the state into rigidbody velocity or jump
 * forces, and Update turns the body by the sideways input. Attack and damage start coroutines that
 * return to idle after the clip, and the running and death sounds use AudioSources added at
 * runtime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RALSALIO{
    [RequireComponent( typeof( Rigidbody ) )]
    [RequireComponent( typeof( Collider ) )]
    public class Player : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// These are indices into the animations list, which Start fills in the Animation
        /// component's clip order. SWIM shares index 2 with RUN, so swimming plays the run clip.
        /// </summary>
        private const int   IDLE_ANIMATION_INDEX   = 0;
        private const int   WALK_ANIMATION_INDEX   = 1;
        private const int   RUN_ANIMATION_INDEX    = 2;
        private const int   SWIM_ANIMATION_INDEX    = 2;
        private const int   ATTACK_ANIMATION_INDEX = 3;
        private const int   DIE_ANIMATION_INDEX    = 4;

        #endregion

        #region Properties

        public float sphereRadius;

        /// <summary>
        /// Start raises this by upgradeSpeed times the stored upgrade level, so 10 + 20 * 2 = 50.
        /// </summary>
        public int      speed               = 10;
		[Range(0.1f, 2f)]
        public float    attackDelaySpeed    = 0.4f;
        public int      upgradeSpeed        = 20;
        public float    rotationSpeed       = 4.5f;
        public float    runAnimSpeed        = 1.0f;
        public float    walkAnimSpeed       = 1.0f;

        public Animation    myAnimation;
        public LayerMask    enemyLayer;
        
        public AudioClip startingClip;
        public AudioClip[] attackingClip;
        public AudioClip runningClip;
        public AudioClip deathClip;

        private Transform           myTransform;
        private Rigidbody           myRigidBody;
        private PlayerState         state;
        private List<string>        animations;

        /// <summary>
        /// x drives turning and y drives forward motion. DoPhysics moves along forward by -y.
        /// </summary>
        private Vector2 movingVec;

        /// <summary>
        /// Move does nothing while this is false.
        /// </summary>
        private bool    isCameraRotationComplete;

        private bool    isOnWater;

        private AudioSource runningSource;
        #endregion

        #region MonoBehaviour

        private void Start()
        {
            myTransform = transform;
            myRigidBody = GetComponent<Rigidbody>();
            if ( myAnimation == null )
            {
                Debug.LogError( "Animation component is not attached." );
            }
            state       = PlayerState.kPlayerIdle;
            animations  = new List<string>( myAnimation.GetClipCount() );
            foreach(AnimationState state in myAnimation)
            {
                animations.Add( state.name );
            }

            // Sets playback speeds on the run and walk clips, so at least three clips must exist.
            myAnimation[animations[RUN_ANIMATION_INDEX]].speed = runAnimSpeed;
            myAnimation[animations[WALK_ANIMATION_INDEX]].speed = walkAnimSpeed;
            movingVec = Vector2.zero;

            isCameraRotationComplete = true;
            if(runningClip != null)
            {
                // A single looping source at volume 0.4, started and stopped by the walk, run,
                // idle and attack paths.
                runningSource = GetAudioSource(runningClip, 0.4f,true);
            }
            speed = speed + upgradeSpeed * MyPrefs.GetSpeedUpgrade();
        }

        private void Update()
        {
            if (state == PlayerState.kPlayerRunning || state == PlayerState.kPlayerWalking)
            {
                // Turning happens only while walking or running, at movingVec.x * rotationSpeed
                // degrees per second.
                myTransform.Rotate(0.0f, movingVec.x *Time.deltaTime * rotationSpeed, 0.0f);
                // Zeroes pitch and roll so the body stays upright whatever physics does.
                myTransform.localEulerAngles = new Vector3(0.0f, myTransform.localEulerAngles.y, 0.0f);
            }
        }

        private void FixedUpdate()
        {
            DoPhysics();
        }


        private void OnEnable()
        {
            if(runningSource)
            {
                // Syncs the mute state with the sound setting each time the object is re-enabled.
                runningSource.mute = !SoundController.IsSoundOn();
            }
        }

        private void OnCollisionEnter(Collision other)
        {
            // Landing on terrain or water ends a downward jump by returning to idle.
            if ((other.gameObject.CompareTag("Terrain") || other.gameObject.CompareTag("Water")) && state == PlayerState.kPlayerJumpingDown)
            {
                state = PlayerState.kPlayerIdle;
            }
            if(other.gameObject.CompareTag("Water"))
            {
                isOnWater = true;
                // While in water, walking or running switches to the index shared by run and swim.
                if ( state == PlayerState.kPlayerWalking || state == PlayerState.kPlayerRunning)
                {
                    PlayAnimation(RUN_ANIMATION_INDEX);
                }
            }
        }

        private void OnCollisionExit(Collision other)
        {
            if (other.gameObject.CompareTag( "Water" ))
            {
                isOnWater = false;
                // Leaving water restores the walk or run clip that fits the current state.
                if (state == PlayerState.kPlayerWalking)
                {
                    PlayAnimation(WALK_ANIMATION_INDEX);
                }
                else if (state == PlayerState.kPlayerRunning)
                {
                    PlayAnimation(RUN_ANIMATION_INDEX);
                }
            }
        }

        #endregion

        #region private
        public IEnumerator PlayStartingSound()
        {
            yield return new WaitForSeconds(0.5f);
        }

        
        private AudioSource GetAudioSource(AudioClip clip, float volume,bool loop = false)
        {
            // Adds a new AudioSource component on every call. Die destroys its source once the
            // clip has finished.
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.playOnAwake = false;
            source.loop = loop;
            source.mute = !SoundController.IsSoundOn();
            source.rolloffMode = AudioRolloffMode.Linear;
            source.volume = volume;
            return source;
        }

        private void Walk()
        {
            PlayRunningSound();
            if (isOnWater)
            {
                SetStateAndAnim(PlayerState.kPlayerWalking, SWIM_ANIMATION_INDEX);
            }
            else
            {
                SetStateAndAnim(PlayerState.kPlayerWalking, WALK_ANIMATION_INDEX);
            }
        }

        private void Run()
        {
            PlayRunningSound();
            if(isOnWater)
            {
                SetStateAndAnim(PlayerState.kPlayerRunning, RUN_ANIMATION_INDEX);
            }
            else
            {
                SetStateAndAnim(PlayerState.kPlayerRunning, RUN_ANIMATION_INDEX);
            }
        }

        private float SetStateAndAnim(PlayerState newState, int animNumber, bool isForcing = false)
        {
            // A change is allowed when the new state differs and the current state is not jumping,
            // attacking or dead, or when it is forced and the player is not dead. It returns the
            // clip length, or -1 if refused. For example, Walk during an attack is refused until
            // the forced GoToIdle ends it.
            if (  ( state != newState && state != PlayerState.kPlayerJumpingUp && state != PlayerState.kPlayerJumpingDown && state != PlayerState.kPlayerAttacking && state != PlayerState.kPlayerDead) || (isForcing && state != PlayerState.kPlayerDead))
            {
                state = newState;
                return PlayAnimation(animNumber);
            }
            return -1f;
        }

        private void DoPhysics()
        {
            // Idle, walk and run set horizontal velocity from the input but keep vertical
            // velocity, so gravity still applies. Zero input stops the player. Other states leave
            // velocity to physics.
            if ( state == PlayerState.kPlayerIdle || state == PlayerState.kPlayerWalking || state == PlayerState.kPlayerRunning )
            {
                Vector3 forwardVec = transform.TransformDirection( Vector3.forward );
                Vector3 movingVec  = forwardVec * -this.movingVec.y;
                movingVec.y        = myRigidBody.velocity.y;
                myRigidBody.velocity = movingVec;
            }
            else if ( state == PlayerState.kPlayerJumpingUp )
            {
                // Jumping up only pushes upward and skips the downward check below.
                myRigidBody.AddForce( Vector3.up * Time.deltaTime * 30000.0f);
                return;
            }
            if (state == PlayerState.kPlayerJumpingDown)
            {
                // FixedUpdate calls this, so Time.deltaTime here is the fixed step and the push
                // per step stays constant.
                myRigidBody.AddForce(Vector3.down * Time.deltaTime * 50000.0f);
            }
        }

        /// <summary>
        /// The isForcing flag lets this leave a state, such as attacking, that a normal change
        /// would refuse.
        /// </summary>
        private IEnumerator GoToIdle(float delay,bool isForcing = false)
        {
            yield return new WaitForSeconds(delay);
            if (state != PlayerState.kPlayerDead)
            {
                BecomeIdle(isForcing);
            }
        }

        private IEnumerator GoToIdleForced(float delay)
        {
            // Started and stopped by its string name, because StopCoroutine with a string only
            // cancels coroutines started with the same string.
            yield return new WaitForSeconds(delay);
            if (state != PlayerState.kPlayerDead)
            {
                BecomeIdle(true);
            }
        }

        private float PlayAnimation(int index)
        {
            myAnimation.CrossFade(animations[index]);
            // Returns the clip length in seconds, which callers use to time the return to idle.
            return myAnimation.GetClip(animations[index]).length;
        }

        private void PlayRunningSound()
        {
            if(runningSource != null && !runningSource.isPlaying)
            {
                runningSource.Play();
            }
        }

        private void StopRunningSound()
        {
            if (runningSource != null && runningSource.isPlaying)
            {
                runningSource.Stop();
            }
        }
        #endregion

        #region public

        public void Move(Vector2 movingVal, PlayerState currentState )
        {
            if(isCameraRotationComplete)
            {
                movingVec       =   movingVal;
                // movingVec is scaled in place. With speed 10, x is multiplied by 0.4 and y by
                // 0.3. Each call therefore expects a fresh value from On_JoystickMove, and calling
                // it twice without one scales twice.
                movingVec.x     *=  speed * 0.04f;
                movingVec.y     *=  speed * 0.03f;
                if ( currentState == PlayerState.kPlayerWalking )
                {
                    Walk();
                }
                else if ( currentState == PlayerState.kPlayerRunning )
                {
                    Run();
                }
                else if ( currentState != PlayerState.kPlayerDead )
                {
                    BecomeIdle();
                }
            }
        }

        public void BecomeIdle(bool isForcing = false)
        {
            SetStateAndAnim(PlayerState.kPlayerIdle, IDLE_ANIMATION_INDEX, isForcing);
            StopRunningSound();
        }

        public void Attack()
        {
            float animLength = SetStateAndAnim( PlayerState.kPlayerAttacking, ATTACK_ANIMATION_INDEX );
            // Proceeds only if the change to attacking was allowed. It then halves the velocity
            // and forces idle after animLength * attackDelaySpeed, for example 1.5 s * 0.4 = 0.6
            // s. It plays a random attack sound, so attackingClip must not be empty.
            if(animLength >= 0 )
            {
                StopRunningSound();
                myRigidBody.velocity /= 2f;
                StartCoroutine(GoToIdle(animLength * attackDelaySpeed, true));
                int clipIndex = UnityEngine.Random.Range(0, attackingClip.Length);
                Singleton<SoundController>.Instance.PlayFX(attackingClip[clipIndex]);
            }
        }

        public void Die()
        {
            // Forcing makes death override any state except an earlier death.
            SetStateAndAnim(PlayerState.kPlayerDead, DIE_ANIMATION_INDEX, true);
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            StopRunningSound();
            AudioSource deathSource = GetAudioSource(deathClip, 1f);
            deathSource.Play();
            // Removes the temporary source once its clip has played.
            Destroy(deathSource, deathSource.clip.length);
        }

        public float GetXJoystickValue()
        {
            return movingVec.x;
        }

        public bool CanTakeDamage()
        {
            if(state == PlayerState.kPlayerDead)
            {
                return false;
            }
            return true;
        }

        public void TakeDamage()
        {
            // Reacts only when idle. It plays the attack clip for the damage state and restarts
            // any pending forced return to idle, with clip length + 0.05 s.
            if ( state == PlayerState.kPlayerIdle && CanTakeDamage())
            {
                float newAnimationDuration = SetStateAndAnim(PlayerState.kPlayerTakingDamage, ATTACK_ANIMATION_INDEX, true );
                StopRunningSound();
                StopCoroutine("GoToIdleForced");
                StartCoroutine("GoToIdleForced", newAnimationDuration + 0.05f );
            }
        }

        public void CameraRotationComplete()
        {
            isCameraRotationComplete = true;
        }
        #endregion

        #region Setter/Getter
        public float Speed
        {
            // Scaled forward input times the upgraded speed.
            get { return movingVec.y * speed; }
        }
        #endregion

        #region JoySticks Handler

        public void On_JoystickMoveStart()
        {
            // Reuses the current movingVec, which Move then scales.
            Move(movingVec, PlayerState.kPlayerWalking);
        }

        public void On_JoystickMove( Vector2 move )
        {
            movingVec = move;
        }

        public void On_JoystickMoveSpeed( Vector2 move )
        {
            PlayerState state = PlayerState.kPlayerWalking;
            // Forward input of 0.3 or more runs. Negative y is halved before Move scales it.
            if ( move.y >= 0.3f )
            {
                state = PlayerState.kPlayerRunning;
            }
            if(move.y < 0)
            {
                movingVec.y *= 0.5f;
            }
            Move( movingVec, state);
        }

        public void On_JoystickMoveEnd()
        {
            // Zero input with the idle state lets DoPhysics stop horizontal motion.
            Move(Vector2.zero, PlayerState.kPlayerIdle);
        }
        #endregion
    }
}
